/*
 * Collects a named value with tag and field maps, filled through chaining methods that each return
 * the same instance.
 */
using Cysaria.Tasman.Api.Util;

namespace Cysaria.Tasman.Api.DataModel;

public class InfluxMessage
{
   
  public HashMap<String, String> Tags { get; } = new HashMap<string, string>();

  public String Name { get; set; }

  public HashMap<String, object> Fields { get; } = new HashMap<string, object>();

  /// <summary>
  /// Fixed once at construction to ten seconds before the current UTC time; with no setter, it
  /// cannot be moved later.
  /// </summary>
  public DateTime Time { get; } = DateTime.UtcNow.AddSeconds(-10);

  public object Value { get; set; }

  public InfluxMessage(string name, object value)
  {
    this.Name = name;
    this.Value = value;
  }
  
  public InfluxMessage AddTag(String key, String value)
  {
    Tags.Add(key, value);
    return this;
  }

  public InfluxMessage AddField(String key, object value)
  {
    Fields.Add(key, value);
    return this;
  }
}
