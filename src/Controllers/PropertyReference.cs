/*
 * Resolves one Property of the reference's model, either by position or by id, and exposes its
 * metadata. Value indexes the reference's Row by property id at the moment of access, so after the
 * reference moves to another model or row, reads and writes go to the new row. Next steps forward
 * by position through the model's property list.
 */
using System;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.ServerInterfaces;

namespace Cysaria.Tasman.Api.Controllers
{
    /// <summary>
    /// Cursor over one model's properties; values are read from and written to the reference's
    /// current row, keyed by property id.
    /// </summary>
    public class PropertyReference
    {
        private Property currentProperty = null!;
        /// <summary>
        /// Only an index-built reference sets this; an id-built one leaves it at 0, so its first
        /// Next moves to position 1 wherever the id's property sits.
        /// </summary>
        private int index;

        public int Id => currentProperty.Id;

        public string Name => currentProperty.Name;

        public ModelReference Model { get; }

        public object Value
        {
            get => Model.Row[Id];
            set => Model.Row[Id] = value;
        }

        public int Length => currentProperty.Length;

        public string Localization => currentProperty.Localization;

        public string Options => currentProperty.Options;

        public string OptionLocalization => currentProperty.OptionLocalization;

        public PropertyReference(ModelReference modelReference, ModelDataRow row, int index)
        {
            Model = modelReference;
            this.index = index;
            GetPropertyByIndex();
        }

        public PropertyReference(ModelReference modelReference, int id, ModelDataRow row)
        {
            Model = modelReference;
            GetPropertyById(id);
        }

        public bool Next()
        {
            // Returns false and stays put at the last property, e.g. with 4 properties and index
            // 3, 3 + 1 = 4 is not below 4.
            if (index + 1 >= Model.PropertyCount || index + 1 < 0)
                return false;

            index++;
            GetPropertyByIndex();
            return true;
        }

        public void Validate()
        {
            // The method name is built from the property name, e.g. a property named Price calls
            // OnValidatePrice for this model id.
            Server.Base.CallMethodInModelController($"OnValidate{Name}", Model.Id);
        }

        public string? GetFilter()
        {
            return Model.GetFilter(Name);
        }

        private void GetPropertyById(int id)
        {
            // The ! only suppresses the nullable warning; Find yields null for an unknown id, and
            // the check below throws in that case.
            currentProperty = Model.Model.Properties.Find(x => x.Id == id)!;

            if (currentProperty == null)
                throw new Exception($"The model {Model.Id} does not have a property of index {id}");
        }

        private void GetPropertyByIndex()
        {
            // Rejects positions outside the property list before indexing it.
            if (index >= Model.PropertyCount || index < 0)
                throw new Exception($"The model {Model.Id} does not have a property of index {index}");

            currentProperty = Model.Model.Properties[index];
        }
    }
}
