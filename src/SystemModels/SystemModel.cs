/*
 * Declares the schema of six system tables as static Model objects: each has a Name, a numeric Id
 * matching the Model attribute on its controller class, a list of properties with id, DataType and
 * name, and PrimaryKeys that refer to property ids. Two shared properties sit outside the tables:
 * TechIdProperty, a non-empty searchable Guid with id int.MaxValue, and TimestampProperty, a
 * non-empty BigInteger with id 0. Both ids lie outside the 1 to 100 range of the table property
 * ids here, so they cannot clash with them. SystemFile keys on property ids 1 and 3, Path and
 * Name; SystemCompanies keys on id 2, Name, not Id.
 */
using System.Collections.Generic;

using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.SystemModels;

/// <summary>
/// Modelle des Systems
/// </summary>
public static class SystemModel
{
    /// <summary>
    /// Expression-bodied, so each access builds a new list from the static model properties at that
    /// moment. Adding or removing entries changes only the caller's copy. The six Model objects in
    /// it are the same shared instances each time, so changes made to them show through every later
    /// access. The list order, SystemAllFields first and SystemUsers last, differs from the order
    /// in which the properties are declared below.
    /// </summary>
    public static List<DataModel.Model> Models => new()
    {
        SystemAllFields,
        SystemCompanies,
        SystemFile,
        SystemObjects,
        SystemStorage,
        SystemUsers
    };

    /// <summary>
    /// Technische ID der Objekte (Guid). Technical ID of the objects (Guid).
    /// </summary>
    public static Property TechIdProperty { get; } = new() { Id = int.MaxValue, Name = "techid", Type = DataType.Guid, CanBeEmpty = false, IsSearchable = true, Localization = "DEU=Technische ID;ENU=Technical ID", Class = PropertyClass.Data };

    /// <summary>
    /// Timestamp der Objekte (BigInt, timestamp der letzten Änderung).
    /// </summary>
    public static Property TimestampProperty { get; } = new() { Id = 0, Name = "timestamp", Type = DataType.BigInteger, CanBeEmpty = false, IsSearchable = false, Localization = "DEU=Zeitstempel;ENU=Timestamp", Class = PropertyClass.Data };

    #region SystemAllFields

    /// <summary>
    /// Dynamische SystemAllFields-Speicher Eigenschaft.
    /// </summary>
    public static Model SystemAllFields { get; } = new()
    {
        Name = nameof( SystemAllFields ),
        Id = 2000000041,
        Properties = new List<Property>
        {
            new() { Id = 1, Type = DataType.Integer, Name = "TableNo" },
            new() { Id = 2, Type = DataType.Integer, Name = "No" },
            new() { Id = 3, Type = DataType.Text, Name = "TableName" },
            new() { Id = 4, Type = DataType.Text, Name = "FieldName" },
            new() { Id = 5, Type = DataType.Option, Name = "Type" },
            new() { Id = 6, Type = DataType.Integer, Name = "Len" },
            new() { Id = 7, Type = DataType.Option, Name = "Class" },
            new() { Id = 8, Type = DataType.Boolean, Name = "Enabled" },
            new() { Id = 9, Type = DataType.Text, Name = "Type_Name" },
            new() { Id = 20, Type = DataType.Text, Name = "Field_Caption" },
            new() { Id = 21, Type = DataType.Integer, Name = "RelationTableNo" },
            new() { Id = 22, Type = DataType.Integer, Name = "RelationFieldNo" },
            new() { Id = 23, Type = DataType.Option, Name = "SQLDataType" },
            new() { Id = 100, Type = DataType.Boolean, Name = "IsSearchable" }
        },
        PrimaryKeys = new List<PrimaryKey>
        {
            new() { Id = 1 },
            new() { Id = 2 }
        }
    };

    #endregion

    #region SystemStorage

    /// <summary>
    /// Dynamische SystemStorage-Speicher Eigenschaft.
    /// </summary>
    public static Model SystemStorage { get; } = new()
    {
        Name = nameof( SystemStorage ),
        Id = 2000000002,
        Properties = new List<Property>
        {
            new() { Id = 1, Type = DataType.Guid, Name = "Identifier" },
            new() { Id = 2, Type = DataType.Text, Name = "FileName" },
            new() { Id = 3, Type = DataType.DateTime, Name = "LastEdited" },
            new() { Id = 4, Type = DataType.Code, Name = "LastEditor" }
        },
        PrimaryKeys = new List<PrimaryKey>
        {
            new() { Id = 1 }
        }
    };

    #endregion

    #region SystemFile

    /// <summary>
    /// Dynamische FileSystem-Speicher Eigenschaft.
    /// </summary>
    public static Model SystemFile { get; } = new()
    {
        Name = nameof( SystemFile ),
        Id = 2000000022,
        Properties = new List<Property>
        {
            new() { Id = 1, Type = DataType.Code, Name = "Path" },
            new() { Id = 2, Type = DataType.Boolean, Name = "IsAFile" },
            new() { Id = 3, Type = DataType.Text, Name = "Name" },
            new() { Id = 4, Type = DataType.BigInteger, Name = "Size" },
            new() { Id = 5, Type = DataType.DateTime, Name = "LastWriteTime" },
            new() { Id = 6, Type = DataType.Blob, Name = "Data" }
        },
        PrimaryKeys = new List<PrimaryKey>
        {
            new() { Id = 1 },
            new() { Id = 3 }
        }
    };

    #endregion

    #region SystemCompanies

    /// <summary>
    /// Dynamische SystemCompanies-Speicher Eigenschaft.
    /// </summary>
    public static Model SystemCompanies { get; } = new()
    {
        Name = nameof( SystemCompanies ),
        Id = 2000000006,
        Properties = new List<Property>
        {
            new() { Id = 1, Type = DataType.Integer, Name = "Id" },
            new() { Id = 2, Type = DataType.Text, Name = "Name" }
        },
        PrimaryKeys = new List<PrimaryKey>
        {
            new() { Id = 2 }
        }
    };

    #endregion

    #region SystemUsers

    /// <summary>
    /// Dynamische SystemUsers-Speicher Eigenschaft.
    /// </summary>
    public static Model SystemUsers { get; } = new()
    {
        Name = nameof( SystemUsers ),
        Id = 2000000120,
        Properties = new List<Property>
        {
            new() { Id = 1, Type = DataType.Text, Name = "Name" },
            new() { Id = 2, Type = DataType.Text, Name = "CurrentDashboard" }
        },
        PrimaryKeys = new List<PrimaryKey>
        {
            new() { Id = 1 }
        }
    };

    #endregion

    #region SystemObjects

    /// <summary>
    /// Dynamische SystemObjects-Speicher Eigenschaft.
    /// </summary>
    public static Model SystemObjects { get; } = new()
    {
        Name = nameof( SystemObjects ),
        Id = 2000000001,
        Properties = new List<Property>
        {
            new() { Id = 1, Type = DataType.Text, Name = "Type" },
            new() { Id = 2, Type = DataType.Integer, Name = "Id" },
            new() { Id = 3, Type = DataType.Text, Name = "Company" },
            new() { Id = 4, Type = DataType.Text, Name = "Name" },
            new() { Id = 5, Type = DataType.Text, Name = "Localization" },
            new() { Id = 6, Type = DataType.Text, Name = "Version" },
            new() { Id = 7, Type = DataType.Text, Name = "SubType" },
            new() { Id = 8, Type = DataType.Text, Name = "LastEdited" },
            new() { Id = 9, Type = DataType.Boolean, Name = "IsCompanyInstance" }
        },
        PrimaryKeys = new List<PrimaryKey>
        {
            new() { Id = 1 },
            new() { Id = 2 },
            new() { Id = 3 }
        }
    };

    #endregion
}
