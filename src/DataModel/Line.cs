/*
 * A content line holding text, input and button controls, with a lookup of a button by its action
 * id.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    [Serializable]
    public class Line : Content
    {
        /// <summary>
        /// The XML element name decides which Control subtype each child is read as.
        /// </summary>
        [XmlElement(ElementName = "Text", Type = typeof(Text))]
        [XmlElement(ElementName = "Input", Type = typeof(Input))]
        [XmlElement(ElementName = "Button", Type = typeof(ViewButton))]
        public List<Control> Controls { get; set; }

        public ViewButton GetButton(int actionId)
        {
            // Returns the first matching ViewButton in list order, or null when no button has that
            // Id.
            foreach (var control in Controls)
            {
                if (control is ViewButton button && button.Id == actionId)
                {
                    return button;
                }
            }

            return null;
        }
    }
}
