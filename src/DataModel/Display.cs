using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// Defines a view part
    /// </summary>
    [Serializable]
    public class ViewPart
    {
        /// <summary>
        /// Defines the different parts of the view.
        /// </summary>
        [XmlElement(ElementName = "Group")]
        public List<ViewGroup> Groups { get; set; }

        /// <summary>
        /// If or of the view part
        /// </summary>
        [XmlAttribute]
        public int Id { get; set; }

        /// <summary>
        /// Name of the view part.
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }
    }

    /// <summary>
    /// Defines a view group.
    /// </summary>
    [Serializable]
    public class ViewGroup
    {
        /// <summary>
        /// The id of the view group.
        /// </summary>
        [XmlAttribute]
        public int Id { get; set; }

        /// <summary>
        /// The name of the group.
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// The group localization identifier.
        /// </summary>
        [XmlAttribute]
        public string Localization { get; set; }

        /// <summary>
        /// Set to True to display the view group.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(true)]
        public bool IsVisible { get; set; } = true;

        /// <summary>
        /// Displays of the groups
        /// </summary>
        [XmlElement(ElementName = "Display")]
        public List<Display> Displays { get; set; }
    }

    /// <summary>
    /// Sub division of the view.
    /// </summary>
    public class SubDivision
    {
        /// <summary>
        /// The name of the sub division
        /// </summary>
        [XmlAttribute ]
        public string Name { get; set; }

        /// <summary>
        /// The localization of the sub division
        /// </summary>
        [XmlAttribute]
        public string Localization { get; set; }

        /// <summary>
        /// Buttons associated within this part of the view.
        /// </summary>
        [XmlElement(ElementName = "Button")]
        public List<Button> Buttons { get; set; }

        /// <summary>
        /// Set to True to display the sub division.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(true)]
        public bool IsVisible { get; set; } = true;
    }

    /// <summary>
    /// The Display defines Controllers to be used within a View
    /// </summary>
    [Serializable]
    public class Display
    {
        #region Attributes
        //------------------------------
        //  Attributes
        //------------------------------

        /// <summary>
        /// The Display Id
        /// </summary>
        [XmlAttribute]
        public int Id { get; set; }

        /// <summary>
        /// The Property Id
        /// </summary>
        [XmlAttribute]
        public int PropertyId { get; set; }

        /// <summary>
        /// The Group Name
        /// </summary>
        [XmlAttribute]
        public string GroupName { get; set; }

        /// <summary>
        /// The Group Localization
        /// </summary>
        [XmlAttribute]
        public string GroupLocalization { get; set; }

        /// <summary>
        /// Display the property OnEditEnabled
        /// </summary>
        [XmlAttribute]
        [DefaultValue(true)]
        public bool IsEditable { get; set; } = true;

        /// <summary>
        /// Display the property OnVisible
        /// </summary>
        [XmlAttribute]
        [DefaultValue(true)]
        public bool IsVisible { get; set; } = true;
        #endregion
    }
}
