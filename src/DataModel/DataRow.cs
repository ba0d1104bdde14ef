/*
 * Stores a row as a list of DataItem id/value pairs and exposes that list as a collection. The int
 * indexer reads or writes the value of the first item whose id matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
/// <summary>
///     Represents a row of data items, addressed by property id.
/// </summary>
[Serializable]
public class DataRow : ICollection<DataItem>
{
    public DataRow()
    {
    }

    /// <summary>
    /// The given list is stored itself, so later changes to that list show up in the row.
    /// </summary>
    public DataRow(List<DataItem> items)
    {
        Items = items;
    }

    public DataRow(DataItem item)
    {
        Items.Add(item);
    }

    public DataRow(int id, object value)
    {
        Items.Add(new DataItem(id, value));
    }

    public object this[int propertyId]
    {
        // Find returns null for an id that is not present, so both reading and writing an absent
        // id throw NullReferenceException. The setter never adds an item.
        get => Items.Find(x => x.Id == propertyId).Value;
        set => Items.Find(x => x.Id == propertyId).Value = value;
    }

    [XmlElement(ElementName = "Item")]
    public List<DataItem> Items { get; set; } = new();

    public int Count => Items.Count;

    public bool IsReadOnly => false;

    /// <summary>
    /// Ids are not checked for duplicates. The indexer sees only the first match.
    /// </summary>
    public void Add(int id, object value)
    {
        Items.Add(new DataItem(id, value));
    }

    public void Add(DataItem item)
    {
        Items.Add(item);
    }

    public void Clear()
    {
        Items.Clear();
    }

    public bool Contains(DataItem item)
    {
        return Items.Contains(item);
    }

    public void CopyTo(DataItem[] array, int arrayIndex)
    {
        Items.CopyTo(array, arrayIndex);
    }

    public bool Remove(DataItem item)
    {
        return Items.Remove(item);
    }

    public IEnumerator<DataItem> GetEnumerator()
    {
        return Items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
}
