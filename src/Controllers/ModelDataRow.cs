/*
 * Holds one row of a model as a list of DataItem values keyed by property id, and gives access to
 * those values by property name or by id. Rows built from a model start with a timestamp item at
 * id 0, a new Guid at id int.MaxValue, and a default-valued item for each model property. Names
 * are resolved to properties through the tile, the assistant's appendices or the model, and values
 * are converted on every read. Equality and hashing use only the key ids, while ordering uses the
 * parent temporary model's orderings when one is set.
 */
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Exceptions;
using Cysaria.Tasman.Api.ServerInterfaces;
using Cysaria.Tasman.Api.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.Json;

namespace Cysaria.Tasman.Api.Controllers
{
	public class ModelDataRow : IComparable<ModelDataRow>, IEnumerable<DataItem>, IEquatable<ModelDataRow>
	{
		/// <summary>
		/// Set only by the internal constructor; when present, its Orderings replace the key ids in
		/// CompareTo.
		/// </summary>
		private readonly TemporaryModel parentTemporaryModel;
		/// <summary>
		/// Backing field for Assistant; AddAppendices reads it through the property, so it must be
		/// assigned before that call.
		/// </summary>
		private Assistant assistant;
		public object this[string propertyName]
		{
			get { return GetValue(propertyName); }
			set { SetValue(propertyName, value); }
		}

		/// <summary>
		/// Looks up the item by property id directly, with no name resolution and no type
		/// conversion, unlike the name indexer.
		/// </summary>
		public object this[int propertyId]
		{
			get { return Items.Find(x => x.Id == propertyId).Value; }
			set { Items.Find(x => x.Id == propertyId).Value = value; }
		}

		public List<DataItem> Items { get; }
		internal Model Model { get; set; }

		internal Assistant Assistant
		{
			get { return assistant; }
			set
			{
				assistant = value;
				AddAppendices(value);
			}
		}

		internal Tile Tile { get; set; }

		/// <summary>
		/// The model's primary key ids, or for a row without a model the ids of all its items.
		/// </summary>
		private IEnumerable<int> KeyIds => Model?.PrimaryKeys.Select(key => key.Id) ?? Items.Select(item => item.Id);

		/// <summary>
		/// For internal use by ModelController only!
		/// </summary>
		internal ModelDataRow(Model model, long timestamp, TemporaryModel parentModel)
		{
			Model = model;
			// Each row starts with item 0 holding the timestamp and item int.MaxValue holding a
			// fresh Guid, followed by one default-valued item per model property.
			Items = new List<DataItem>()
			{
				new DataItem(0, timestamp),
				new DataItem(int.MaxValue, Guid.NewGuid())
			};
			foreach (Property property in model.Properties)
			{
				Items.Add(new DataItem(property.Id, DataUtil.DefaultValue(property)));
			}
			parentTemporaryModel = parentModel;
		}
		public ModelDataRow(List<DataItem> items, Assistant assistant = null)
		{
			Items = items;
			Assistant = assistant;
		}

		public ModelDataRow(DataRow row, Assistant assistant = null)
		{
			// The row keeps the same list object as row.Items rather than a copy, so changes made
			// through either are seen by both.
			Items = row.Items;
			Assistant = assistant;
		}

		public ModelDataRow(DataRow row, Tile tile)
		{
			Items = row.Items;
			Tile = tile;
		}

		public ModelDataRow(Model model, long timestamp, Assistant assistant = null)
		{
			Items = new List<DataItem>()
			{
				new DataItem(0, timestamp),
				new DataItem(int.MaxValue, Guid.NewGuid())
			};
			foreach (Property property in model.Properties)
			{
				Items.Add(new DataItem(property.Id, DataUtil.DefaultValue(property)));
			}
			Model = model;
			// Assistant is still null here, so AddAppendices assigns it, and the setter's own call
			// adds the appendix items; the outer loop then finds each id already present and adds
			// nothing.
			AddAppendices(assistant);
		}

		public ModelDataRow Clone()
		{
			List<DataItem> newItems = new List<DataItem>();
			foreach (DataItem item in Items)
			{
				// Only byte arrays are deep-copied; other values are copied as references. Tile
				// and the parent temporary model are not carried over, so the clone orders by key
				// ids.
				if (item.Value is byte[] byteValue)
				{
					newItems.Add(new DataItem(item.Id, DataUtil.DeepCopyByteArray(byteValue)));
				}
				else
				{
					newItems.Add(new DataItem(item.Id, item.Value));
				}
			}
			ModelDataRow returnRow = new ModelDataRow(newItems, Assistant);
			returnRow.Model = Model;
			return returnRow;
		}
		public DataRow ToDataRow()
		{
			return new DataRow(Items);
		}

		public int CompareTo(ModelDataRow other)
		{
			if (other == null)
			{
				return 1;
			}

			// The configured ordering ids are compared in turn, and the first non-zero result
			// decides. A row outside a temporary model is ordered by its key ids.
			foreach (int propertyId in parentTemporaryModel?.Orderings ?? KeyIds)
			{
				int propertyComparison = CompareProperty(other, propertyId);
				if (propertyComparison != 0)
				{
					return propertyComparison;
				}
			}

			return 0;
		}

		public IEnumerator<DataItem> GetEnumerator()
		{
			return Items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public bool Equals([AllowNull] ModelDataRow other)
		{
			// Rows of different models are never equal. Only the values of the key ids are compared.
			if(other == null || Model?.Id != other.Model?.Id)
			{
				return false;
			}
			foreach(int propertyId in KeyIds)
			{
				// Values are compared with object.Equals, so a boxed int 5 and a boxed long 5 are
				// not equal.
				if (!this[propertyId].Equals(other[propertyId]))
				{
					return false;
				}
			}
			return true;
		}

		public override int GetHashCode()
		{
			// Built from the same key ids as Equals, so equal rows give equal hashes; the model id
			// is left out of the hash.
			var hash = new HashCode();
			foreach (int propertyId in KeyIds)
			{
				hash.Add(this[propertyId]);
			}
			return hash.ToHashCode();
		}

		public static DataSet ToDataSet(List<ModelDataRow> rows)
		{
			DataSet returnSet = new DataSet();
			returnSet.Rows = new List<DataRow>();
			foreach (ModelDataRow row in rows)
			{
				returnSet.Rows.Add(row.ToDataRow());
			}
			return returnSet;
		}
		private void AddAppendices(Assistant assistant)
		{
			if (assistant == null)
			{
				return;
			}
			if (Assistant == null)
			{
				Assistant = assistant;
			}
			// An appendix item is added only when no item already has its id, so repeated calls
			// add nothing twice.
			foreach (Property appendix in Assistant.Appendices)
			{
				if (!Items.Exists(x => x.Id == appendix.Id))
				{
					Items.Add(new DataItem(appendix.Id, DataUtil.DefaultValue(appendix)));
				}
			}
		}

		private void SetValue(string propertyName, object value)
		{
			GetItem(propertyName).Value = value;
		}
		private object GetValue(string propertyName)
		{
			return GetItem(propertyName).Value;
		}

		private DataItem GetItem(string propertyName)
		{
			Property property;
			// The name "techid" matches in any case, e.g. "TechId", and resolves to
			// ModelController.TechIdProperty before any tile, appendix or model lookup.
			if (propertyName.ToLower() == "techid")
			{
				property = ModelController.TechIdProperty;
			}
			else
			{
				property = GetProperty(propertyName);
			}
			DataItem item = Items.Find(x => x.Id == property.Id);
			if (item == null)
			{
				// A missing item gets the property's default value but is not added to Items.
				item = new DataItem(property.Id, DataUtil.DefaultValue(property));
			}
			if (item.Value is JsonElement)
			{
				DataUtil.ConvertStringValue(property, item, false);
			}
			// The converted value is written back into the stored item, so a read also replaces
			// the stored value with its converted form.
			item.Value = DataTypes.Processor[property.Type].ConvertGetValue(item.Value);
			return item;
		}

		private Property GetProperty(string propertyName)
		{
			// When a tile is set, names resolve from the tile alone; otherwise appendices take
			// precedence over model properties of the same name.
			if (Tile != null)
			{
				return Tile.Properties.Find(x => x.Name == propertyName);
			}
			if (Assistant != null && Assistant.Appendices.Exists(x => x.Name == propertyName))
			{
				Property property = Assistant.Appendices.Find(x => x.Name == propertyName);
				if (property != null)
				{										
					return property;
				}
			}
			Property modelProp = Model.Properties.Find(x => x.Name == propertyName);
			if (modelProp == null)
			{
				throw new ControllerException($"Cannot access the property {propertyName} in {Model.Name}, since it is not a property of that model. ModelController {Model.Id}");
			}
			return modelProp;
		}


		private int CompareProperty(ModelDataRow other, int propertyId)
		{
			// A null value on the other row sorts this row after it, and a null value on this row
			// before it.
			if (other?[propertyId] == null)
			{
				// When both values are null, this check runs first and returns 1.
				return 1;
			}
			
			// Each case calls CompareTo(object) on the boxed value, which throws ArgumentException
			// when the other value has a different type, e.g. an int against a long.
			switch(this[propertyId])
			{
				case int i: return i.CompareTo(other[propertyId]);
				case decimal d: return d.CompareTo(other[propertyId]);
				case string s: return s.CompareTo(other[propertyId]);
				case long l: return l.CompareTo(other[propertyId]);
				case DateTime dt: return dt.CompareTo(other[propertyId]);
				case Guid g: return g.CompareTo(other[propertyId]);
				case bool b: return b.CompareTo(other[propertyId]);
				case null: return -1;
				default: 
					throw new NotImplementedException("The type " + this[propertyId].GetType().Name + " is not supported for sorting");
			}
		}
	}
}
