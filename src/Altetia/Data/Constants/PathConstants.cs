namespace Altetia.Data.Constants
{
    /// <summary>
    /// A series of string values to describe constants about the project structure.
    /// 
    /// DO NOT CHANGE THESE VALUES UNLESS YOU KNOW WHAT YOU ARE DOING.
    /// </summary>
    public static class PathConstants
    {
        /// <summary>
        /// The overall app directory containing all project specific classes and assets.
        /// </summary>
        public const string APP_PATH                                    = "App";

        /// <summary>
        /// The root App Resource directory that contains all root project assets
        /// </summary>
        public const string APP_RESOURCES_PATH                          = "KZ0AppResources";
        /// <summary>
        /// The number prefixes in these folder names likely set their sort order, so renaming them
        /// moves the folders.
        /// </summary>
        public const string APP_TK2D_SPRITE_COLLECTIONS_PATH            = "KZ3TK2DSpriteCollections";
        public const string APP_TK2D_SPRITE_ANIMATIONS_PATH             = "KZ2TK2DSpriteAnimations";
        public const string APP_TK2D_FONTS_PATH                         = "KZ1TK2DFonts";
        public const string APP_SCENES_PATH                             = "K1Scenes";
        public const string APP_PREFABS_PATH                            = "K2Prefabs";
        public const string APP_RENDERER_MATERIALS_PATH                 = "K3RendererMaterials";
        public const string APP_PHYSICS_MATERIALS_PATH                  = "K4PhysicsMaterials";
        public const string APP_ICONS_PATH                              = "K5Icons";
        public const string APP_SPLASH_SCREENS_PATH                     = "K6SplashScreens";


        /// <summary>
        /// The scripts directory of the app.
        /// </summary>
        public const string APP_SCRIPTS_PATH                            = "K0Scripts";

        /// <summary>
        /// The AppSource directory, used to store non-Unity specific App elements such as external-Unity Options
        /// </summary>
        public const string APP_SOURCE_PATH                             = "AppSource";
        public const string APP_SOURCE_FONTS_PATH                       = "Fonts";
        public const string APP_SOURCE_TEXTURES_PATH                    = "Textures";




        /// <summary>
        /// Folder names under Plugins. Unity's plugin handling may expect these exact names.
        /// </summary>
        public const string PLUGINS                                     = "Plugins";
        public const string PLUGINS_ANDROID                             = "Android";


        /// <summary>
        /// A reference to the template scripts location for use when launching new projects.
        /// </summary>
        public const string TEMPLATE_SCRIPTS_LOCATION                   = "/Libs/ALTETIA/Editor/ProjectScaffolding/TemplateScripts/Client/Project";
        public const string TEMPLATE_PLUGINS_ANDROID_LOCATION           = "/Libs/ALTETIA/Editor/Android";




        /// <summary>
        /// The path where the Altetia internal assets source live in the App directory.
        /// </summary>
        public const string ALTETIA_INTERNAL                             = "KYAltetiaInternal";

        /// <summary>
        /// The path where the external resources are stored, separate from the standard Assets folder.
        /// </summary>
        public const string EXTERNAL_RESOURCES                          = "ExternalResources";

        /// <summary>
        /// The path to the asset bundles.
        /// </summary>
        public const string EXTERNAL_ASSET_BUNDLES                      = "ExternalAssetBundles";

        /// <summary>
        /// The path where the external libaries source live
        /// </summary>
        public const string EXTERNAL_LIBRARIES_SOURCE                   = "ExternalLibrariesSource";

        /// <summary>
        /// The path where the internal resources are stored, similar to the Assets folder.
        /// </summary>
        public const string INTERNAL_RESOURCES                          = "Resources";

        /// <summary>
        /// The path where the internal libraries source live
        /// </summary>
        public const string INTERNAL_LIBRARIES_SOURCE                   = "InternalLibrariesSource";

        /// <summary>
        /// The path to the manifests directory.
        /// </summary>
        public const string MANIFEST                                    = "Manifest";
        
        /// <summary>
        /// The path to the main manifest which is loaded for all apps at start.
        /// </summary>
        public static string DEFAULT_MANIFESTS_PATH                     = PathConstants.MANIFEST + "/Manifests";

        /// <summary>
        /// The path to the asset bundles folder.
        /// </summary>
        public static string APP_EXTERNAL_BUNDLE_PATH                   = APP_RESOURCES_PATH + "/" + EXTERNAL_RESOURCES + "/" + EXTERNAL_ASSET_BUNDLES + "/";

        /// <summary>
        /// The path to the internal libaries directory.
        /// </summary>
        public static string APP_INTERNAL_LIBRARY_PATH                  = INTERNAL_LIBRARIES_SOURCE;
    }
}
