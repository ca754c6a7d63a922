/*
 * Holds the toolbox catalogue as plain data. Each ToolBoxComponents pairs one assembly name with
 * the full type names it contains, and a ProductItem groups such entries under an application
 * name.
 */
namespace ToolBoxCreator {
  public class ToolBoxComponents {
    private string assembly;
    private string[] names;
    /// <summary>
    /// The params array is stored as given, so callers may pass either separate names or one string
    /// array.
    /// </summary>
    public ToolBoxComponents(string assembly, params string[] names) {
      this.assembly = assembly;
      this.names = names;
    }
    public string Assembly {
      get { return assembly; }
    }
    public string[] Names {
      get { return names; }
    }
  }
  public partial class ProductItem {

    private ProductItem[] subProducts;

    private ToolBoxComponents[] components;
    public ProductItem(string appName, ToolBoxComponents[] components) {
      this.appName = appName;
      this.components = components;
    }
    public ToolBoxComponents[] Components {
      get { return components; }
    }
  }
}
