/*
 * A notification tied to a data row, carrying the message text, user, view id, an expiry time and
 * a global flag. Only Message raises PropertyChanged, so bindings see edits to the message but not
 * changes to the other members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Cysaria.Tasman.Api.DataModel;

public class Notification : INotifyPropertyChanged
{
    public int Id { get; set; }

    public string Message
    {
        get => message;
        // Notifies on every assignment, even when the text does not change.
        set
        {
            message = value;
            OnPropertyChanged();
        }
    }

    public string Username { get; set; }

    public int ViewId { get; set; }

    public Guid DataRowTechId { get; set; }

    public DataRow DataRow { get; set; }

    public DateTime NotShowAfter { get; set; }

    public bool IsGlobal { get; set; }

    /// <summary>
    /// Starts as a single space rather than empty or null.
    /// </summary>
    private string message = " ";

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Returns false and raises nothing when the value equals the field under default equality.
    /// Otherwise it assigns, notifies and returns true.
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
