/*
 * A step with a name, title, text, content list and appendix references, read from XML where both
 * Line and Region elements fill Contents. GetButton searches that content in order for a button
 * with a given action id, and looks inside each Region's lines.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

public class Step : IIdentifiable
{
    [XmlAttribute] public int Id { get; set; }

    [XmlAttribute] public string Name { get; set; }

    [XmlAttribute] public string Title { get; set; }

    [XmlAttribute] public string Text { get; set; }

    /// <summary>
    /// The two XmlElement attributes let XmlSerializer put Line and Region elements into one list
    /// in document order, choosing the type by element name.
    /// </summary>
    [XmlElement(ElementName = "Line", Type = typeof(Line))]
    [XmlElement(ElementName = "Region", Type = typeof(Region))]
    public List<Content> Contents { get; set; }

    [XmlElement(ElementName = "Appendix")]
    public List<AppendixStepReference> Appendices { get; set; }

    /// <summary>
    /// Returns the first match in document order, or null when there is none. Contents and each
    /// Region's Lines must be non-null, because both loops read them without a check.
    /// </summary>
    public ViewButton GetButton(int actionId)
    {
        foreach (var content in Contents)
        {
            // Items that are neither a Line nor a Region match no case and are skipped.
            switch (content)
            {
                case Line l:
                    {
                        var button = l.GetButton(actionId);
                        if (button != null)
                        {
                            return button;
                        }

                        break;
                    }
                case Region r:
                    {
                        // Example: for a Region with lines A and B where only B has the button, A
                        // returns null and the loop goes on to return B's button.
                        foreach (var line in r.Lines)
                        {
                            var button = line.GetButton(actionId);
                            if (button != null)
                            {
                                return button;
                            }
                        }

                        break;
                    }
            }
        }

        return null;
    }
}
