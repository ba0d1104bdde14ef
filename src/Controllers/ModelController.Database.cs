using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Exceptions;
using Cysaria.Tasman.Api.Logic;
using Cysaria.Tasman.Api.ServerInterfaces;
using Cysaria.Tasman.Api.SystemModels;
using Cysaria.Tasman.Api.Util;

namespace Cysaria.Tasman.Api.Controllers
{
    public abstract partial class ModelController
    {
        internal FilterGroups GetFilterGroup()
        {
            return FilterSet.GetFilterGroup();
        }

        #region BulkInsert

        /// <summary>
        /// Rows queued by inserts during a bulk insert, written in one call by EndBulkInsert.
        /// </summary>
        private readonly List<DataRow> bulkStatements = new List<DataRow>();

        private void StoreBulkInsertStatement()
        {
            // Cloned so later edits to Row do not change rows already queued.
            DataRow dataRow = Util.DataRowExtension.Clone(Row.ToDataRow());
            bulkStatements.Add(dataRow);
        }

        #endregion BulkInsert

        #region Filter

        /// <summary>
        /// Resets the filters and the currently loaded dataset.
        /// </summary>
        public void Reset()
        {
            // Page state (stepIndex, stepSize) and join data are left untouched.
            ResetFilters();
            currentDataSet = null;
            currentSetIndex = 0;
        }

        /// <summary>
        /// Resets the filters.
        /// </summary>
        public void ResetFilters()
        {
            FilterSet.Reset();
        }

        public List<string> GetFilterSqls()
        {
            return FilterSet.GetFilterSqls();
        }

        /// <summary>
        /// Return the current sorting of the model.
        /// </summary>
        public List<Sorting> GetSortings()
        {
            return FilterSet.GetSortings();
        }

        public string GetAllFilters()
        {
            return FilterSet.GetAllFilters();
        }

        public bool HasFilters()
        {
            return FilterSet.HasFilters();
        }

        public HashMap<string, string> GetFilterMap()
        {
            return FilterSet.GetFilterDictionary();
        }

        /// <summary>
        /// Returns the current filter of the given property or an empty string.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The filter of the property.</returns>
        public string GetFilter(string propertyName)
        {
            return GetCurrentFilters().GetOrDefault(propertyName, string.Empty);
        }

        public bool HasFilter(string? propertyName = null)
        {
            return FilterSet.HasFilter(propertyName);
        }

        /// <summary>
        /// Checks whether a multi selection is set, optionally taking it over
        /// from the given controller.
        /// </summary>
        /// <param name="controller">The controller to take the multi selection from.</param>
        /// <returns>Whether a multi selection is set.</returns>
        public bool HasMultiSelection(ModelController? controller = null)
        {
            if (controller != null)
            {
                MultiSelection = controller.MultiSelection;
            }

            return !string.IsNullOrEmpty(MultiSelection);
        }

        /// <summary>
        /// Filters the tech id by the multi selection, or by the single
        /// tech id if there is no multi selection.
        /// </summary>
        /// <param name="controller">The controller to take the selection from.</param>
        public void FilterSelection(ModelController? controller = null)
        {
            if (controller != null)
            {
                MultiSelection = controller.MultiSelection;
            }

            // The multi selection string goes to the tech id filter as raw filter text. Without
            // one, the tech id of the given controller, or of this one, is used.
            if (string.IsNullOrWhiteSpace(MultiSelection))
            {
                Guid techId = controller?.TechId ?? TechId;
                Filter(TechIdProperty.Name, techId);
                return;
            }

            Filter(TechIdProperty.Name, MultiSelection);
        }

        /// <summary>
        /// Assigns a new tech id to the current row.
        /// </summary>
        public void RedrawTechId()
        {
            Row[TechIdProperty.Id] = Guid.NewGuid();
        }

        public void Filter(string propertyName, string filter, params object[] parameters)
        {
            FilterSet.Filter(propertyName, filter, parameters);
        }

        /// <summary>
        /// The explicit BigInteger to long conversion throws OverflowException for values outside
        /// the long range, and so do the range overloads below.
        /// </summary>
        public void Filter(string propertyName, BigInteger filter)
        {
            FilterSet.Filter(propertyName, (long)filter);
        }

        public void Filter(string propertyName, BigInteger from, BigInteger until)
        {
            FilterSet.Filter(propertyName, (long)from, (long)until);
        }

        public void Filter(string propertyName, long filter)
        {
            FilterSet.Filter(propertyName, filter);
        }

        public void Filter(string propertyName, long from, long until)
        {
            FilterSet.Filter(propertyName, from, until);
        }

        public void Filter(string propertyName, int filter)
        {
            FilterSet.Filter(propertyName, filter);
        }

        public void Filter(string propertyName, int from, int until)
        {
            FilterSet.Filter(propertyName, from, until);
        }

        public void Filter(string propertyName, decimal filter)
        {
            FilterSet.Filter(propertyName, filter);
        }

        public void Filter(string propertyName, decimal from, decimal until)
        {
            FilterSet.Filter(propertyName, from, until);
        }

        public void Filter(string propertyName, DateTime filter)
        {
            FilterSet.Filter(propertyName, filter);
        }

        public void Filter(string propertyName, DateTime from, DateTime until)
        {
            FilterSet.Filter(propertyName, from, until);
        }

        public void Filter(string propertyName, Time from, Time until)
        {
            FilterSet.Filter(propertyName, from, until);
        }

        public void Filter(string propertyName, bool filter)
        {
            FilterSet.Filter(propertyName, filter);
        }

        public void Filter(string propertyName, Guid filter)
        {
            // Tech ids are filtered by their string form.
            FilterSet.Filter(propertyName, filter.ToString());
        }

        public void Filter<T>(string propertyName, params T[] enumValues) where T : Enum
        {
            FilterSet.Filter(propertyName, enumValues);
        }

        public void CopyFilters(ModelController controller)
        {
            FilterSet.CopyFilters(controller);
        }

        public void SetKeyFilter()
        {
            FilterSet.SetKeyFilter();
        }

        public void ClearFilter(string propertyName)
        {
            FilterSet.ClearFilter(propertyName);
        }

        #endregion Filter

        #region Aggregation

        public AggregationInstance CreateAggregation()
        {
            return new AggregationInstance
            {
                ModelId = ModelId
            };
        }

        public void Aggregate(params string[] propertyNames)
        {
            Server.Calculation.Aggregate(this, propertyNames);
        }

        public void Sum(string propertyName)
        {
            // Temporary controllers sum in their temporary store and never reach
            // Server.Calculation.
            if (IsTemporary())
            {
                temporaryModel.SumAction(propertyName);
                return;
            }

            Server.Calculation.Sum(this, GetProperty(propertyName));
        }

        #endregion Aggregation

        /// <summary>
        /// Return the filtered datarows from database.
        /// </summary>
        public DataSet GetFilteredDataRows()
        {
            Result<DataSet, string> result;
            if (IsTemporary())
            {
                return temporaryModel.ReadAllAction(Model, GetSortings(), GetFilterMap());
            }

            // Every database read sends along the row's items whose property class is Filter.
            // Temporary reads get the filter map and sortings only, without projection.
            result = Server.Database.ReadAll(Model,
                CurrentCompany,
                GetSortings(),
                GetFilterSqls(),
                projection,
                TemporaryId, Row.Items
                    .Where(x => Model.Properties.Any(y => (y.Id == x.Id && y.Class == PropertyClass.Filter))).ToList());

            if (!result.Success)
            {
                throw new ControllerException(result.CreateErrorMessage());
            }

            return result.Data;
        }
        
        #region DatabaseAccess

        /// <summary>
        /// Whether this controller works on temporary data.
        /// </summary>
        public bool IsTemporary()
        {
            // Only TemporaryId decides this. A model marked IsOnlyTemporary counts as temporary
            // here only once InitializeTemporaryModel has run.
            return TemporaryId != Guid.Empty;
        }

        /// <summary>
        /// Restricts the read properties to the given ones.
        /// No properties remove the restriction.
        /// </summary>
        /// <param name="propertyNames">The properties to read.</param>
        public void Project(params string[] propertyNames)
        {
            // With no names, the projection is removed, so reads return all properties again.
            if (propertyNames.Length == 0)
            {
                projection = null;
                return;
            }

            projection = propertyNames;
        }

        public DataSet? AccessDataSet()
        {
            return currentDataSet;
        }

        /// <summary>
        /// Removes the projection.
        /// </summary>
        public void Reject()
        {
            projection = null;
        }
        
        /// <summary>
        /// This method initializes a temporary model instance.
        /// </summary>
        public void InitializeTemporaryModel()
        {
            // Each call creates a new id and a new store, so rows in the previous store are no
            // longer reachable from this controller.
            TemporaryId = Guid.NewGuid();
            temporaryModel = new TemporaryModel(this);
        }
        
        /// <summary>
        /// This method activates the sequential updating of datarows
        /// </summary>
        public void AllowSequentialUpdates()
        {
            // Reads, inserts and deletes switch this off again. Modify leaves it as it is.
            this.IsSequentialUpdatingAllowed = true;
        }
        
        /// <summary>
        /// This method deactivates the sequential updating of datasets
        /// </summary>
        public void DisallowSequentialUpdates()
        {
            this.IsSequentialUpdatingAllowed = false;
        }

        /// <summary>
        /// Gets a range (from table position/start to through start+count)
        /// </summary>
        /// <param name="start">Where to start in the table</param>
        /// <param name="count">how many to fetch from the table</param>
        public DataSet GetRange(int start, int count)
        {
            DisallowSequentialUpdates();
            // A temporary controller reads its temporary store; the database gets no TemporaryId.
            if (IsTemporary())
            {
                var rows = temporaryModel.ReadAllAction(Model, GetSortings(), GetFilterMap()).Rows;
                return new DataSet { Rows = start < 0 ? new List<DataRow>() : rows.Skip(start).Take(count).ToList() };
            }

            return Server.Database.ReadRange(Model, CurrentCompany, GetSortings(), GetFilterSqls(), projection, start, count, Row.Items
                .Where(x => Model.Properties.Any(y => (y.Id == x.Id && y.Class == PropertyClass.Filter))).ToList());
        }
        
        /// <summary>
        /// Private method to reset the current set to null.
        /// </summary>
        private void ResetSet()
        {
            currentDataSet = null;
            currentSetIndex = 0;
        }
        
        /// <summary>
        /// Returns controller filters with given nick name.
        /// </summary>
        private List<string> GetFilterSqlsWithNickName(string nickName)
        {
            return FilterSet.GetFilterSqlsWithNickName(nickName);
        }
        
        #endregion

        #region Join

        /// <summary>
        /// Return the datarow of the joined dataset on the first match.
        /// </summary>
        private DataRow NextJoin()
        {
            // Matches are looked up by the current row's primary key values. Each call returns the
            // next match. When the matches are exhausted or none exist, the index goes back to 0
            // and null is returned, so the next call starts over.
            if (joinedData == null)
            {
                return null;
            }

            var joinedPrimaryKey =
                new JoinedPrimaryKey { Items = CreatePrimaryKeyOperation().Items };

            if (!joinedData.JoinedSet.ContainsKey(joinedPrimaryKey))
            {
                currentJoinedIndex = 0;
                return null;
            }
                
            var dataSet = joinedData.JoinedSet[joinedPrimaryKey];

            if (dataSet.Rows.Count == 0 || dataSet.Rows.Count <= currentJoinedIndex)
            {
                currentJoinedIndex = 0;
                return null;
            }

            return dataSet.Rows[currentJoinedIndex++];
        }

        #endregion
        
               
        #region Iterate

        /// <summary>
        /// Loads the next datarow.
        /// </summary>
        /// <returns>Whether a datarow has been found.</returns>
        public bool Next()
        {
            return Iterate(true);
        }

        /// <summary>
        /// Loads the previous datarow.
        /// </summary>
        /// <returns>Whether a datarow has been found.</returns>
        public bool Previous()
        {
            return Iterate(false);
        }

        /// <summary>
        /// Loads the next or previous datarow from the database
        /// or from a dataset.
        /// </summary>
        /// <param name="next">Whether to get the next datarow.</param>
        private bool Iterate(bool next = true)
        {
            DisallowSequentialUpdates();
            // With no loaded set, the neighbouring row is read relative to the current row's
            // primary key values under the current sorting and filters.
            if (currentDataSet == null)
            {
                var dataRow = CreatePrimaryKeyOperation();

                DataRow? read;
                var sortings = GetSortings();
                var filterMap = GetFilterMap();
                var filtersSqls = GetFilterSqls();
                if (next)
                {
                    read = IsTemporary() ? temporaryModel.ReadNextAction(dataRow, Model, sortings, filterMap) : Server.Database.ReadNext(dataRow,
                        Model,
                        CurrentCompany,
                        sortings,
                        filtersSqls,
                        projection,
                        TemporaryId, Row.Items
                            .Where(x => Model.Properties.Any(y => (y.Id == x.Id && y.Class == PropertyClass.Filter))).ToList());
                }
                else
                {
                    read = IsTemporary() ? temporaryModel.ReadPreviousAction(dataRow, Model, sortings, filterMap) : Server.Database.ReadPrevious(dataRow,
                        Model,
                        CurrentCompany,
                        sortings,
                        filtersSqls,
                        projection,
                        TemporaryId, Row.Items
                            .Where(x => Model.Properties.Any(y => (y.Id == x.Id && y.Class == PropertyClass.Filter))).ToList());
                }

                if (read?.Items == null || read.Items.Count == 0)
                {
                    return false;
                }

                // A fresh read replaces the row, and the reference snapshot follows it.
                Row = WithFilterItems(new ModelDataRow(read));
                Reference = Row.Clone();
                return true;
            }

            if (next)
            {
                // Index Count-1 is the last row. An empty set (Count 0) also takes this branch.
                if (currentSetIndex >= currentDataSet.Rows.Count - 1)
                {
                    //no stepsize: no paged set
                    if (!stepIndex.HasValue || !stepSize.HasValue)
                    {
                        // Dropping the finished set makes the next call read from the store again,
                        // relative to the last row.
                        currentDataSet = null;
                        return false;
                    }

                    // A paged set continues with the next page instead of ending.
                    if (!NextPage())
                    {
                        return false;
                    }
                }
                else
                {
                    currentSetIndex++;
                }
            }
            else
            {
                // The same end handling at the start of the set, using the previous page when
                // paging is active.
                if (currentSetIndex <= 0)
                {
                    //no stepsize: no paged set
                    if (!stepIndex.HasValue || !stepSize.HasValue)
                    {
                        currentDataSet = null;
                        return false;
                    }

                    if (!PreviousPage())
                    {
                        return false;
                    }
                }
                else
                {
                    currentSetIndex--;
                }
            }

            Row = WithFilterItems(new ModelDataRow(currentDataSet.Rows[currentSetIndex]));
            Reference = Row.Clone();
            // A new left row restarts AcceptJoin at its first match.
            currentJoinedIndex = 0;
            return true;
        }

        #endregion
        
        #region ReadIterate

        /// <summary>
        /// Finds the first rows and stores it in the current controller.
        /// </summary>
        public virtual void FindFirst()
        {
            DisallowSequentialUpdates();
            // Failure throws with the read's error. The paged or loaded set is dropped afterwards,
            // so Next continues from the store relative to the found row.
            Result<DataRow, string> read = IsTemporary() ? temporaryModel.ReadFirstAction(Model, GetSortings(), GetFilterMap()) :
                Server.Database.ReadFirst(Model, CurrentCompany, GetSortings(), GetFilterSqls(),
                    projection, TemporaryId, Row.Items.Where(x => Model.Properties.Any(y => (y.Id == x.Id && y.Class == PropertyClass.Filter))).ToList());
            
            if (!read.Success)
            {
                throw new ControllerException(ConstructModelErrorMessage("[FindFirst] " + read.Error));
            }
                
            Row = WithFilterItems(new ModelDataRow(read.Data, Assistant));
            Reference = Row.Clone();
            ResetSet();
        }
        
        /// <summary>
        /// Tries to find the first row and returns whether it succeeds
        /// </summary>
        /// <returns>Whether the row is found.</returns>
        public virtual bool TryFindFirst()
        {
            DisallowSequentialUpdates();
            Result<DataRow, string> read = IsTemporary() ? temporaryModel.ReadFirstAction(Model, GetSortings(), GetFilterMap()) :
                Server.Database.ReadFirst(Model, CurrentCompany, GetSortings(), GetFilterSqls(),
                    projection, TemporaryId, Row.Items.Where(x => Model.Properties.Any(y => (y.Id == x.Id && y.Class == PropertyClass.Filter))).ToList());
            
            if (!read.Success)
            {
                return false;
            }

            Row = WithFilterItems(new ModelDataRow(read.Data.Items, Assistant));
            Reference = Row.Clone();
            ResetSet();
            return true;
        }

        public virtual bool IsEmpty()
        {
            if (!IsTemporary())
            {
                return Server.Database.IsEmpty(
                    Model,
                    CurrentCompany,
                    GetFilterSqls(),
                    TemporaryId);
            }

            return temporaryModel.IsEmpty(Model, GetFilterMap(), GetSortings());
        }

        /// <summary>
        /// Finds the last rows and stores it in the current controller.
        /// </summary>
        /// <exception cref="ControllerException">No rows are found.</exception>
        public virtual void FindLast()
        {
            DisallowSequentialUpdates();
            Result<DataRow, string> read = IsTemporary() ? temporaryModel.ReadLastAction(Model, GetSortings(), GetFilterMap()) :
                Server.Database.ReadLast(Model, CurrentCompany, GetSortings(), GetFilterSqls(),
                    projection, TemporaryId, Row.Items.Where(x => Model.Properties.Any(y => (y.Id == x.Id && y.Class == PropertyClass.Filter))).ToList());
            
            if (!read.Success)
            {
                throw new ControllerException(ConstructModelErrorMessage("[FindLast] No rows found"));
            }
                
            Row = WithFilterItems(new ModelDataRow(read.Data, Assistant));
            Reference = Row.Clone();
            ResetSet();
        }
        
        /// <summary>
        /// Finds the last rows and stores it in the current controller.
        /// </summary>
        /// <returns>Whether the row has been found.</returns>
        public virtual bool TryFindLast()
        {
            DisallowSequentialUpdates();
            Result<DataRow, string> read = IsTemporary() ? temporaryModel.ReadLastAction(Model, GetSortings(), GetFilterMap()) :
                Server.Database.ReadLast(Model, CurrentCompany, GetSortings(), GetFilterSqls(),
                    projection, TemporaryId, Row.Items.Where(x => Model.Properties.Any(y => (y.Id == x.Id && y.Class == PropertyClass.Filter))).ToList());
            
            if (!read.Success)
            {
                return false;
            }

            Row = WithFilterItems(new ModelDataRow(read.Data.Items, Assistant));
            Reference = Row.Clone();
            ResetSet();
            return true;
        }
        
        /// <summary>
        /// Try to find a set of rows and sets the first entry as data.
        /// </summary>
        /// <returns>Whether the row is found.</returns>
        public bool TryFindSet()
        {
            // Temporary controllers get only the first row, and Next walks the temporary store row
            // by row.
            if (this.IsTemporary())
            {
                return TryFindFirst();
            }
            DisallowSequentialUpdates();
            List<Sorting> sortings = GetSortings();
            List<string> filterSqls = GetFilterSqls();
            // Loads every matching row into memory. Next then walks this set without further
            // reads.
            Result<DataSet, string> read = Server.Database.ReadAll(Model, CurrentCompany, sortings, filterSqls,
                projection, TemporaryId, Row.Items.Where(x => Model.Properties.Any(y => (y.Id == x.Id && y.Class == PropertyClass.Filter))).ToList());
            
            if (!read.Success || read.Data?.Rows == null || read.Data.Rows.Count == 0)
            {
                return false;
            }

            this.Row = WithFilterItems(new ModelDataRow(read.Data.Rows[0].Items, Assistant));
            this.currentSetIndex = 0;
            this.currentDataSet = read.Data;
            Reference = this.Row.Clone();
            return true;
        }
        

        public int Count()
        {
            if (!IsTemporary())
            {
                return Server.Database.Count(Model, CurrentCompany, GetSortings(), GetFilterSqls(), TemporaryId);
            }

            return temporaryModel.CountAction(Model, GetSortings(), GetFilterMap());
        }
        
        public void FilterGroup(FilterGroups group)
        {
            FilterSet.FilterGroup(group);
        }

        /// <summary>
        /// Fetch a set of rows and sets the first entry as data.
        /// </summary>
        /// <exception cref="ControllerException">When query fails.</exception>
        public void FindSet()
        {
            // Same as TryFindSet, except that an error and an empty result both throw.
            if (this.IsTemporary())
            {
                FindFirst();
                return;
            }

            DisallowSequentialUpdates();
            List<Sorting> sortings = GetSortings();
            List<string> filterSqls = GetFilterSqls();
            Result<DataSet, string> read = Server.Database.ReadAll(Model, CurrentCompany, sortings, filterSqls,
                projection, TemporaryId, Row.Items.Where(x => Model.Properties.Any(y => (y.Id == x.Id && y.Class == PropertyClass.Filter))).ToList());
            
            if (!read.Success)
            {
                throw new ControllerException(read.CreateErrorMessage());
            }

            if (read.Data?.Rows == null || read.Data.Rows.Count == 0)
            {
                throw new ControllerException(ConstructModelErrorMessage("[FindSet] No rows found"));
            }

            this.Row = WithFilterItems(new ModelDataRow(read.Data.Rows[0], Assistant));
            this.currentSetIndex = 0;
            this.currentDataSet = read.Data;
            Reference = this.Row.Clone();
        }

        /// <summary>
        /// Please use FindSet() instead.
        /// </summary>
        /// <param name="unusedBoolean">Unused</param>
        /// <param name="unusedBooleanTwo">Unused</param>
        [Obsolete("FindSet(bool,bool) is deprecated. Use FindSet() instead!")]
        public void FindSet(bool unusedBoolean, bool unusedBooleanTwo)
        {
            FindSet();
        }

        /// <summary>
        /// Please use TryFindSet() instead.
        /// </summary>
        /// <param name="unusedBoolean">Unused</param>
        /// <param name="unusedBooleanTwo">Unused</param>
        /// <returns>Whether the set can be found.</returns>
        [Obsolete("TryFindSet(bool,bool) is deprecated. Use TryFindSet() instead!")]
        public bool TryFindSet(bool unusedBoolean, bool unusedBooleanTwo)
        {
            return TryFindSet();
        }

        #endregion
        
        #region Join

        /// <summary>
        /// Joins the two tables together by the specified properties, which must have
        /// the same type and property class. In the end the join is an enumeration.
        /// Therefore use the While method for accessing all datarows.
        ///
        /// To iterate the joined set use AcceptJoin(this).
        ///
        /// Warning: This operation can be very slow depending of the model's properties.
        /// </summary>
        public void Join(ModelController other, string leftPropertyName, string rightPropertyName,
            JoinType type = JoinType.Left)
        {
            // Joins run only against the database, so both sides must be non-temporary.
            if (this.IsTemporary() || other.IsTemporary())
            {
                throw new ControllerException("Cannot perform a join on a temporary model");
            }
            DataRow leftRow = new DataRow(this.Row.Items);
            DataRow rightRow = new DataRow(other.Row.Items);
            Model leftModel = this.Model;
            Model rightModel = other.Model;
            Property leftProperty = GetProperty(leftPropertyName);
            Property rightProperty = other.GetProperty(rightPropertyName);
            
            if (leftProperty == null)
            {
                throw new ControllerException($"Property '{leftPropertyName}' could not be found");
            }

            if (rightProperty == null)
            {
                throw new ControllerException($"Property '{leftPropertyName}' could not be found");
            }

            var leftSortings = GetSortings();
            var rightSortings = other.GetSortings();
            // This side's filters use the alias "a" and the other side's "b", matching how the
            // database join names the two tables.
            var leftFilterSqls = this.GetFilterSqlsWithNickName("a");
            var rightFilterSqls = other.GetFilterSqlsWithNickName("b");

            var joinedDataSet = Server.Database.Join(leftRow, rightRow, leftModel, rightModel, CurrentCompany,
                leftProperty, rightProperty,
                leftSortings, rightSortings, leftFilterSqls, rightFilterSqls, type);

            // An empty join clears the set and the join data but leaves Row unchanged.
            if (joinedDataSet?.Rows == null || joinedDataSet.Rows.Count == 0)
            {
                this.currentDataSet = null;
                this.joinedData = null;
                this.currentJoinedIndex = 0;
                return;
            }

            // Next walks the joined rows through the loaded set, while joinedData serves the
            // matches for AcceptJoin.
            this.currentDataSet = new DataSet {Rows = joinedDataSet.Rows};
            this.currentSetIndex = 0;
            this.joinedData = joinedDataSet;
            this.currentJoinedIndex = 0;
            this.Row = new ModelDataRow(joinedDataSet.Rows[0], Assistant);
            Reference = this.Row.Clone();
        }
        
        /// <summary>
        /// Checks if the joined set has a right hand side.
        /// If there is a right hand siode it assigns it to the current row.
        /// </summary>
        /// <returns>Whether the set can be assigned.</returns>
        public bool AcceptJoin(ModelController controller)
        {
            // Call this on the other side with the left controller, e.g. right.AcceptJoin(left),
            // once for each match.
            if (controller == null)
            {
                return false;
            }

            DataRow accepted = controller.NextJoin();

            if (accepted == null)
            {
                return false;
            }

            // Reference is not updated here.
            Row = new ModelDataRow(accepted);
            return true;
        }
        
        #endregion

        #region PagedSet

        /// <summary>
        /// Find a paged set.
        /// </summary>
        /// <param name="size">The page size.</param>
        /// <param name="reverse">True if you want to read the sets from last to first. False for reading from first to last.</param>
        public void FindPagedSet(int size = 2000, bool reverse = false)
        {
            var result = TryFindPagedSet(size, reverse);
            if (result.Success)
            {
                return;
            }

            throw result.Error;
        }

        /// <summary>
        /// Find a paged set.
        /// </summary>
        /// <param name="size">The page size.</param>
        /// <param name="reverse">True if you want to read the sets from last to first. False for reading from first to last.</param>
        public Result<object, Exception> TryFindPagedSet(int size = 2000, bool reverse = false)
        {
            bool success = false;
            // In reverse mode, stepIndex starts at the page count, and PreviousPage moves it onto
            // the last page. With 4500 rows and size 2000 that is 2 full pages plus 1, so 3.
            // PreviousPage then reads page 2, rows 4000 to 4499, and stands on the last one. Size
            // 0 throws DivideByZeroException.
            if (reverse)
            {
                int count = Count();
                if (count <= 0)
                {
                    return Result<object, Exception>.Fail(new ControllerException("no rows returned"));
                }

                this.stepSize = size;
                this.stepIndex = (count - (count % stepSize)) / stepSize;
                if (count % stepSize != 0)
                {
                    this.stepIndex++;
                }

                success = PreviousPage();
            }
            else
            {
                // Forward mode reads page 0 and leaves stepIndex at 0, the page loaded.
                this.stepIndex = -1;
                this.stepSize = size;
                success = NextPage();
            }

            if (!success)
            {
                return Result<object, Exception>.Fail(new ControllerException("no rows returned"));
            }
            
            // currentSetIndex is 0 after NextPage and the last row after PreviousPage, so the row
            // matches the direction.
            this.Row = WithFilterItems(new ModelDataRow(this.currentDataSet.Rows[this.currentSetIndex].Items));
            Reference = this.Row.Clone();
            this.currentJoinedIndex = 0;
            return Result<object, Exception>.Okay();
        }

        /// <summary>
        /// Loads the next page.
        /// You must have call FindPagedSet first,
        /// in order to let the model know how many
        /// pages there are.
        /// </summary>
        /// <returns>Has a next page been found.</returns>
        public bool NextPage()
        {
            if (this.stepIndex == null || this.stepSize == null)
            {
                return false;
            }

            // stepIndex is the page loaded: after page 1 with size 2000 this reads rows 4000 to
            // 5999.
            var set = GetRange((this.stepIndex.Value + 1) * this.stepSize.Value, this.stepSize.Value);

            // An empty page leaves the loaded page as it is.
            if (set.Rows.Count <= 0)
            {
                Log("selection is empty");
                return false;
            }

            this.stepIndex = this.stepIndex + 1;
            this.currentDataSet = set;
            this.currentSetIndex = 0;
            return true;
        }

        /// <summary>
        /// Loads the previous page.
        /// You must have call FindPagedSet first,
        /// in order to let the model know how many
        /// pages there are.
        /// </summary>
        /// <returns>Has a previous page been found.</returns>
        public bool PreviousPage()
        {
            // On the first page there is no previous one.
            if (this.stepIndex == null || this.stepSize == null || this.stepIndex <= 0)
            {
                return false;
            }

            // The page read is the one below the loaded page.
            var set = GetRange((this.stepIndex.Value - 1) * this.stepSize.Value, this.stepSize.Value);

            if (set.Rows.Count <= 0)
            {
                return false;
            }

            this.stepIndex = this.stepIndex - 1;

            this.currentDataSet = set;
            // Going backwards starts at the page's last row.
            this.currentSetIndex = this.currentDataSet.Rows.Count - 1;
            Log($"{this.currentSetIndex}");
            return true;
        }

        #endregion
        
        #region ReadSingle

        /// <summary>
        /// Finds the first rows and stores it in the current controller.
        /// </summary>
        public virtual void Get(params object[] primaryValues)
        {
            DisallowSequentialUpdates();
            
            // A single DataRow argument is read by its primary key items. A DataRow passed among
            // several values is not unwrapped.
            if (primaryValues.Length == 1 && primaryValues[0] is DataRow pkValues)
            {
                GetByDataRowPrimaries(pkValues);
                return;
            } 

            List<int> primaryKeys = ModelUtil.GetPrimaryKeyIds(Model);

            DataRow primaryKeyDataRow = new DataRow();

            // Values match the primary keys in key order. Keys without a value keep the current
            // row's value: with keys (Company, No), Get("A") takes No from Row.
            for (int i = 0; i < primaryKeys.Count; i++)
            {
                var value = Row[primaryKeys[i]];
                if (primaryValues.Length > i)
                {
                    value = primaryValues[i];
                }
                primaryKeyDataRow.Add(primaryKeys[i], value);
            }

            DataRow? read = IsTemporary() ? temporaryModel.ReadSingleAction(primaryKeyDataRow, Model) :
                Server.Database.ReadSingle(primaryKeyDataRow, Model, CurrentCompany, projection, TemporaryId, 
                    Row.Items.Where(x => Model.Properties.Any(y => (y.Id == x.Id && y.Class == PropertyClass.Filter))).ToList());

            if (read?.Items == null || read.Items.Count == 0)
            {
                throw new ControllerException(ConstructModelErrorMessage("[Get] No rows found"));
            }
            
            //Save filters from current row
            List<DataItem> filters = new List<DataItem>();
            // Values of Filter-class properties are saved from the old row and written into the
            // new one, so they survive the read and end up in the reference.
            foreach (var dataItem in Row)
            {
                var prop = Row.Model.Properties.Find(x => x.Id == dataItem.Id);
                if (prop != null && prop.Class == PropertyClass.Filter)
                {
                    filters.Add(dataItem);
                }
            }

            //Create new row and add filters
            this.Row = new ModelDataRow(read);

            foreach (var filter in filters)
            {
                Row[filter.Id] = filter.Value;
            }
            Reference = Row.Clone();
        }
        
        
        /// <summary>
        /// Finds the first rows and stores it in the current controller.
        /// </summary>
        public void GetByTechId(Guid techId)
        {
            DisallowSequentialUpdates();
            DataRow? read;
            if (IsTemporary())
            {
                read = temporaryModel.ReadSingleByTechIdAction(techId, Model);
            }
            else
            {
                // The database lookup is by tech id only.
                DataRow primaryKeyDataRow = new DataRow
                {
                    {TechIdProperty.Id, techId}
                };

                read = Server.Database.GetDataRowByTechId(primaryKeyDataRow, Model, CurrentCompany, Row.Items
                    .Where(x => Model.Properties.Any(y => (y.Id == x.Id && y.Class == PropertyClass.Filter))).ToList(), projection, TemporaryId);
            }

            if (read?.Items == null || read.Items.Count == 0)
            {
                throw new ControllerException(ConstructModelErrorMessage("[GetByTechId] No rows found"));
            }

            //Save filters from current row
            List<DataItem> filters = new List<DataItem>();
            foreach (var dataItem in Row)
            {
                var prop = Row.Model.Properties.Find(x => x.Id == dataItem.Id);
                if (prop != null && prop.Class == PropertyClass.Filter)
                {
                    filters.Add(dataItem);
                }
            }

            //Create new row and add filters
            this.Row = new ModelDataRow(read, Assistant);

            foreach (var filter in filters)
            {
                Row[filter.Id] = filter.Value;
            }
            Reference = Row.Clone();
        }
        
        /// <summary>
        /// Tries to find the first rows and stores it in the current controller.
        /// Returns whether the rows can be found.
        /// </summary>
        /// <returns>Whether the first rows can be found.</returns>
        public virtual bool TryGet(params object[] primaryValues)
        {
            DisallowSequentialUpdates();
            
            if (primaryValues.Length == 1 && primaryValues[0] is DataRow pkValues)
            {
                return TryGetByDataRowPrimaries(pkValues);
            }
            List<int> primaryKeys = ModelUtil.GetPrimaryKeyIds(Model);

            DataRow primaryKeyDataRow = new DataRow
            {
                Items = new List<DataItem>()
            };

            for (int i = 0; i < primaryKeys.Count; i++)
            {
                object? value = Row[primaryKeys[i]];
                if (primaryValues.Length > i)
                {
                    value = primaryValues[i];
                }
                primaryKeyDataRow.Items.Add(new DataItem
                {
                    Id = primaryKeys[i],
                    Value = value
                });
            }

            DataRow? read = IsTemporary() ? temporaryModel.ReadSingleAction(primaryKeyDataRow, Model) :
                Server.Database.ReadSingle(primaryKeyDataRow, Model, CurrentCompany, projection, TemporaryId, 
                    Row.Items.Where(x => Model.Properties.Any(y => (y.Id == x.Id && y.Class == PropertyClass.Filter))).ToList());

            if (read?.Items == null || read.Items.Count == 0)
            {
                return false;
            }
            
            //Save filters from current row
            List<DataItem> filters = new List<DataItem>();
            foreach (var dataItem in Row.Items)
            {
                var prop = Row.Model.Properties.Find(x => x.Id == dataItem.Id);
                if (prop != null && prop.Class == PropertyClass.Filter)
                {
                    filters.Add(dataItem);
                }
            }

            //Create new row and add filters
            this.Row = new ModelDataRow(read.Items, Assistant);

            foreach (var filter in filters)
            {
                Row[filter.Id] = filter.Value;
            }
            Reference = this.Row.Clone();

            return true;
        }

        #endregion

        #region Insert/Modify/Delete

        /// <summary>
        /// Begin a bulk insert.
        /// All subsequent inserts are stored locally.
        /// </summary>
        public void BeginBulkInsert()
        {
            // Temporary controllers and temporary-only models never queue. Their inserts are
            // written straight away.
            if (this.IsTemporary() || this.Model.IsOnlyTemporary)
            {
                return;
            }
            this.isBulkInsert = true;
        }

        /// <summary>
        /// Stop a bulk insert. This process is relatively expensive.
        /// </summary>
        public void EndBulkInsert()
        {
            if (this.IsTemporary() || this.Model.IsOnlyTemporary)
            {
                return;
            }
            this.isBulkInsert = false;
            // All queued rows go out in one call. The queue is cleared only after BulkInsert
            // returns.
            Server.Database.BulkInsert(this.bulkStatements, Model, this.CurrentCompany);
            this.bulkStatements.Clear();
        }

        /// <summary>
        /// Insert the data row. If the current controller is a bulk insert
        /// it accumulates the insert statement.
        /// </summary>
        public virtual void Insert(bool runTrigger = false)
        {
            DisallowSequentialUpdates();
            // The order matters. The trigger runs before the global event, so the event sees
            // changes made by OnInsert. The event is raised even when the write below fails.
            if (runTrigger)
            {
                CallOnInsert();
            }
            var isTemporary = Model.IsOnlyTemporary || IsTemporary();
            Server.Event.OnGlobalInsert(Row.ToDataRow(), Model, CurrentCompany, false, isTemporary);
            // During a bulk insert the row is only queued, so no write or permission check happens
            // here.
            if (!isTemporary && this.isBulkInsert)
            {
                this.StoreBulkInsertStatement();
                return;
            }
            var result = SilentInsert();
            if (!result.Success)
            {
                throw new ControllerException(result.CreateErrorMessage());
            }
        }

        /// <summary>
        /// Performs an insert statement, or accumulates several
        /// insert statements into one bulk insert
        /// statement in its local memory.
        /// </summary>
        /// <returns>Whether the safe can be done or not,
        /// and why it might fail.</returns>
        public Result<object, string> SilentInsert()
        {
            // Runs no trigger and raises no event. The bulk queue is honoured here too, so
            // TryInsert also queues.
            if (!(Model.IsOnlyTemporary || IsTemporary()) && this.isBulkInsert)
            {
                this.StoreBulkInsertStatement();
                return Result<object, string>.Okay();
            }
            DataRow dataRow = new DataRow(Row.Items);
            Result<object, string> result;

            if (IsTemporary())
            {
                result = temporaryModel.InsertAction(dataRow, Model);
            }
            else
            {
                // The temporary store needs no permission. The database needs the create
                // permission unless the model is IsAlwaysWritable.
                if (!Model.IsAlwaysWritable && !HasPermission("Permission.Models.Create"))
                {
                    result = Result<object, string>.Fail($"Missing permission for inserting data in model {Model.Id} {Model.Name}");
                }
                else
                {
                    result = Server.Database.Insert(dataRow, Model, CurrentCompany, TemporaryId);
                }
            }
            if (!result.Success)
            {
                return result;
            }
            // Reference follows Row only after a successful write.
            Reference = Row.Clone();
            return result;
        }

        /// <summary>
        /// Try to insert the current data row, returns whether the operation
        /// is successfull.
        /// </summary>
        /// <returns>Whether the row can be inserted.</returns>
        public virtual bool TryInsert(bool runTrigger = false)
        {
            DisallowSequentialUpdates();
            if (runTrigger)
            {
                CallOnInsert();
            }
            var isTemporary = Model.IsOnlyTemporary || IsTemporary();
            Server.Event.OnGlobalInsert(Row.ToDataRow(), Model, CurrentCompany,false, isTemporary);
            return SilentInsert().Success;
        }

        /// <summary>
        /// Modify the data row on the database.
        /// </summary>
        public virtual void Modify(bool runTrigger = false)
        {
            // The trigger runs first, and the global event gets both the new row and the
            // reference. Unlike Insert, this leaves sequential updating switched on.
            if (runTrigger)
            {
                CallOnModify();
            }
            Server.Event.OnGlobalModify(Row.ToDataRow(), Model, Reference.ToDataRow(), CurrentPropertyNumber, CurrentCompany, projection:projection, false, IsTemporary());
            Result<object, string> result = SilentModify();
            if (!result.Success)
            {
                throw new ControllerException(result.Error);
            }
        }

        /// <summary>
        /// Modification but without triggering
        /// OnModify
        /// </summary>
        /// <returns>Whether the operation was successful</returns>
        public Result<object, string> SilentModify()
        {
            DataRow dataRow = new DataRow(this.Row.Items);
            // The reference is passed along with the new values, so the update works with the
            // values last read or saved.
            DataRow referenceDataRow = new DataRow(this.Reference.Items);
            Result<object, string> result;
            if (IsTemporary())
            {
                result = temporaryModel.UpdateAction(dataRow, referenceDataRow, Model);
            }
            else
            {
                if (!Model.IsAlwaysWritable && !HasPermission("Permission.Models.Update"))
                {
                    result = Result<object, string>.Fail($"Missing permission for modifying data in model {Model.Id} {Model.Name}");
                }
                else
                {
                    result = Server.Database.Update(dataRow, referenceDataRow, Model, CurrentCompany, projection, TemporaryId);
                }
            }
            if (!result.Success)
            {
                return Result<object, string>.Fail(ConstructModelErrorMessage("[Modify] " + result.Error));
            }
            // After success, the next Modify compares against what was just saved.
            Reference = Row.Clone();
            return Result<object, string>.Okay();
        }

        /// <summary>
        /// Try to modify the current data row in the table.
        /// </summary>
        /// <returns>Whether the operation is successful.</returns>
        public virtual bool TryModify(bool runTrigger = false)
        {
            if (runTrigger)
            {
                CallOnModify();
            }
            Server.Event.OnGlobalModify(Row.ToDataRow(), Model, Reference.ToDataRow(), CurrentPropertyNumber, CurrentCompany, projection: projection, false, IsTemporary());
            return SilentModify().Success;
        }

        public virtual void ModifyOrInsert()
        {
            Result<object, string> result = this.SilentModifyOrInsert();

            if (!result.Success)
            {
                throw new ControllerException(result.Error);
            }
        }

        /// <summary>
        /// Does a model or insert statement depending on the database engine.
        /// </summary>
        /// <returns>Whether the operation is successful.</returns>
        public Result<object, string> SilentModifyOrInsert()
        {
            // On MS SQL an insert is tried first, and a failed insert falls back to a modify.
            // TryInsert raises the global insert event even when the row ends up modified.
            if (Server.Database.IsMsSql())
            {
                if (!TryInsert())
                {
                    return SilentModify();
                }
                return Result<object, string>.Okay();
            }

            DataRow dataRow = new DataRow {Items = Row.Items};
            Result<object, string> result;
            // A temporary row is modified in, or inserted into, the temporary store, with the
            // stored row's timestamp. With both the create and the update permission the database
            // does either; with only one of them, only a modify or only an insert is done, and
            // with both missing this fails.
            if (IsTemporary())
            {
                var stored = temporaryModel.ReadSingleAction(dataRow, Model);
                if (stored == null)
                {
                    result = temporaryModel.InsertAction(dataRow, Model);
                }
                else
                {
                    dataRow[0] = stored[0];
                    result = temporaryModel.UpdateAction(dataRow, dataRow, Model);
                }
            }
            else if (!Model.IsAlwaysWritable && !HasPermission("Permission.Models.Create") && !HasPermission("Permission.Models.Update"))
            {
                result = Result<object, string>.Fail($"Missing permission for inserting and modifying data in model {Model.Id} {Model.Name}");
            }
            else if (!Model.IsAlwaysWritable && !HasPermission("Permission.Models.Create"))
            {
                return SilentModify();
            }
            else if (!Model.IsAlwaysWritable && !HasPermission("Permission.Models.Update"))
            {
                return SilentInsert();
            }
            else
            {
                result = Server.Database.ModifyOrInsert(dataRow, Model, this.CurrentCompany);

            }
            if (!result.Success)
            {
                return Result<object, string>.Fail(ConstructModelErrorMessage("[ModifyOrInsert] " + result.Error));
            }
            Reference = Row.Clone();
            return Result<object, string>.Okay();
        }
        
        /// <summary>
        /// Try to modify or insert the controller's current data row.
        /// </summary>
        /// <returns>Whether the operation is successfull.</returns>
        public virtual bool TryModifyOrInsert()
        {
            return SilentModifyOrInsert().Success;
        }

        /// <summary>
        /// Three writes in order: the file content, then its SystemStorage record keyed by the id
        /// the file store returned, then this controller's row. Each is modified if possible and
        /// inserted otherwise.
        /// </summary>
        public void Store(File file)
        {
            file.LastEditor = UserId;
            file.LastEdited = Now;

            var result = Server.File.Store(file);
            if (!result.Success)
            {
                throw new ControllerException(result.Error);
            }
            
            var storage = new SystemStorage();
            // Loads an existing storage record when there is one. Otherwise the fields below fill
            // a new record.
            storage.TryGet(result.Id);

            storage.Identifier = result.Id;
            storage.FileName = file.Name;
            storage.LastEdited = file.LastEdited;
            storage.LastEditor = file.LastEditor;
                
            if (!storage.TryModify())
            {
                if (!storage.TryInsert())
                {
                    Error("Could not save file");
                }
            }
                
            if (!TryModify())
            {
                if (!TryInsert())
                {
                    Error("Could not save file");
                }
            }
        }

        /// <summary>
        /// Fetches the file's data from the data source.
        /// </summary>
        /// <param name="file">The file to fetch.</param>
        /// <returns>True if the file can be fetched. False if otherwise.</returns>
        public bool Fetch(File file)
        {
            // A file that was never persisted has nothing to read and counts as fetched.
            if (!file.Persisted())
            {
                file.Fetched = true;
                return true;
            }
            
            var storage = new SystemStorage();
            // Without a storage record, false is returned and the data is not read.
            if (!storage.TryGet(file.Id))
            {
                return false;
            }

            file.Name = storage.FileName;
            file.LastEdited = storage.LastEdited;
            file.LastEditor = storage.LastEditor;
                
            var result = Server.File.Read(file);
            if (!result.Success)
            {
                throw new ControllerException(result.Error);
            }

            file.Data = result.Data;
            file.Fetched = true;

            return true;
        }
        
        /// <summary>
        /// Transfer all properties from another controller to the current controller.
        /// </summary>
        /// <param name="fromModel">The controller to copy from.</param>
        /// <param name="initPrimaryKeyProperties">Whether primary key values should be left untouched.</param>
        public void TransferProperties(ModelController fromModel, bool initPrimaryKeyProperties = true)
        {
            DisallowSequentialUpdates();
            foreach (var dataItem in Row.Items)
            {
                // Values are matched by property id, so ids in both models must stand for the same
                // data.
                if (dataItem.Id == 0 || dataItem.Id == Int32.MaxValue) //Skip timestamp and TechIdProperty
                {
                    continue;
                }
                var fromDataItem = fromModel.Row.Items.Find(x=> x.Id == dataItem.Id);
                if (fromDataItem == null)
                {
                    continue;
                }

                var toProperty = GetProperty(dataItem.Id);
                var fromProperty = fromModel.GetProperty(fromDataItem.Id);
                // Skipped are type mismatches, primary keys when initPrimaryKeyProperties is true,
                // targets shorter than the source, and any property whose class is not Data on
                // either side.
                if (toProperty.Type != fromProperty.Type ||
                    ModelUtil.IsPrimaryKey(Model, toProperty) && initPrimaryKeyProperties ||
                    toProperty.Length < fromProperty.Length ||
                    toProperty.Class != PropertyClass.Data ||
                    fromProperty.Class != PropertyClass.Data)
                {
                    continue;
                }
                
                // Blobs are deep-copied so the two controllers never share one array.
                if (toProperty.Type == DataType.Blob)
                {
                    dataItem.Value = DataUtil.DeepCopyByteArray((byte[]) fromDataItem.Value);
                    continue;
                }
                
                dataItem.Value = fromDataItem.Value;
            }
        }

        /// <summary>
        /// Deletes the current datarow.
        /// </summary>
        /// <param name="runTrigger">Runs the OnDelete event precheck.</param>
        /// <returns>Whether the operation succeeded.</returns>
        /// <exception cref="ControllerException">When query is faulty.</exception>
        public virtual bool Delete(bool runTrigger = false)
        {
            DisallowSequentialUpdates();
            if (runTrigger)
            {
                CallOnDelete();
            }

            // The event is raised before the delete, also when the delete then fails. Failure is
            // reported through the return value, not an exception.
            Server.Event.OnGlobalDelete(Row.ToDataRow(), Model, CurrentCompany, false, IsTemporary());
            return SilentDelete().Success;
        }

        /// <summary>
        /// Performs a silent deletion without event.
        /// </summary>
        public Result<object, string> SilentDelete()
        {
            // The key values together with the timestamp and tech id identify the row to delete.
            DataRow dataRow = CreatePrimaryKeyOperation();
            dataRow.Add(0, Row[0]);
            dataRow.Add(TechIdProperty.Id, Row[TechIdProperty.Id]);

            if (IsTemporary())
            {
                return temporaryModel.DeleteAction(dataRow, Model);
            }

            if (!Model.IsAlwaysWritable && !HasPermission("Permission.Models.Delete"))
            {
                return Result<object, string>.Fail($"Missing permission for deleting data in model {Model.Id} {Model.Name}");
            }

            return Server.Database.Delete(dataRow, Model, CurrentCompany, TemporaryId);
        }
        
        #endregion

        #region Methods

        /// <summary>
        /// Set/Replace sorting on database.
        /// Throws an exception if a key preoperty is not found in the model.
        /// </summary>
        /// <param name="keys">The properties to sort by.</param>
        [Obsolete("SetCurrentKey() is obsolete/deprecated. Please use Sort() instead.")]
        public void SetCurrentKey(params string[] keys)
        {
            FilterSet.Sort(keys);
        }

        /// <summary>
        /// Set/Replace sorting on database.
        /// Throws an exception if a key preoperty is not found in the model.
        /// </summary>
        /// <param name="propertyNames">The properties to sort by.</param>
        public void Sort(params string[] propertyNames)
        {
            FilterSet.Sort(propertyNames);
        }

        /// <summary>
        /// Sets the sorting on the the last controller sorting side to ascending.
        /// </summary>
        public void Ascending()
        {
            FilterSet.Ascending();
        }

        /// <summary>
        /// Sets the sorting on the the last controller sorting side to descending.
        /// </summary>
        public void Descending()
        {
            FilterSet.Descending();
        }
        
        /// <summary>
        /// Modify all on database if found a datarow.
        /// </summary>
        public virtual void ModifyAll(string propertyName, object value, bool runTrigger = false)
        {
            DisallowSequentialUpdates();
            // Unknown property names throw before anything is read.
            if (!Model.Properties.Exists(x => x.Name == propertyName))
            {
                throw new ControllerValidationException("ModifyAll: Cannot find property '" + propertyName + "' in model " +  this.Model.Name);
            }
            // TryFindFirst drops any loaded set, so Next reads each following row from the store
            // relative to the current one.
            if (!TryFindFirst())
            {
                return;
            }
            do
            {
                // The value is written raw, without the type conversion that SetValue does.
                Row[propertyName] = value;
                // The first failing Modify throws, and rows modified before it stay modified.
                Modify(runTrigger);
            } while (Next());
        }

        /// <summary>
        /// Tries modify all on database if found a datarow.
        /// </summary>
        public virtual bool TryModifyAll(string propertyName, object value, bool runTrigger = false)
        {
            DisallowSequentialUpdates();
            if (!Model.Properties.Exists(x => x.Name == propertyName))
            {
                return false;
            }
            if (!TryFindFirst())
            {
                return false;
            }
            do
            {
                Row[propertyName] = value;
                // The first failure returns false, and rows modified before it stay modified. No
                // matching row also returns false.
                if (!TryModify(runTrigger))
                {
                    return false;
                }
            } while (Next());
            return true;
        }

        public virtual void DeleteAll(bool runTrigger = false)
        {
            DisallowSequentialUpdates();
            if (runTrigger)
            {
                // Each pass reads the first match again; the loop ends when none is left or a
                // Delete fails.
                while (this.TryFindFirst() && this.Delete(true))
                {
                }
            }
            else
            {
                if (IsTemporary())
                {
                    temporaryModel.DeleteAllAction(Model, GetSortings(), GetFilterMap());
                    return;
                }
                // One set-based delete, with no trigger and no global event.
                Server.Database.DeleteAll(Model, CurrentCompany, GetSortings(), GetFilterSqls(), TemporaryId);
            }
        }

        #endregion
        
        /// <summary>
        /// Constructs a string for exceptions and errors with useful information
        /// </summary>
        /// <param name="messageStart"> general information, e.g "[Get] No rows found" </param>
        /// <returns> message including Model Id, Name, Primary Key values and Filter values </returns>
        private string ConstructModelErrorMessage(string messageStart)
        {
            // For example: "[Get] No rows found (Model Id:12 Name:Item). Primary key: (No: 4711)
            // Filters: (Color: red)".
            string errorMessage = messageStart;

            errorMessage += $" (Model Id:{Model.Id} Name:{Model.Name}). Primary key: ";
            
            List<string> primaryKeys = new List<string>();
            foreach (PrimaryKey primaryKey in Model.PrimaryKeys)
            {
                primaryKeys.Add($"({Model.Properties.Find(property => property.Id == primaryKey.Id).Name}: {Row[primaryKey.Id]})");
            }
            
            errorMessage += string.Join(", ", primaryKeys);
            
            if (!FilterSet.HasFilters())
            {
                return errorMessage;
            }
            
            errorMessage += " Filters: ";
             
            List<string> filters = new List<string>();
            foreach (var (filter, filterValue) in FilterSet.GetCurrentFilters())
            {
                filters.Add($"({filter}: {filterValue})");
            }
            
            errorMessage += string.Join(", ", filters);

            return errorMessage;
        }
        private void GetByDataRowPrimaries(DataRow dataRow)
        {
            // only get primary key values
            List<int> primaryKeys = ModelUtil.GetPrimaryKeyIds(Model);
            List<object> primaryKeyValues = new List<object>();
            foreach (var id in primaryKeys)
            {
                // Keys missing from dataRow are read with a null value.
                primaryKeyValues.Add(dataRow.Items.Find(x => x.Id == id)?.Value);
            }

            Get(primaryKeyValues.ToArray());
        }

        private bool TryGetByDataRowPrimaries(DataRow dataRow)
        {
            // only get primary key values
            List<int> primaryKeys = ModelUtil.GetPrimaryKeyIds(Model);
            List<object> primaryKeyValues = new List<object>();
            
            foreach (var id in primaryKeys)
            {
                primaryKeyValues.Add(dataRow.Items.Find(x => x.Id == id)?.Value);
            }
            return TryGet(primaryKeyValues.ToArray());
        }

        /// <summary>
        /// The read row with the current row's Filter-class items carried over, as Get does, so
        /// that the following reads send them again.
        /// </summary>
        private ModelDataRow WithFilterItems(ModelDataRow read)
        {
            foreach (var item in Row.Items.Where(x => Model.Properties.Any(y => y.Id == x.Id && y.Class == PropertyClass.Filter)))
            {
                read[item.Id] = item.Value;
            }

            return read;
        }

        private HashMap<string, string> GetCurrentFilters()
        {
            return this.FilterSet.GetCurrentFilters();
        }

        /// <summary>
        /// This method constructs a working primary key data row.
        /// </summary>
        /// <returns>The constucted primary key data row of the current model controller.</returns>
        private DataRow CreatePrimaryKeyOperation()
        {
            // Values are taken from the current Row in primary key order, and iteration and join
            // lookups depend on this.
            var dataRow = new DataRow();
            var primaryKeys = ModelUtil.GetPrimaryKeyIds(Model);
            foreach (var primaryKey in primaryKeys)
            {
                dataRow.Items.Add(new DataItem
                {
                    Id = primaryKey,
                    Value = Row[primaryKey]
                });
            }
            return dataRow;
        }
    }
}
