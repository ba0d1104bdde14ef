/*
 * Holds one model at a time, chosen by id or by its position in Models. Selecting a model looks it
 * up through Server.LookUp, builds a fresh row stamped with the current transaction timestamp, and
 * records the model's position for NextModel. GetTable pulls model, company, temporary state and
 * row from another controller, and SetTable pushes this reference's company and state back into
 * one. Properties of the current model are reached through PropertyReference objects bound to this
 * reference.
 */
using System;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Exceptions;
using Cysaria.Tasman.Api.ServerInterfaces;

namespace Cysaria.Tasman.Api.Controllers
{
    public class ModelReference : ModelController
    {
        /// <summary>
        /// Position of the current model in Models, set on each model change; FindIndex gives -1
        /// when the id is not listed, so NextModel then moves to position 0.
        /// </summary>
        private int index;

        public int Id
        {
            get => ModelId;
            // Setting Id reloads the model and replaces Row with a new row, so values held in the
            // old row are no longer reached through this reference.
            set => ChangeModel(value);
        }

        public int PropertyCount => Model.Properties.Count;

        public void Open(int modelId, bool temporary = false, string? company = null)
        {
            ChangeModel(modelId);
            if (company != null)
                ChangeCompany(company);

            // Cleared before any temporary setup, so a temporary id from an earlier model does not
            // carry over to this one.
            TemporaryId = Guid.Empty;

            if (temporary)
                InitializeTemporaryModel();
        }

        public void OpenFirstOrDefault(int modelId, bool temporary = false, string? company = null)
        {
            Open(modelId, temporary, company);
            TryFindFirst();
        }

        public void GetTable(ModelController controller)
        {
            // Reset runs first so no state from this reference survives; the controller's row then
            // replaces the fresh row Open built. A temporary controller's store is shared, so the
            // reference works on its rows.
            Reset();
            ModelId = controller.ModelId;
            Open(ModelId, false, controller.CurrentCompany.Name);
            TemporaryId = controller.TemporaryId;
            // The temporary model is taken from the controller because Open was called with
            // temporary false and built none.
            temporaryModel = controller.temporaryModel;
            if (controller.Row != null) 
                Row = controller.Row;
            Copy(controller);
        }

        public void SetTable(ModelController controller)
        {
            // The company is switched on the target first, then Copy runs.
            controller.ChangeCompany(CurrentCompany.Name);
            controller.Copy(this);
        }

        public PropertyReference GetPropertyByIndex(int propertyIndex)
        {
            // The two PropertyReference constructors differ only by argument order: (row, index)
            // selects by position, (id, row) by property id.
            return new PropertyReference(this, Row, propertyIndex);
        }

        public PropertyReference GetProperty(int propertyId)
        {
            return new PropertyReference(this, propertyId, Row);
        }

        public bool PropertyExists(int propertyId)
        {
            return Model.Properties.Exists(x => x.Id == propertyId);
        }

        private void ChangeModel(int modelId)
        {
            ModelId = modelId;
            Model = Server.LookUp.Model(ModelId);
            // An unknown id throws here, before Row and index are replaced.
            if (Model == null)
                throw new ControllerException($"Cannot find Model {modelId}");
            Row = new ModelDataRow(Model, Server.Transaction.GetTimestamp());
            index = Models.FindIndex(x => x.Id == modelId);
        }

        private void ChangeModelByIndex(int newIndex)
        {
            if (newIndex >= Models.Count || newIndex < 0)
                throw new ControllerException($"No Model has index {newIndex}");

            ChangeModel(Models[newIndex].Id);
        }

        public bool NextModel()
        {
            // Returns false and leaves the model unchanged at the end of the list, e.g. with 3
            // models and index 2, 2 + 1 = 3 is not below 3.
            if (index + 1 >= Models.Count || index + 1 < 0)
                return false;

            ChangeModelByIndex(index + 1);
            return true;
        }
    }
}
