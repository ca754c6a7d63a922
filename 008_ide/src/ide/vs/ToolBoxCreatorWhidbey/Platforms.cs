namespace ToolBoxCreator {
  public class ToolBoxComponents {
    private string assembly;
    private string[] names;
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
  public class ProductItem {
    private string assembly;
    private string appName;

    private ProductItem[] subProducts;

    private ToolBoxComponents[] components;
    public ProductItem(string appName, ToolBoxComponents[] components) {
      this.appName = appName;
      this.components = components;
    }
    public string AppName { get { return appName; } }
    public ToolBoxComponents[] Components {
      get { return components; }
    }
  }
  public class Platform {
    private string platformName;
    private string toolBoxPageName;
    private string[] productNames;
    private string path;
    
    public Platform(string platformName, string toolBoxPageName, string path, string[] productNames) {
      this.platformName = platformName;
      this.toolBoxPageName = toolBoxPageName;
      this.productNames = productNames;
      this.path = path;
    }
    public string PlatformName { get { return platformName; } }
    public string ToolBoxPageName { get { return toolBoxPageName; } }
    public string[] ProductNames { get { return productNames;} }
    public string Path { get { return path; } }
  }
}
