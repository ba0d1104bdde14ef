using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// Contents holds Line, Region and Separator items, and XmlSerializer picks the type from the
    /// element name. A new Content subclass needs its own XmlElement entry on Contents.
    /// </summary>
    [System.Serializable]
    public class Category
    {
        /// <summary>
        /// Gets or sets the contents.
        /// </summary>
        /// <value>The contents.</value>
        [XmlElement(ElementName = "Line", Type = typeof(Line))]
        [XmlElement(ElementName = "Region", Type = typeof(Region))]
        [XmlElement(ElementName = "Separator", Type = typeof(Separator))]
        public List<Content> Contents { get; set; }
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
        /// Gets or sets a value indicating whether this <see cref="Category"/> is visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        [XmlAttribute]
        [DefaultValue(true)]
        public bool IsVisible { get; set; } = true;
        /// <summary>
        /// Gets or sets the localization.
        /// </summary>
        /// <value>The localization.</value>
        [XmlAttribute]
        public string Localization { get; set; }
        /// <summary>
        /// Gets or sets the summary template.
        /// </summary>
        /// <value>The summary template.</value>
        [XmlAttribute]
        public string SummaryTemplate { get; set; }

        /// <summary>
        /// Gets the button.
        /// </summary>
        /// <param name="actionId">The action identifier.</param>
        public ViewButton GetButton(int actionId)
        {
            // Contents must be non-null. Items are searched in document order and the first match
            // is returned.
            foreach (Content content in this.Contents)
            {
                // Separators and any other Content types hold no buttons and are skipped.
                switch (content)
                {
                    case Line l:
                        var button = l.GetButton(actionId);
                        if (button != null) return button;
                        break;
                    case Region r:
                        // Only the Lines directly inside a Region are searched; anything nested
                        // further is not.
                        foreach (Line line in r.Lines)
                        {
                            var result = line.GetButton(actionId);
                            if (result != null)
                            {
                                return result;
                            }
                        }
                        break;
                }
            }
            return null;
        }
    }
}
