using System;
using System.IO;

using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Exceptions;
using File = System.IO.File;

namespace Cysaria.Tasman.Api.SystemModels;

/// <summary>
/// Properties for the 'SystemFile' model.
/// </summary>
[Attributes.Model( 2000000022 )]
public class SystemFile : Controllers.ModelController
{
    public string Path
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    public string XPath
    {
        get => GetReference<string>(nameof(Path));
        set => SetReference<string>(value, nameof(Path));
    }

    public bool IsAFile
    {
        get => GetValue<bool>();
        set => SetValue<bool>(value);
    }

    public bool XIsAFile
    {
        get => GetReference<bool>(nameof(IsAFile));
        set => SetReference<bool>(value, nameof(IsAFile));
    }

    public string Name
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    public string XName
    {
        get => GetReference<string>(nameof(Name));
        set => SetReference<string>(value, nameof(Name));
    }

    public long Size
    {
        get => GetValue<long>();
        set => SetValue<long>(value);
    }

    public long XSize
    {
        get => GetReference<long>(nameof(Size));
        set => SetReference<long>(value, nameof(Size));
    }

    public DateTime LastWriteTime
    {
        get => GetValue<DateTime>();
        set => SetValue<DateTime>(value);
    }

    public DateTime XLastWriteTime
    {
        get => GetReference<DateTime>(nameof(LastWriteTime));
        set => SetReference<DateTime>(value, nameof(LastWriteTime));
    }

    public byte[]? Data
    {
        get => GetValue<byte[]?>();
        set => SetValue<byte[]?>(value);
    }

    public byte[]? XData
    {
        get => GetReference<byte[]>(nameof(Data));
        set => SetReference<byte[]?>(value, nameof(Data));
    }

    /// <summary>
    /// Konstruktor
    /// </summary>
    public SystemFile()
    {
        // The instance is always temporary, so the inherited write methods work on in-memory
        // records that mirror the folder.
        InitializeTemporaryModel();
    }

    /// <inheritdoc />
    public override void Get( params object[] primaryValues )
    {
        // The records are rebuilt from disk before every lookup, so a Path filter must be set or
        // this throws.
        ReadFileSystem();
        base.Get( primaryValues );
    }

    /// <inheritdoc />
    public override bool TryGet( params object[] primaryValues )
    {
        try
        {
            Get( primaryValues );
            return true;
        }
        catch ( Exception e )
        {
            Log( e.ToString() );
            return false;
        }
    }

    /// <inheritdoc />
    public override void FindFirst()
    {
        // DeleteAll inside ReadFileSystem may reach FindFirst. The flag keeps that call from
        // starting another directory read and recursing.
        if ( !isClearingRecords )
            ReadFileSystem();

        base.FindFirst();
    }

    /// <inheritdoc />
    public override bool TryFindFirst()
    {
        try
        {
            FindFirst();
            return true;
        }
        catch ( Exception e )
        {
            Log( e.ToString() );
            return false;
        }
    }

    /// <inheritdoc />
    public override void FindLast()
    {
        // Every FindLast rereads the folder, which replaces all records loaded before.
        ReadFileSystem();
        base.FindLast();
    }

    /// <inheritdoc />
    public override bool TryFindLast()
    {
        try
        {
            FindLast();
            return true;
        }
        catch ( Exception e )
        {
            Log( e.ToString() );
            return false;
        }
    }

    /// <inheritdoc />
    public override bool IsEmpty()
    {
        // Also rereads the folder. Without a Path filter this throws instead of returning true.
        ReadFileSystem();
        return base.IsEmpty();
    }

    /// <summary>
    /// Only true while ReadFileSystem clears the records.
    /// </summary>
    private bool isClearingRecords;

    /// <summary>
    /// Reads the entries of the directory set in the path filter and fills the records.
    /// </summary>
    /// <exception cref="ControllerException">
    /// Thrown if the path-filter is no set (or deleted).
    /// </exception>
    /// <exception cref="ControllerException">
    /// Thrown if the filtered directory doesn't exist.
    /// </exception>
    private void ReadFileSystem()
    {
        // Saves all filters and sortings to apply them later again.
        var filters = GetFilterMap();
        var sortings = new List<Controllers.Sorting>( GetSortings() );
        // ClearModelController drops the filters and sortings along with the state. They are
        // restored here so that the Path filter is still there for the check below.
        ClearModelController();

        foreach ( var (fieldName, filterValue) in filters )
        {
            Filter( fieldName, filterValue );
        }

        GetSortings().AddRange( sortings );

        // Clears records.
        isClearingRecords = true;
        // Removes all records of the previous read so that entries deleted on disk do not remain.
        DeleteAll();
        isClearingRecords = false;

        // Checked after the reset, so a missing filter leaves the table empty.
        if ( !HasFilter( nameof( Path ) ) )
            throw new ControllerException( $"No filter set on property path of table '{nameof( SystemFile )}'" );

        if ( !Directory.Exists( GetFilter( nameof( Path ) ) ) )
            throw new ControllerException( $"Path set in path filter does not exist" );

        // Only the direct entries of the folder are listed, not subfolders. Path is set to the
        // path filter as given, so the records match it.
        foreach ( var file in Directory.EnumerateFileSystemEntries( GetFilter( nameof( Path ) ) ) )
        {
            Path = GetFilter( nameof( Path ) );
            IsAFile = !File.GetAttributes( file ).HasFlag( FileAttributes.Directory );
            Name = System.IO.Path.GetFileName( file );
            // Folders get size 0, and files get their byte length.
            Size = File.GetAttributes( file ).HasFlag( FileAttributes.Directory ) ? 0 : new FileInfo( file ).Length;
            LastWriteTime = File.GetAttributes( file ).HasFlag( FileAttributes.Directory ) ? new DirectoryInfo( file ).LastWriteTime : new FileInfo( file ).LastWriteTime;
            // File contents are never loaded. Data stays null for every listed entry.
            Data = null;
            // Path and Name form the primary key, so each entry of one folder gives a separate
            // record, with a tech id of its own.
            RedrawTechId();
            Insert();
        }
    }
}
