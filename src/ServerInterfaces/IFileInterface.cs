/*
 * Declares storing and reading a File, each reporting its outcome as a StorageResult.
 */
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.ServerInterfaces
{
    public interface IFileInterface
    {
        DataModel.StorageResult Store(DataModel.File file);
        DataModel.StorageResult Read(DataModel.File file);
    }
}
