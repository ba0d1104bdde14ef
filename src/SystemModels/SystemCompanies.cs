/*
 * Exposes the company rows of model 2000000006, Id and Name, as typed properties and allows writes
 * only on a temporary instance. On a non-temporary instance, Delete, DeleteAll, Insert, Modify and
 * ModifyAll log the refusal and return, and TryInsert and TryModify then give false.
 */
using System;

using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.SystemModels;

/// <summary>
/// Properties for the 'SystemCompanies' model.
///
/// Technisch verwaltete Tabelle! (Technically maintained table)
/// </summary>
[Attributes.Model( 2000000006 )]
public class SystemCompanies : ModelController
{
    /// <summary>
    /// Not part of the key: SystemModel.SystemCompanies keys on property id 2, which is Name.
    /// </summary>
    public int Id
    {
        get => GetValue<int>();
        set => SetValue<int>(value);
    }

    public string Name
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    /// <inheritdoc />
    public override void DeleteAll( bool runTrigger = false )
    {
        // The refusal is only logged; the call returns normally.
        if ( !IsTemporary() )
        {
            Log( $"[DeleteAll] {nameof( SystemCompanies )} ist nicht temporär: Löschvorgang abgebrochen!" );
            return;
        }

        base.DeleteAll( runTrigger );
    }

    /// <inheritdoc />
    public override bool Delete( bool runTrigger = false )
    {
        // Returns false on refusal, the only write here besides the Try variants that reports this
        // in its result.
        if ( IsTemporary() )
            return base.Delete( runTrigger );

        Log( $"[Delete] {nameof( SystemCompanies )} ist nicht temporär: Löschvorgang abgebrochen!" );
        return false;
    }

    /// <inheritdoc />
    public override void Insert( bool runTrigger = false )
    {
        // Inserts only on a temporary instance; a refusal writes the log line below and returns
        // normally.
        if ( IsTemporary() )
        {
            base.Insert( runTrigger );
            return;
        }

        Log( $"[Insert] {nameof( SystemCompanies )} ist nicht temporär: Einfügen abgebrochen!" );
    }

    /// <inheritdoc />
    public override bool TryInsert( bool runTrigger = false )
    {
        // A refused insert does not throw, so a non-temporary instance gives false, as does a
        // base exception.
        try
        {
            Insert( runTrigger );
            // Example: on a non-temporary instance Insert logs and returns, IsTemporary gives
            // false, and so does TryInsert.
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
        if ( IsTemporary() )
        {
            base.Modify( runTrigger );
            return;
        }

        Log( $"[Modify] {nameof( SystemCompanies )} ist nicht temporär: Ändern abgebrochen!" );
    }

    /// <inheritdoc />
    public override bool TryModify( bool runTrigger = false )
    {
        // Returns false when Modify refused the change, which it only logs.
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
        // A refused bulk update leaves propertyName and value unused.
        if ( !IsTemporary() )
        {
            Log( $"[ModifyAll] {nameof( SystemCompanies )} ist nicht temporär: Ändern abgebrochen!" );
            return;
        }

        base.ModifyAll( propertyName, value, runTrigger );
    }
}
