/*
 * Maps each DataType to an IDataType in one HashMap, reached only through the static Processor
 * instance because the constructor is private. Register stores a handler under its own Type, the
 * indexer reads it back, and enumeration yields the stored pairs.
 */
using System.Collections;
using System.Collections.Generic;

using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Util;

namespace Cysaria.Tasman.Api.ServerInterfaces;

public class DataTypes : IEnumerable<KeyValue<DataType, IDataType>>
{
    public IDataType this[ DataType type ] => dataTypes[type];

    private readonly HashMap<DataType, IDataType> dataTypes = new();

    /// <summary>
    /// Processor-Singleton
    /// </summary>
    public static DataTypes Processor { get; } = new();

    private DataTypes()
    {
    }

    public void Register( IDataType dataType )
    {
        dataTypes.AddIfNotExisting( dataType.Type, dataType );
    }

    #region Interface

    public IEnumerator<KeyValue<DataType, IDataType>> GetEnumerator()
    {
        return dataTypes.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    #endregion
}
