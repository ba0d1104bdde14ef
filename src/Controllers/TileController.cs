using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.ServerInterfaces;
using Cysaria.Tasman.Api.Util;
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace Cysaria.Tasman.Api.Controllers;

/// <summary>
/// Controller for a dashboard element
/// </summary>
public abstract class TileController : BaseController
{
    /// <summary>
    /// Called when the tile gets initialized
    /// </summary>
    public abstract void OnStart();

    /// <summary>
    /// 
    /// </summary>
    public Tile Tile { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public ModelDataRow Row { get; set; }

    /// <summary>
    /// Get the localized text for a value from an Property with the type option.
    /// </summary>
    /// <param name="propertyName">Name of the Property</param>
    /// <param name="value">Value of the option</param>
    /// <returns>Localized text for the option value</returns>
    public string GetOptionLocalization(string propertyName, int value)
    {
        // Returns whatever PropertyUtil gives for a null property when no property on the tile has
        // this name.
        return PropertyUtil.GetOptionLocalization(GetProperty(propertyName), value);
    }

    /// <summary>
    /// Read the value of an Property from the row
    /// </summary>
    /// <typeparam name="T">Type of the value</typeparam>
    /// <param name="name">Name of the Property</param>
    /// <returns>Typed value</returns>
    protected T GetValue<T>([CallerMemberName] string name = null)
    {
        // The name defaults to the calling member, so a property getter reads the row column of
        // the same name.
        object value = Row[name];
        // A missing string value comes back as an empty string rather than null, so callers can
        // use it without a null check.
        if(value == null && typeof(T) == typeof(string))
        {
            return (T)(object)string.Empty;
        }
        if(value == null)
        {
            return default;
        }
        // A long stored in the row is widened to BigInteger when that is the requested type; any
        // other mismatch fails in the cast below.
        if(value is long longValue)
        {
            if(typeof(T) == typeof(BigInteger))
            {
                return (T)Convert.ChangeType(new BigInteger(longValue), typeof(T));
            }
        }
        // This is a direct unboxing cast, so the stored type must match T exactly; an int stored
        // and a long asked for throws InvalidCastException.
        return (T)value;
    }

    /// <summary>
    /// Set the value of an Property on the row
    /// </summary>
    /// <typeparam name="T">Type of the value</typeparam>
    /// <param name="value">Value to set</param>
    /// <param name="name">Name of the Property</param>
    protected void SetValue<T>(T value, [CallerMemberName] string name = null)
    {
        // Throws NullReferenceException when the tile has no property with this name, because
        // GetProperty returns null.
        var dataType = GetProperty(name).Type;
        // The value is passed through the converter for the property's data type before it is
        // stored, so the row holds that type's storage form.
        Row[name] = DataTypes.Processor[dataType].ConvertSetValue(value);
    }

    /// <summary>
    /// Get the Property by name
    /// </summary>
    /// <param name="name">Name of the Property</param>
    /// <returns>Property with the given name, or null if no Property with the given name is found</returns>
    protected Property GetProperty(string name)
    {
        // Names are compared exactly and case-sensitively; the first match wins if names repeat.
        return Tile.Properties.Find(x => x.Name == name);
    }
}
