using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// <see cref="Package">Packages</see> translation to memory
    /// </summary>
    [System.Serializable]
    public class App
    {
        /// <summary>
        /// App's unique identifier
        /// </summary>
        /// <value>The identifier.</value>
        [XmlAttribute]
        public Guid Id { get; set; }
        /// <summary>
        /// Name or title to be show in logon and about dialogs
        /// </summary>
        /// <value>The display name.</value>
        [XmlAttribute]
        public string DisplayName { get; set; }
        /// <summary>
        /// Contained Assembly by symbolic file name
        /// </summary>
        /// <value>The assembly.</value>
        [XmlAttribute]
        public string Assembly { get; set; }
        /// <summary>
        /// Whether the user can select a default company on client logon
        /// </summary>
        /// <value><c>true</c> if this instance can user select company on login; otherwise, <c>false</c>.</value>
        [XmlAttribute]
        public bool CanUserSelectCompanyOnLogin { get; set; }
        /// <summary>
        /// A value indicating whether this application makes use of user specific <see cref="Guid">session identifiers</see> to manage multiple simultanious connections per license.
        /// </summary>
        /// <value><c>true</c> if [consider license session limit]; otherwise, <c>false</c>.</value>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool ConsiderLicenseSessionLimit { get; set; }
        /// <summary>
        /// A value indicating whether the license session limit refers to concurrent sessions.
        /// </summary>
        /// <value><c>true</c> if [license session limit refers to concurrent sessions]; otherwise, <c>false</c>.</value>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool LicenseSessionLimitRefersToConcurrentSessions { get; set; }
        /// <summary>
        /// Use BuiltIn chatBot
        /// </summary>
        /// <value><c>true</c> if [use chat bot]; otherwise, <c>false</c>.</value>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool UseChatBot { get; set; }

        /// <summary>
        /// Visual Style Descriptor
        /// </summary>
        /// <value>The style.</value>
        public VisualStyle Style { get; set; } = new VisualStyle();

        /// <summary>
        /// The apps's version which is in use. Latest published version.
        /// </summary>
        /// <value>The version.</value>
        public AppVersion Version { get; set; }

        /// <summary>
        /// Gets or sets the API version.
        /// </summary>
        /// <value>The API version.</value>
        [XmlAttribute]
        [DefaultValue("v1")]
        public string ApiVersion { get; set; } = "v1";

        /// <summary>
        /// Should all inputs be trimmed at end of data storage time
        /// </summary>
        /// <value><c>true</c> if [automatic trim inputs]; otherwise, <c>false</c>.</value>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool AutoTrimInputs { get; set; }

        /// <summary>
        /// List of additional <see cref="AdditionalMenu">Entries</see> to be added to the main menu
        /// </summary>
        /// <value>The menus.</value>
        [XmlElement(ElementName = "AdditionalMenu")]
        public List<AdditionalMenu> Menus { get; set; } = new List<AdditionalMenu>();

        /// <summary>
        /// List of <see cref="Permission">Permissions</see>
        /// </summary>
        /// <value>The permissions.</value>
        [XmlElement(ElementName = "Permission")]
        public List<Permission> Permissions { get; set; } = new List<Permission>();

        /// <summary>
        /// Can the user switch between companies
        /// </summary>
        /// <value><c>true</c> if [use multi tennant]; otherwise, <c>false</c>.</value>
        [XmlAttribute]
        [DefaultValue(true)]
        public bool UseMultiTennant { get; set; } = true;

        /// <summary>
        /// Is the app supporting users to use a work date
        /// </summary>
        /// <value><c>true</c> if [use work date]; otherwise, <c>false</c>.</value>
        [XmlAttribute]
        [DefaultValue(true)]
        public bool UseWorkDate { get; set; } = true;

        /// <summary>
        /// Default Company to be opened
        /// </summary>
        /// <value>The default company.</value>
        [XmlAttribute]
        [DefaultValue("Example Company")]
        public string DefaultCompany { get; set; } = "Example Company";

        /// <summary>
        /// App's credit list
        /// </summary>
        /// <value>The credits.</value>
        [XmlElement(ElementName = "Credit")]
        public List<Credit> Credits { get; set; } = new List<Credit>();

        /// <summary>
        /// Max number of parallel session an App is allowed to establish.
        /// </summary>
        /// <value>The maximum parallel sessions.</value>
        [XmlAttribute]
        [DefaultValue(1)]
        public int MaxParallelSessions { get; set; } = 1;
    }
}
