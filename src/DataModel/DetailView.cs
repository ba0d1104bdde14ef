using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
/// <summary>
/// A view to show all details of one Model entry.
/// </summary>
[Serializable]
public class DetailView : View
{
    /// <summary>
    /// Represents the tab containers.
    /// </summary>
    [XmlElement(ElementName = "Category")]
    public List<Category> Categories { get; set; }

    /// <summary>
    /// Finds a button in this view.
    /// </summary>
    /// <param name="actionId">The id of the button.</param>
    /// <returns>The found button or null.</returns>
    public ViewButton GetButton(int actionId)
    {
        // Categories are searched in order and the first match is returned. Categories must not be
        // null.
        foreach (Category category in Categories)
        {
            ViewButton button = category.GetButton(actionId);

            if (button != null)
            {
                return button;
            }
        }

        return null;
    }
}
}
