/*
 * Defines string constants for permission actions and areas; the values are German words and the
 * class holds no state or methods.
 */
namespace Cysaria.Tasman.Api.DataModel
{
    public static class PermissionType
    {
        /// <summary>
        /// As C# const fields, these values are copied into callers at compile time, so changing
        /// one means recompiling them.
        /// </summary>
        public const string CREATE = "Erstellen";
        public const string READ = "Lesen";
        public const string DELETE = "Loeschen";
        public const string SWITCH = "Wechseln";
        public const string EXECUTE = "Ausfueren";
        public const string DASHBOARD = "Dashboard";
        public const string VIEW = "Anzeige";
        public const string DATA = "Daten";
        public const string COMPANY = "Mandant";
        public const string UPDATE = "Aktualisieren";
        public const string NEW = "Neu";
        public const string RELATION = "Relation";
        public const string MENU = "Menu";
        public const string SHOW = "Anzeigen";
        public const string ADMIN = "Admin";
        public const string WORKING_DATE = "Arbeitsdatum";
    }
}
