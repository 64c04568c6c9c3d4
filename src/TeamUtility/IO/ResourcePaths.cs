/*
 * Three string constants naming the default adapter and manager input configurations and the
 * project settings resource.
 */
namespace TeamUtility.IO
{
    public static class ResourcePaths
    {
        public const string INPUT_ADAPTER_DEFAULT_CONFIG = "input_adapter_default_config";
        public const string INPUT_MANAGER_DEFAULT_CONFIG = "input_manager_default_config";
        public const string CUSTOM_PROJECT_SETTINGS = "input_manager_project_settings";
    }
}
