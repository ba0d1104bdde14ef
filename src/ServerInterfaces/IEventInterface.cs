/*
 * Declares callbacks for the global modify, delete, insert and rename of a row of a Model under
 * the current company. Every callback defaults fromUser to true and temporary to false.
 */
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.ServerInterfaces
{
    /// <summary>
    /// 	This interface has to be implemented for receiving global database events.
    /// </summary>
    public interface IEventInterface
    {
        /// <summary>
        /// Modify additionally receives a reference row, the id of the modified property and a
        /// projection.
        /// </summary>
        void OnGlobalModify(DataRow row, Model model, DataRow reference, int modifiedPropertyId,
            Company currentCompany, string[] projection, bool fromUser = true, bool temporary = false);

        void OnGlobalDelete(DataRow row, Model model, Company currentCompany, bool fromUser = true, bool temporary = false);
        void OnGlobalInsert(DataRow row, Model model, Company currentCompany, bool fromUser = true, bool temporary = false);

        void OnGlobalRename(DataRow row, Model model, DataRow reference, Company currentCompany, bool fromUser = true,
            bool temporary = false);
    }
}
