/*
 * Collects the strings and numbers used to place editor menu items. These are path prefixes ending
 * in a slash so they can be joined, label prefixes ending in a space, and sort orders for each
 * module's entries. Several paths are prebuilt joins of shorter ones. For example,
 * MenuItemPath_Assets plus NORLAFEN_Tools gives exactly MenuItemPath_Assets_NORLAFENTools,
 * "Assets/NORLAFEN Tools/".
 */
namespace NORLAFEN.Components.Base
{
    public static class UnityMenuItemConstants
    {
        public const string Examples = "Examples/";
        public const string Tests = "Tests/";

        public const string NORLAFEN_Tools = "NORLAFEN Tools/";

        /// <summary>
        /// Label prefixes keep their trailing space, so Create + "Config" reads "Create Config".
        /// </summary>
        public const string Create = "Create ";
        public const string New = "New ";
        public const string Open = "Open ";

        public const string MenuItemPath_Assets = "Assets/";
        public const string MenuItemPath_Assets_NORLAFENTools = "Assets/NORLAFEN Tools/";
        public const string MenuItemPath_Assets_Create_NORLAFENTools = "Assets/Create/NORLAFEN Tools/";
        /// <summary>
        /// Has no top-level menu, unlike the MenuItemPath values, because CreateAssetMenu paths
        /// already sit under Assets/Create.
        /// </summary>
        public const string CreateAssetMenuPath_NORLAFENTools = "NORLAFEN Tools/";

        public const string MenuItemPath_GameObject = "GameObject/";
        public const string MenuItemPath_GameObject_NORLAFENTools = "GameObject/NORLAFEN Tools/";

        /// <summary>
        /// Top-level menus of their own, as opposed to the Assets, GameObject, Window and Help
        /// submenus.
        /// </summary>
        public const string MenuItemPath_NORLAFEN = "NORLAFEN/";
        public const string MenuItemPath_NORLAFEN_Tools = "NORLAFEN/Tools/";

        public const string MenuItemPath_Window = "Window/";
        public const string MenuItemPath_Window_NORLAFENTools = "Window/NORLAFEN Tools/";

        public const string MenuItemPath_Help = "Help/";
        public const string MenuItemPath_Help_NORLAFENTools = "Help/NORLAFEN Tools/";

        // Window - NORLAFEN Tools
        // ====================

        // NORLAFEN Tools
        public const int MenuItemOrder_Window_NORLAFEN_Tools = 5580;
        /// <summary>
        /// The module orders that follow run from 5550 to 5560, all below this and below the Window
        /// tools order of 5580. Many modules share a value; Analytics, AnimationEvents,
        /// AssetBundleSystem, AssetLoaders and Audio all use 5550, so the numbers alone do not
        /// order those among themselves. The GameObject UI order stands apart at 30.
        /// </summary>
        public const int MenuItemOrder_Help = 5590;
        /// <summary>
        /// Unlike its neighbours, this is a label, not an order number.
        /// </summary>
        public const string PreferenceItem_NORLAFENTools = "NORLAFEN Tools";

        //Analytics
        public const int MenuItemOrder_Analytics = 5550;

        //AnimationEvents
        public const int MenuItemOrder_AnimationEvents = 5550;

        //AssetBundleSystem
        public const int MenuItemOrder_AssetBundleSystem = 5550;


        //AssetLoaders
        public const int MenuItemOrder_AssetLoaders = 5550;

        //Audio
        public const int MenuItemOrder_Audio = 5550;

        //Bootstrap
        public const int MenuItemOrder_Bootstrap = 5551;

        //BuildReport
        public const int MenuItemOrder_BuildReport = 5551;

        //BuildSizeMonitor
        public const int MenuItemOrder_BuildSizeMonitor = 5551;

        //BuildTools
        public const int MenuItemOrder_BuildTools = 5551;

        //ComponentsManager
        public const int MenuItemOrder_ComponentsManager = 5552;

        //Compression
        public const int MenuItemOrder_Compression = 5552;

        //Crypt
        public const int MenuItemOrder_Crypt = 5552;

        //EditorExtensions
        public const int MenuItemOrder_EditorExtensions = 5553;

        //GameData
        public const int MenuItemOrder_GameData = 5554;

        //GlobalDefines
        public const int MenuItemOrder_GlobalDefines = 5554;

        //Http
        public const int MenuItemOrder_Http = 5555;

        //Json
        public const int MenuItemOrder_Json = 5556;

        //Localization
        public const int MenuItemOrder_Localization = 5556;

        //Logging
        public const int MenuItemOrder_Logging = 5557;

        //Native
        public const int MenuItemOrder_Native = 5558;

        //QualityManager
        public const int MenuItemOrder_QualityManager = 5558;

        //SceneBrowser
        public const int MenuItemOrder_SceneBrowser = 5559;

        //Settings
        public const int MenuItemOrder_Settings = 5559;

        //StateMachine
        public const int MenuItemOrder_StateMachine = 5559;

        //TimeControl
        public const int MenuItemOrder_TimeControl = 5560;

        //UI
        public const int MenuItemOrder_UI = 5560;

        //Utilities
        public const int MenuItemOrder_Utilities = 5560;

        //VisualEffects
        public const int MenuItemOrder_VisualEffects = 5560;

        //ArtUtilities
        public const int MenuItemOrder_ArtUtilities = 5560;

        // GameObject - UI
        // ====================
        public const int MenuItemOrder_GameObject_UI = 30;
    }
}
