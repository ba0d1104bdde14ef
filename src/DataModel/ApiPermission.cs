namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// Permission keys as dotted strings under the "Permission." prefix. Changing a value changes
    /// the key that gets compared, not just a label.
    /// </summary>
    public static class ApiPermission
    {
        /// <summary>
        /// All
        /// </summary>

        public static string[] All
        {
            // All lists the 23 constants in its own order, not in declaration order. A new
            // constant must also be added here by hand. The same array instance is returned on
            // every read, so writing into its elements affects every caller.
            get;
        } = new[] { CompaniesSwitch, AssistantsRead, WorkingDateSwitch, ViewsRead, ViewsUpdate, ViewsButtonsClick, CustomerAdmin, ModelsRead, CompaniesCreate, ModelsCreate, ModelsUpdate, ModelsDelete, ViewsCreate, MenusRead, ViewsSwitchNextPrevious, DashboardsTileClick, ViewsTableFilter, ModelsFilesUpload, DashboardsRead, DashboardsUpdate,
                   ModelsFilesDownload, SelfChangePassword, ModelsImageDelete };

        /// <summary>
        /// The companies switch
        /// </summary>
        public const string CompaniesSwitch = "Permission.Companies.Switch";
        /// <summary>
        /// The assistants read
        /// </summary>
        public const string AssistantsRead = "Permission.Assistants.Read";
        /// <summary>
        /// The working date switch
        /// </summary>
        public const string WorkingDateSwitch = "Permission.WorkingDate.Switch";
        /// <summary>
        /// The views read
        /// </summary>
        public const string ViewsRead = "Permission.Views.Read";
        /// <summary>
        /// The views update
        /// </summary>
        public const string ViewsUpdate = "Permission.Views.Update";
        /// <summary>
        /// The views buttons click
        /// </summary>
        public const string ViewsButtonsClick = "Permission.Views.Buttons.Click";
        /// <summary>
        /// The customer admin
        /// </summary>
        public const string CustomerAdmin = "Permission.CustomerAdmin";
        /// <summary>
        /// The models read
        /// </summary>
        public const string ModelsRead = "Permission.Models.Read";
        /// <summary>
        /// The companies create
        /// </summary>
        public const string CompaniesCreate = "Permission.Companies.Create";
        /// <summary>
        /// The models create
        /// </summary>
        public const string ModelsCreate = "Permission.Models.Create";
        /// <summary>
        /// The models update
        /// </summary>
        public const string ModelsUpdate = "Permission.Models.Update";
        /// <summary>
        /// The models delete
        /// </summary>
        public const string ModelsDelete = "Permission.Models.Delete";
        /// <summary>
        /// The views create
        /// </summary>
        public const string ViewsCreate = "Permission.Views.Create";
        /// <summary>
        /// The menus read
        /// </summary>
        public const string MenusRead = "Permission.Menus.Read";
        /// <summary>
        /// The views switch next previous
        /// </summary>
        public const string ViewsSwitchNextPrevious = "Permission.Views.SwitchNextPrevious";
        /// <summary>
        /// The dashboards tile click
        /// </summary>
        public const string DashboardsTileClick = "Permission.Dashboards.TileClick";
        /// <summary>
        /// The views table filter
        /// </summary>
        public const string ViewsTableFilter = "Permission.Views.TableFilter";
        /// <summary>
        /// The models files upload
        /// </summary>
        public const string ModelsFilesUpload = "Permission.Models.Files.Upload";
        /// <summary>
        /// The dashboards read
        /// </summary>
        public const string DashboardsRead = "Permission.Dashboards.Read";
        /// <summary>
        /// The dashboards update
        /// </summary>
        public const string DashboardsUpdate = "Permission.Dashboards.Update";
        /// <summary>
        /// The models files download
        /// </summary>
        public const string ModelsFilesDownload = "Permission.Models.Files.Download";
        /// <summary>
        /// The models image delete
        /// </summary>
        public const string ModelsImageDelete = "Permission.Models.Image.Delete";
        /// <summary>
        /// The self change password
        /// </summary>
        public const string SelfChangePassword = "Permission.Self.ChangePassword";

    }
}
