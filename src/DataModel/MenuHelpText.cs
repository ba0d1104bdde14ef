/*
 * Holds a help header and description read from XML, plus a visibility string that bindings can
 * observe and change at runtime without touching the serialized value. Setting the serialized
 * HelpTextVisible attribute also overwrites the runtime copy and raises change notifications for
 * both properties. Setting HelpTextVisibility alone changes only the runtime copy.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

public class MenuHelpText : INotifyPropertyChanged
{
    /// <summary>
    /// This is the runtime-only visibility. It raises PropertyChanged on every assignment, even
    /// when the value does not change.
    /// </summary>
    [XmlIgnore] [DefaultValue("")] public string HelpTextVisibility
    {
        get => helpTextVisibility;
        set
        {
            helpTextVisibility = value;
            OnPropertyChanged();
        }
    }

    [XmlAttribute(AttributeName = "HelpTextVisible")]
    [DefaultValue("")]
    public string HelpTextVisibilityStandard
    {
        get => helpTextVisibilityStandard;
        set
        {
            // An equal value returns early, so no field is changed and no event is raised.
            if (value == helpTextVisibilityStandard)
            {
                return;
            }

            helpTextVisibilityStandard = value;
            // This writes the backing field directly instead of going through HelpTextVisibility,
            // so the notification for that property has to be raised separately on the next lines.
            helpTextVisibility = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(HelpTextVisibility));
        }
    }
    
    [XmlAttribute]
    [DefaultValue("")]
    public string Header { get; set; } = string.Empty;

    [XmlText]
    [DefaultValue("")]
    public string Description { get; set; } = string.Empty;

    /// <summary>
    /// Both fields start as "Collapsed" while DefaultValue is "". XmlSerializer therefore writes
    /// the attribute for a new instance, and omits it only when the value is empty.
    /// </summary>
    private string helpTextVisibility = "Collapsed";
    private string helpTextVisibilityStandard = "Collapsed";

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Assigns the value and notifies only when it differs from the field under the type's default
    /// equality comparer. Returns whether the field changed.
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
