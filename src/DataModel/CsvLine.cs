/*
 * Holds one CSV row as a list of cell strings, filled cell by cell by the parser or directly
 * through Items.
 */
using System.Collections.Generic;

namespace Cysaria.Tasman.Api.DataModel;

public class CsvLine
{
    /// <summary>
    /// With generateEmptyWord set, the line starts with one empty cell, which the parser needs
    /// before its first AddCharacter.
    /// </summary>
    public CsvLine(bool generateEmptyWord = false)
    {
        if (generateEmptyWord)
        {
            AddWord();
        }
    }

    public List<string> Items { get; } = [];

    public string this[int index] => Items[index];

    public int Count()
    {
        return Items.Count;
    }

    public void Clear()
    {
        Items.Clear();
    }

    internal void AddCharacter(int word, char character)
    {
        Items[word] += character;
    }

    internal void AddWord()
    {
        Items.Add(string.Empty);
    }
}
