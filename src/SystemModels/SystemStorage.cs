/*
 * Exposes rows of model 2000000002, keyed by the Guid Identifier, and guards only the bulk
 * operations. DeleteAll and ModifyAll log and return on a non-temporary instance, while Insert,
 * Modify and Delete are inherited from ModelController without the temporary check.
 */
using System;

using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.SystemModels;

/// <summary>
/// Properties for the 'SystemStorage' model.
///
/// Technisch verwaltete Tabelle! (Technically maintained table)
/// </summary>
[Attributes.Model( 2000000002 )]
public class SystemStorage : ModelController
{
    public Guid Identifier
    {
        get => GetValue<Guid>();
        set => SetValue<Guid>(value);
    }

    public string FileName
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    /// <summary>
    /// A DateTime here, unlike LastEdited in SystemObjects, which is text.
    /// </summary>
    public DateTime LastEdited
    {
        get => GetValue<DateTime>();
        set => SetValue<DateTime>(value);
    }

    public string LastEditor
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    /// <inheritdoc />
    public override void DeleteAll( bool runTrigger = false )
    {
        if ( !IsTemporary() )
        {
            Log( "[DeleteAll] SystemBlob ist nicht temporär: Löschvorgang abgebrochen!" );
            return;
        }

        base.DeleteAll( runTrigger );
    }

    /// <inheritdoc />
    public override void ModifyAll( string propertyName, object value, bool runTrigger = false )
    {
        // The refusal is only logged; propertyName and value are not applied.
        if ( !IsTemporary() )
        {
            Log( "[ModifyAll] SystemBlob ist nicht temporär: Massenänderung abgebrochen!" );
            return;
        }

        base.ModifyAll( propertyName, value, runTrigger );
    }
}
