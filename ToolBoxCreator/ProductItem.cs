/*
 * Describes one product entry by its application name, component name and assembly, plus a flag
 * for old products; the values are fixed at construction and exposed read-only.
 */
using System.Windows.Forms;
namespace ToolBoxCreator
{
    public partial class ProductItem
    {
        private string assembly;
        private string componentName;
        private string appName;
        private bool oldProduct;
        public ProductItem(bool oldProduct, string appName, string componentName, string assembly)
        {
            this.appName = appName;
            this.componentName = componentName;
            this.assembly = assembly;
            this.oldProduct = oldProduct;
        }

        /// <summary>
        /// This constructor passes false for oldProduct to the full constructor, so items made
        /// through it always report IsOldProduct as false.
        /// </summary>
        public ProductItem(string appName, string componentName, string assembly)
            : this(false, appName, componentName, assembly)
        {

        }
        public string AppName
        {
            get { return appName; }
        }
        public string ComponentName
        {
            get { return componentName; }
        }
        public string Assembly
        {
            get { return assembly; }
        }
        public bool IsOldProduct
        {
            get { return oldProduct; }

        }
    }
}
