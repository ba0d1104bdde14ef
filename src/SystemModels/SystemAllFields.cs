/*
 * Exposes the rows of the model with id 2000000041 as typed properties over ModelController and
 * blocks every write unless the instance is temporary. Each plain property reads and writes
 * through GetValue and SetValue, and each XRec twin goes through GetReference and SetReference
 * with the plain property's name. Delete, DeleteAll, Insert, Modify and ModifyAll check
 * IsTemporary first; on a non-temporary instance they log a message and return without touching
 * data, with Delete returning false. TryInsert and TryModify wrap these and report the refusal as
 * false. Reads such as Get or FindFirst are not overridden here and work as inherited.
 */
using System;

using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.SystemModels;

/// <summary>
/// Properties for the 'SystemAllFields' model.
///
/// Technisch verwaltete Tabelle! (Technically maintained table)
/// </summary>
[Attributes.Model( 2000000041 )]
public class SystemAllFields : ModelController
{
    /// <summary>
    /// With No, forms the primary key of SystemModel.SystemAllFields, whose key lists property ids
    /// 1 and 2.
    /// </summary>
    public int TableNo
    {
        get => GetValue<int>();
        set => SetValue<int>(value);
    }

    /// <summary>
    /// Passes nameof(TableNo), not its own name, so this twin addresses the TableNo field, and
    /// nameof keeps that link if TableNo is renamed; every other XRec property follows the same
    /// pattern.
    /// </summary>
    public int XRecTableNo
    {
        get => GetReference<int>(nameof(TableNo));
        set => SetReference<int>(value, nameof(TableNo));
    }

    public int No
    {
        get => GetValue<int>();
        set => SetValue<int>(value);
    }

    public int XRecNo
    {
        get => GetReference<int>(nameof(No));
        set => SetReference<int>(value, nameof(No));
    }

    public string TableName
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    public string XRecTableName
    {
        get => GetReference<string>(nameof(TableName));
        set => SetReference<string>(value, nameof(TableName));
    }

    public string FieldName
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    public string XRecFieldName
    {
        get => GetReference<string>(nameof(FieldName));
        set => SetReference<string>(value, nameof(FieldName));
    }

    /// <summary>
    /// Declared as DataType.Option in the model but handled as an int here, as are Class and
    /// SQLDataType.
    /// </summary>
    public int Type
    {
        get => GetValue<int>();
        set => SetValue<int>(value);
    }

    public int XRecType
    {
        get => GetReference<int>(nameof(Type));
        set => SetReference<int>(value, nameof(Type));
    }

    public int Len
    {
        get => GetValue<int>();
        set => SetValue<int>(value);
    }

    public int XRecLen
    {
        get => GetReference<int>(nameof(Len));
        set => SetReference<int>(value, nameof(Len));
    }

    public int Class
    {
        get => GetValue<int>();
        set => SetValue<int>(value);
    }

    public int XRecClass
    {
        get => GetReference<int>(nameof(Class));
        set => SetReference<int>(value, nameof(Class));
    }

    public bool Enabled
    {
        get => GetValue<bool>();
        set => SetValue<bool>(value);
    }

    public bool XRecEnabled
    {
        get => GetReference<bool>(nameof(Enabled));
        set => SetReference<bool>(value, nameof(Enabled));
    }

    public string Type_Name
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    public string XRecType_Name
    {
        get => GetReference<string>(nameof(Type_Name));
        set => SetReference<string>(value, nameof(Type_Name));
    }

    public string Field_Caption
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    public string XRecField_Caption
    {
        get => GetReference<string>(nameof(Field_Caption));
        set => SetReference<string>(value, nameof(Field_Caption));
    }

    public int RelationTableNo
    {
        get => GetValue<int>();
        set => SetValue<int>(value);
    }

    public int XRecRelationTableNo
    {
        get => GetReference<int>(nameof(RelationTableNo));
        set => SetReference<int>(value, nameof(RelationTableNo));
    }

    public int RelationFieldNo
    {
        get => GetValue<int>();
        set => SetValue<int>(value);
    }

    public int XRecRelationFieldNo
    {
        get => GetReference<int>(nameof(RelationFieldNo));
        set => SetReference<int>(value, nameof(RelationFieldNo));
    }

    public int SQLDataType
    {
        get => GetValue<int>();
        set => SetValue<int>(value);
    }

    public int XRecSQLDataType
    {
        get => GetReference<int>(nameof(SQLDataType));
        set => SetReference<int>(value, nameof(SQLDataType));
    }

    public bool IsSearchable
    {
        get => GetValue<bool>();
        set => SetValue<bool>(value);
    }

    public bool XRecIsSearchable
    {
        get => GetReference<bool>(nameof(IsSearchable));
        set => SetReference<bool>(value, nameof(IsSearchable));
    }

    /// <inheritdoc />
    public override void DeleteAll( bool runTrigger = false )
    {
        // A refused bulk delete is only logged, so callers get no signal beyond the log.
        if ( !IsTemporary() )
        {
            Log( $"[DeleteAll] {nameof( SystemAllFields )} ist nicht temporär: Löschvorgang abgebrochen!" );
            return;
        }

        // Reached only for temporary instances; runTrigger is passed through as given, false by
        // default.
        base.DeleteAll( runTrigger );
    }

    /// <inheritdoc />
    public override bool Delete( bool runTrigger = false )
    {
        // Unlike Insert and Modify, Delete also reports a refusal through its return value.
        if ( IsTemporary() )
            return base.Delete( runTrigger );

        Log( $"[Delete] {nameof( SystemAllFields )} ist nicht temporär: Löschvorgang abgebrochen!" );
        return false;
    }

    /// <inheritdoc />
    public override void Insert( bool runTrigger = false )
    {
        // Returning right after the base call keeps the refusal log from running after a
        // successful insert.
        if ( IsTemporary() )
        {
            base.Insert( runTrigger );
            return;
        }

        Log( $"[Insert] {nameof( SystemAllFields )} ist nicht temporär: Einfügen abgebrochen!" );
    }

    /// <inheritdoc />
    public override bool TryInsert( bool runTrigger = false )
    {
        // A refused insert does not throw, so a non-temporary instance gives false. An exception
        // from the base insert gives false too, after its text is logged.
        try
        {
            Insert( runTrigger );
            return IsTemporary();
        }
        catch ( Exception e )
        {
            Log( e.ToString() );
            return false;
        }
    }

    /// <inheritdoc />
    public override void Modify( bool runTrigger = false )
    {
        // Same guard as Insert: the base Modify runs only on a temporary instance, and otherwise
        // only the log line is written.
        if ( IsTemporary() )
        {
            base.Modify( runTrigger );
            return;
        }

        Log( $"[Modify] {nameof( SystemAllFields )} ist nicht temporär: Ändern abgebrochen!" );
    }

    /// <inheritdoc />
    public override bool TryModify( bool runTrigger = false )
    {
        // As with TryInsert, a refused modify returns false, because Modify only logs the refusal.
        try
        {
            Modify( runTrigger );
            return IsTemporary();
        }
        catch ( Exception e )
        {
            Log( e.ToString() );
            return false;
        }
    }

    /// <inheritdoc />
    public override void ModifyAll( string propertyName, object value, bool runTrigger = false )
    {
        // Guards the bulk update the same way; propertyName and value go unchanged to the base
        // ModifyAll.
        if ( !IsTemporary() )
        {
            Log( $"[ModifyAll] {nameof( SystemAllFields )} ist nicht temporär: Ändern abgebrochen!" );
            return;
        }

        base.ModifyAll( propertyName, value, runTrigger );
    }
}
