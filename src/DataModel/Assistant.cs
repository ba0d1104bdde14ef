using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// Assistant to be shown when executing certain actions
    /// </summary>
    [System.Serializable]
    public class Assistant : IVersionable, ILocalizable, INamable, IIdentifiable
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        [XmlAttribute]
        public int Id { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [XmlAttribute]
        public string Name { get; set; }
        /// <summary>
        /// Whether the Assistant has clickable appendices at the bottom
        /// </summary>
        /// <value>The appendices.</value>
        [XmlElement(ElementName = "Appendix")]
        public List<Property> Appendices { get; set; }
        /// <summary>
        /// If the Assistant has steps to guide a user
        /// </summary>
        /// <value>The steps.</value>
        [XmlElement(ElementName = "Step")]
        public List<Step> Steps { get; set; }
        /// <summary>
        /// Gets the localization.
        /// </summary>
        /// <value>The localization.</value>
        [XmlAttribute]
        public string Localization { get; set; }
        /// <summary>
        /// The list of the object's version
        /// </summary>
        /// <value>The version.</value>
        [XmlAttribute]
        [DefaultValue("1.0.0")]
        public string Version { get; set; } = "1.0.0";
        /// <summary>
        /// Whether the assistant is to be shown upon opening a form
        /// </summary>
        /// <value>The model identifier.</value>
        [XmlAttribute]
        [DefaultValue(0)]
        public int ModelId { get; set; }
        /// <summary>
        /// The Date of the last edit
        /// </summary>
        /// <value>The last edited.</value>
        [XmlAttribute]
        [DefaultValue("Never")]
        public string LastEdited { get; set; } = "Never";
        
        /// <summary>
        /// Gets the button.
        /// </summary>
        /// <param name="actionId">The action identifier.</param>
        public ViewButton GetButton(int actionId)
        {
            // Steps has no initializer; with none, no button is found. Steps are searched in
            // list order and the first step returning a button wins, so an action id repeated in a
            // later step is shadowed.
            foreach (var step in this.Steps ?? [])
            {
                var result = step.GetButton(actionId);
                if (result != null)
                {
                    return result;
                }
            }

            // Null means no step holds a button for actionId. Callers must check for it.
            return null;
        }
    }
}
