    namespace Cysaria.Tasman.Api.DataModel {
    /// <summary>
    /// An automatically generated list of views in this application.
    /// </summary>
    public class ViewId
    {
        /// <summary>
        /// The ID of the view to be shown.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// The name of the view to be shown.<br/>
        /// This is an unique string value that must not change.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents the current object.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString() {
            // Name is what a view list shows for this entry, so it must stay unique and unchanged;
            // an unset Name makes ToString return null.
            return Name;
        }
    }
}
