/*
 * Holds one platform's name, toolbox page name, path and related product names; the values are set
 * only by the constructor and are read through getter-only properties, with no null checks.
 */
namespace ToolBoxCreator
{
    public class Platform
    {
        private string platformName;
        private string toolBoxPageName;
        private string[] productNames;
        private string path;
        /// <summary>
        /// The argument order differs from the field order because path comes before productNames,
        /// so callers must pass them in that order.
        /// </summary>
        public Platform(string platformName, string toolBoxPageName, string path, string[] productNames)
        {
            this.platformName = platformName;
            this.toolBoxPageName = toolBoxPageName;
            this.productNames = productNames;
            this.path = path;
        }
       
        public string PlatformName
        {
            get { return platformName; }
        }
        public string ToolBoxPageName
        {
            get { return toolBoxPageName; }
        }
        public string[] ProductNames
        {
            get { return productNames; }
        }
        public string Path
        {
            get { return path; }
        }
    }
}
