using System;
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.ServerInterfaces;

/// <summary>
/// A data type represents one of the 'primitive' (non-object) data types.
/// This interface lets us talk to the various types in a polymorphic way,
/// because different types need different handling.
/// </summary>
public interface IDataType
{
  DataType Type { get; }
  bool IsText { get; }
  bool IsInteger { get; }
  bool IsDecimal { get; }
  bool IsBigInteger { get; }
  Type CSharpType { get; }

  /// <summary>
  /// Text and bigtext need parentheses when cast in SQL, e.g. cast('foo' as nvarchar(20))
  /// </summary>
  bool NeedsParanthesis { get; }

  /// <summary>
  /// Only numbers are summable, we can't add dates together
  /// </summary>
  bool IsSummable { get; }

  /// <summary>
  /// Each primitive has a default value, e.g. ""
  /// </summary>
  object DefaultValue { get; }
  /// <summary>
  /// DefaultValue is a boxed object, and == on two object references compares identity rather than
  /// value. Callers should test for the default through this method instead of comparing against
  /// DefaultValue.
  /// </summary>
  bool IsDefaultValue(object value);

  /// <summary>
  /// When setting a value, first check the value against the primitive to change it before storing,
  /// e.g. Text could convert null to "".
  /// </summary>
  object ConvertSetValue(object value);

  /// <summary>
  /// The datatype is also responsible for converting itself to an SQL type
  /// </summary>
  string GetSqlType(Type dialect, int length);

  /// <summary>
  /// The type logic is responsible for converting the stored type to the natural type of the object, e.g. a stored byte[] to a string representation.
  /// </summary>
  object ConvertGetValue(object value);

  /// <summary>
  /// A value can be set from a string, in which case the type needs to be converted from string as well.
  /// </summary>
  object ConvertStringValue(Property property, object item, string value);

  /// <summary>
  /// Each type is also responsible for converting it's value to a default string format, if no other format is given.
  /// </summary>
  string GetDefaultStringFormat(Property property, object value);

  /// <summary>
  /// A type is also responsible for parsing values coming back from the database. Converting them from the sql type to the platform type.
  /// </summary>
  object ParseDatabaseValue(Type dialect, Property property, object value);

  /// <summary>
  /// Validate a value for the given property and model.
  /// </summary>
  void Validate(Property property, Model model, object value);

  /// <summary>
  /// Converts a value to its database representation for the given SQL dialect.
  /// </summary>
  string CreateDatabaseValue(Type sqlDialect, Property property, object? value);

  /// <summary>
  /// The same as ConvertStringValue, only for CSV.
  /// </summary>
  object ConvertCsvValue (Property property, string value);

  /// <summary>
  /// As a mirror to ConvertCsvValue a type is also responsible for converting a value to a CSV formatted string.
  /// </summary>
  string ToCsvFormat(Property property, object value);
  
  object GetMigrationConverters();

  /// <summary>
  /// This is a default interface member, so it can only be called through an IDataType reference.
  /// An implementing type can replace it by declaring its own public method with the same
  /// signature.
  /// </summary>
  public object ConvertStringValue(Property property, object item, string value, System.Globalization.CultureInfo cultureInfo)
  {
    // Unless a type overrides this, cultureInfo is dropped and parsing behaves exactly like the
    // three-argument overload.
    return ConvertStringValue(property, item, value);
  }
}
