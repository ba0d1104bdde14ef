/*
 * A container of replaceable delegates that a model controller calls for services it does not
 * implement itself. The services cover lookups, database reads and writes, user messages, display,
 * transactions, files, tasks and aggregation. The class has no logic, so all behaviour comes from
 * whatever callers assign. No property has an initializer, so each one stays null until it is set,
 * and invoking an unset one throws a NullReferenceException.
 */
using System;
using System.Collections.Generic;

using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.Controllers
{
    public class DependencyContainer
    {
        #region Implementation
        
        #region ModelController
        
        public Func<int, View> LookUpViewAction { get; set; }
        public Func<string, Company> LookUpCompanyAction { get; set; }
        public Func<int, Model> LookUpModelAction { get; set; }
        public Func<List<Model>> LookUpAllModelsAction { get; set; }
        /// <summary>
        /// The First and Last reads share one signature and return a single DataRow. The Next and
        /// Previous reads below add only a leading DataRow argument.
        /// </summary>
        public Func<Model, Company, List<Sorting>, List<string>, Guid, DataRow> DatabaseReadFirstAction { get; set; }
        public Func<Model, Company, List<Sorting>, List<string>, Guid, DataRow> DatabaseReadLastAction { get; set; }
        /// <summary>
        /// Unlike the other reads, this one takes no sorting list or string list, only a row, the
        /// model, the company and a Guid.
        /// </summary>
        public Func<DataRow, Model, Company, Guid, DataRow> DatabaseReadSingleAction { get; set; }
        public Func<DataRow, Model, Company, List<Sorting>, List<string>, Guid, DataRow> DatabaseReadNextAction { get; set; }
        public Func<DataRow, Model, Company, List<Sorting>, List<string>, Guid, DataRow> DatabaseReadPreviousAction { get; set; }
        public Func<Model, Company, List<Sorting>, List<string>, Guid, DataSet> DatabaseReadAllAction { get; set; }
        public Func<Model, Company, List<Sorting>, List<string>, Guid, int> DatabaseCountAction { get; set; }
        public Action<DataRow, Model, Company, Guid> DatabaseInsertAction { get; set; }
        /// <summary>
        /// Takes two DataRows, unlike the single-row insert and delete, and reports its outcome as
        /// a bool.
        /// </summary>
        public Func<DataRow, DataRow, Model, Company, Guid, bool> DatabaseUpdateAction { get; set; }
        /// <summary>
        /// Works from a Property and an object value rather than a row, and takes a string list but
        /// no sorting list.
        /// </summary>
        public Func<Property, object, Model, Company, List<string>, Guid, bool> DatabaseUpdateAllAction { get; set; }
        public Func<Model, Company, List<Sorting>, List<string>, Guid, bool> DatabaseDeleteAllAction { get; set; }
        public Func<DataRow, Model, Company, Guid, bool> DatabaseDeleteAction { get; set; }
        public Action<Guid> DatabaseDeleteTemporaryModelAction { get; set; }
        public Func<UserMessageType, int> CountUserMessagesAction { get; set; }
        public Action ClearUserMessagesAction { get; set; }
        public Func<UserMessage> GetLastUserMessageErrorAction { get; set; }
        public Func<List<UserMessage>> GetAllCurrentUserMessagesAction { get; set; }
        public Action<UserMessage> AddUserMessageAction { get; set; }
        public Action<ModelController> ShowViewAction { get; set; }
        public Action<AggregationController> ShowReportAction { get; set; }
        public Action<string> ShowMessageAction { get; set; }
        public Action<string> LogAction { get; set; }
        public Action<string, int> CallMethodInModelControllerAction { get; set; }
        public Func<string, Property, string> SqlFilterAction { get; set; }
        public Func<string, Type> FindExtensionAction { get; set; }
        public Func<DateTime, string, DateTime> CalculateDateAction { get; set; }
        public Action<ModelController, Property> SumAction { get; set; }
        public Action<ModelController, string[]> AggregationAction { get; set; }
        public Action<AggregationInstance> AggregationReportAction { get; set; }
        /// <summary>
        /// The three transaction delegates take no arguments and share no state here, so how they
        /// pair up depends entirely on what is assigned to them.
        /// </summary>
        public Action StartTransactionAction { get; set; }
        public Action CommitTransactionAction { get; set; }
        public Action RollbackTransactionAction { get; set; }
        public Func<DateTime, string> DateToSqlAction { get; set; }
        public Action EarlyInsertErrorAction { get; set; }
        public Action<string, Action> CreateTaskAction { get; set; }
        public Action<string, decimal> UpdateTaskAction { get; set; }
        public Func<string, object, bool> TestFilterAction { get; set; }
        /// <summary>
        /// Storing and reading a file share the same File-to-StorageResult signature.
        /// </summary>
        public Func<File, StorageResult> StoreFileAction { get; set; }
        public Func<File, StorageResult> ReadFileAction { get; set; }
        /// <summary>
        /// These two properties lack the Action suffix, but they are delegates like the rest and
        /// are equally null until set.
        /// </summary>
        public Func<long> GetTransactionTimestamp { get; set; }
        public Func<string> GetApplicationPath { get; set; }
        public Action<File> DownloadFileAction { get; set; }
        public Action<string> ErrorLogAction { get; set; }
        public Action<AssistantController> ShowAssistantAction { get; set; }
        public Func<int, Assistant> LookUpAssistantAction { get; set; }
        /// <summary>
        /// Returns a long computed from a model, one of its properties and a company.
        /// </summary>
        public Func<Model, Property, Company, long> DrawIncrementAction { get; set; }
        #endregion
        #endregion
    }
}
