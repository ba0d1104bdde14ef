/*
 * Exposes rows of model 2000000001 as typed properties, keyed in SystemModel.SystemObjects by
 * Type, Id and Company, and allows writes only on a temporary instance. Otherwise, the guarded
 * Delete, DeleteAll, Insert, Modify and ModifyAll log a refusal, naming the runtime type through
 * GetType().Name, so a subclass logs its own name. TryInsert and TryModify call the guarded
 * methods and return false for a refusal or a caught exception.
 */
using System;

using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.SystemModels;

/// <summary>
/// Properties for the 'SystemObjects' model.
///
/// Technisch verwaltete Tabelle! (Technically maintained table)
/// </summary>
[Attributes.Model( 2000000001 )]
public class SystemObjects : ModelController
{
    /// <summary>
    /// First of the three key parts; stored as text, while Id is an int.
    /// </summary>
    public string Type
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    public int Id
    {
        get => GetValue<int>();
        set => SetValue<int>(value);
    }

    public string Company
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    public string Name
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    public string Localization
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    public string Version
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    public string SubType
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    /// <summary>
    /// Kept as text in both the model and here, not as a DateTime.
    /// </summary>
    public string LastEdited
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    /// <summary>
    /// The model declares it Boolean, property id 9.
    /// </summary>
    public bool IsCompanyInstance
    {
        get => GetValue<bool>();
        set => SetValue<bool>(value);
    }

    /// <inheritdoc />
    public override void DeleteAll( bool runTrigger = false )
    {
        // A non-temporary instance gets only a log entry, no exception.
        if ( !IsTemporary() )
        {
            Log( $"[DeleteAll] {GetType().Name} ist nicht temporär: Löschvorgang abgebrochen!" );
            return;
        }

        base.DeleteAll( runTrigger );
    }

    /// <inheritdoc />
    public override bool Delete( bool runTrigger = false )
    {
        // The only single-record write whose result shows a refusal.
        if ( IsTemporary() )
            return base.Delete( runTrigger );

        Log( $"[Delete] {GetType().Name} ist nicht temporär: Löschvorgang abgebrochen!" );
        return false;
    }

    /// <inheritdoc />
    public override void Insert( bool runTrigger = false )
    {
        // Calls the base insert only for temporary instances; otherwise control falls through to
        // the log line.
        if ( IsTemporary() )
        {
            base.Insert( runTrigger );
            return;
        }

        Log( $"[Insert] {GetType().Name} ist nicht temporär: Einfügen abgebrochen!" );
    }

    /// <inheritdoc />
    public override bool TryInsert( bool runTrigger = false )
    {
        // Returns false when Insert only logged a refusal, or when the base insert threw.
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
        // Same pattern as Insert: the base Modify runs only when the instance is temporary.
        if ( IsTemporary() )
        {
            base.Modify( runTrigger );
            return;
        }

        Log( $"[Modify] {GetType().Name} ist nicht temporär: Ändern abgebrochen!" );
    }

    /// <inheritdoc />
    public override bool TryModify( bool runTrigger = false )
    {
        // A refused modify returns false, although Modify does not throw.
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
        // A bulk update is refused the same way, returning before the base ModifyAll sees the
        // arguments.
        if ( !IsTemporary() )
        {
            Log( $"[ModifyAll] {GetType().Name} ist nicht temporär: Ändern abgebrochen!" );
            return;
        }

        base.ModifyAll( propertyName, value, runTrigger );
    }
}
