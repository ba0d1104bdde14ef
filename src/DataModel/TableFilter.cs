/*
 * A named table filter for XML, with ordered OrderBy and Filter lists and runtime-only Origin and
 * IsSelected state. IsSelected raises PropertyChanged on every set so that bindings can track
 * selection. No other member raises it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Cysaria.Tasman.Api.DataModel;

public class TableFilter : INotifyPropertyChanged
{
    private bool isSelected;

    /// <summary>
    /// Both lists start empty, so a new filter never has null lists.
    /// </summary>
    [XmlElement(ElementName = "OrderBy")]
    public List<OrderBy> OrderBys { get; set; } = new();

    [XmlElement(ElementName="Filter")] public List<Filter> Filters { get; set; } = new();

    [XmlAttribute]
    public int Id { get; set; }

    [XmlAttribute]
    public string Name { get; set; }

    [XmlAttribute]
    public string Localization { get; set; }

    /// <summary>
    /// XmlSerializer ignores this, so Origin and IsSelected return to their defaults after a save
    /// and reload.
    /// </summary>
    [XmlIgnore]
    public TableFilterOrigin Origin { get; set; }

    [XmlIgnore]
    public bool IsSelected
    {
        get => isSelected;
        // There is no equality check here, so setting the same value still raises the event.
        set
        {
            isSelected = value;
            OnPropertyChanged();
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Sets the field and notifies only when the value has changed, and returns true in that case.
    /// </summary>
    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
        {
            return false;
        }

        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }
}
