/*
 * Exposes rows of model 2000000120, keyed by Name, with CurrentDashboard as the only other field,
 * and blocks writes on non-temporary instances. Each guarded write logs its refusal with the
 * runtime type name and returns. TryInsert and TryModify turn a refusal or a caught exception into
 * false.
 */
using System;

using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.SystemModels;

/// <summary>
/// Properties for the 'SystemUsers' model.
///
/// Technisch verwaltete Tabelle! (Technically maintained table)
/// </summary>
[Attributes.Model( 2000000120 )]
public class SystemUsers : ModelController
{
    /// <summary>
    /// The whole primary key, property id 1 in SystemModel.SystemUsers.
    /// </summary>
    public string Name
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    public string CurrentDashboard
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    /// <inheritdoc />
    public override void DeleteAll( bool runTrigger = false )
    {
        // A refused bulk delete writes a log entry and returns normally.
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
        // Logs a refused delete and also returns false.
        if ( IsTemporary() )
            return base.Delete( runTrigger );

        Log( $"[Delete] {GetType().Name} ist nicht temporär: Löschvorgang abgebrochen!" );
        return false;
    }

    /// <inheritdoc />
    public override void Insert( bool runTrigger = false )
    {
        // The base insert runs only on a temporary instance.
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
        // Returns false when Insert only logged a refusal.
        try
        {
            Insert( runTrigger );
            // Example: on a non-temporary instance Insert logs and returns, so IsTemporary and the
            // result are both false.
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
        // Same guard as Insert for single-record changes.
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
        // A refused modify returns false.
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
        // A bulk update is refused the same way, before the base call.
        if ( !IsTemporary() )
        {
            Log( $"[ModifyAll] {GetType().Name} ist nicht temporär: Ändern abgebrochen!" );
            return;
        }

        base.ModifyAll( propertyName, value, runTrigger );
    }
}
