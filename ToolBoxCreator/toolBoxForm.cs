/*
 * Adds or removes Visual Studio toolbox items through the DTE automation object, showing progress
 * in a small always-on-top status window. Main parses the command line into tab, path, product and
 * remove settings, then runs Execute once for each requested Visual Studio version. Execute turns
 * the requested products into a sorted ComponentInfo list, drawn from the static products and
 * platforms tables. It clears matching items from every tab involved and then, unless removing,
 * adds each component as a .NET component item. A COM message filter is registered for the time
 * the DTE instance is in use.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using EnvDTE;
using EnvDTE80;
using Process = System.Diagnostics.Process;

namespace ToolBoxCreator {
  public class toolBoxForm : Form {
    private const string suffix = ".VS2005";
    private const string aspSuffix = ".VS2005";

    private System.Windows.Forms.PictureBox pictureBox1;

    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out a fixed dialog with no control box, one picture and two status labels, centred on
    /// screen and kept on top.
    /// </summary>
    private void InitializeComponent()
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(toolBoxForm));
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // pictureBox1
      // 
      this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
      this.pictureBox1.Location = new System.Drawing.Point(5, 5);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(61, 52);
      this.pictureBox1.TabIndex = 0;
      this.pictureBox1.TabStop = false;
      // 
      // label1
      // 
      this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
      this.label1.Location = new System.Drawing.Point(79, 9);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(379, 24);
      this.label1.TabIndex = 1;
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point(79, 37);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(379, 24);
      this.label2.TabIndex = 2;
      // 
      // toolBoxForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(464, 62);
      this.ControlBox = false;
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                   this.label2,
                                                                   this.label1,
                                                                   this.pictureBox1});
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "toolBoxForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.TopMost = true;
      this.Load += new System.EventHandler(this.Form1_Load);
      this.ResumeLayout(false);

    }

    /// <summary>
    /// Every exception is swallowed here, so a failure simply ends the program without a message.
    /// ParseArgs must run before the ShowApps, AppNames and CheckApp tests, because they read state
    /// it fills in.
    /// </summary>
    [STAThread]
    private static void Main(string[] args) {
      try {
        toolBoxForm form = new toolBoxForm(args);
        // Only the 8.0 automation type is checked at this point, whichever versions are requested
        // later; a Cancel in the close prompt also exits.
        if(form.IsNotExistVS(80) || form.CloseVSQuestion())
          return;
        // IsSilent must run before Show, because in quiet mode it moves the form off screen before
        // it first appears.
        if(!form.IsSilent(args)) form.Show();
        form.ParseArgs(args);
        if(form.ShowApps) {
          form.PrintHelp(2);
          return;
        }
        if(form.AppNames.Count == 0 || args.Length == 0) {
          form.PrintHelp(0);
          return;
        }
        if(!form.CheckApp(form.AppNames)) {
          form.PrintHelp(1);
          return;
        }
        int[] versions = form.GetVSVersion(args);
        // Each version runs in its own try block inside Run, so a failure for one version does not
        // stop the others.
        for(int i = 0; i < versions.Length; i++) Run(form, args, versions[i]);
        form.RunWinFormControlsCreator(form.RemoveAction);
        form.CloseForm();
      }
      catch {}
    }
    /// <summary>
    /// vsVersion is instance state that Execute reads, so it is set before each call.
    /// </summary>
    private static void Run(toolBoxForm form, string[] args, int version) {
      try {
        form.vsVersion = version;
        form.Execute(args);
      } catch {}
    }

    /// <summary>
    /// Bitmap.MakeTransparent() with no argument makes the image's bottom-left pixel colour
    /// transparent.
    /// </summary>
    private void Form1_Load(object sender, System.EventArgs e)
    {
      ((Bitmap) pictureBox1.Image).MakeTransparent();
    }

    /// <summary>
    /// An empty string leaves that label unchanged. Refresh and DoEvents force a repaint so
    /// progress shows during long blocking COM calls.
    /// </summary>
    private void ShowHelp(string title, string text)
    {
      if(title != "") label1.Text = title;
      if(text != "") label2.Text = text;
      Refresh();
      Application.DoEvents();
    }
    /// <summary>
    /// Returns the text after the last dot: "A.B.C" gives "C", and a string with no dot is returned
    /// whole.
    /// </summary>
    private string ShortName(string s) {
      int p = s.LastIndexOf(".") + 1;
      if(p > 0)
        return s.Substring(p, s.Length - p);
      return s;
    }
    private void CloseForm()
    {
      CloseForm(2000);
    }
    /// <summary>
    /// Blocks the UI thread in a spin loop until delay milliseconds pass. Comparing the difference
    /// against zero keeps the wait correct even when Environment.TickCount wraps to negative.
    /// </summary>
    private void CloseForm(int delay)
    {
      try
      {
        tick = Environment.TickCount + delay;
        do
        {}
        while(tick - Environment.TickCount > 0);
        Close();
      } catch {}
    }
    /// <summary>
    /// One toolbox entry: the owning product, the assembly file name without extension, the short
    /// type name used as the item label, and the full type name.
    /// </summary>
    private class ComponentInfo
    {
      public ComponentInfo(ProductItem item, string assembly, string name, string fullName)
      {
        Item = item;
        this.assembly = assembly;
        this.Name = name;
        this.FullName = fullName;
      }

      public string AppName{
        get{ return Item.AppName;}
      }
      public string Assembly{
        get { return assembly;}
      }

      private string assembly;
      public ProductItem Item;
      public string Name;
      public string FullName;
    }

    /// <summary>
    /// Sort order: tab name first. Within a tab, listed components come before unlisted ones in
    /// array order. Components in the same position, or both unlisted, go by app priority and then
    /// by short name.
    /// </summary>
    private class ComponentComparer: IComparer {
      public ComponentComparer(toolBoxForm form) {
        this.form = form;
      }
      int IComparer.Compare(object a, object b) {
        ComponentInfo c = (ComponentInfo)a;
        ComponentInfo d = (ComponentInfo)b;
        int i = Comparer.Default.Compare(form.GetTabName(c.AppName), form.GetTabName(d.AppName));
        if(i != 0) return i;
        int x = Array.IndexOf(mustBeFirstComponents, c.Name);
        int y = Array.IndexOf(mustBeFirstComponents, d.Name);
        // Example: "GridControl" (index 0) versus an unlisted name (-1) goes to the else branch,
        // comparing 0 with 1000, so GridControl sorts first.
        if(x == -1 && y == -1 || x == y) {
          x = CheckIndex(Array.IndexOf(mustBeFirstApps, c.AppName));
          y = CheckIndex(Array.IndexOf(mustBeFirstApps, d.AppName));
          i = Comparer.Default.Compare(x, y);
          if(i == 0) Comparer.Default.Compare(c.AppName, d.AppName);
          if(i == 0) i = Comparer.Default.Compare(c.Name, d.Name);
          return i;
        }
        else {
          return Comparer.Default.Compare(CheckIndex(x), CheckIndex(y));
        }
      }
      /// <summary>
      /// Maps "not found" (-1) to 1000 so that unlisted entries sort after every listed one.
      /// </summary>
      private int CheckIndex(int index){
        if(index >= 0)
          return index;
        else
          return 1000;
      }
      private static string[] mustBeFirstComponents = new string[] { "GridControl", "SimpleButton", "BarManager", "DockManager", "BarAndDockingController", "DefaultLookAndFeel", "PopupMenu", "SchedulerControl", "PivotGridControl", "TreeList", "NavBarControl", "XtraTabControl", "XtraVerticalGrid", "ASPxGrid", "ASPxDataController", "ASPxDataNavigator", "ASPxLookAndFeelController" };
      private static string[] mustBeFirstApps = new string[] { "XtraEditors", "XtraUtils", "XtraGrid", "XtraBars" };
      private toolBoxForm form;
    }

    private Label label1;
    private Label label2;
    private string[] args;
    /// <summary>
    /// Overwritten by Run before each Execute; 70 selects the 7.0 ProgID in VisualStudioID.
    /// </summary>
    private int vsVersion = 70;
    private int tick;
    private bool removeAction = false;
    private bool showApps = false;
    /// <summary>
    /// Set in Execute when no /PATH: was given; then each product's path comes from its platform
    /// entry.
    /// </summary>
    private bool autoDetectPath;
    private string tabName = "";
    private string path = "";
    private ArrayList appNames = new ArrayList();
    /// <summary>
    /// Set by /PLATFORM:. It makes missing assembly files skip silently and suppresses error
    /// counting in RegisterComponent.
    /// </summary>
    private bool processingPlatform = false;

    public bool ShowApps { get{ return this.showApps; } }
    public bool RemoveAction { get { return removeAction; } }
    public string TabName { get { return tabName; } }
    public ArrayList AppNames { get { return appNames; } }
    public string Path { get { return path; } }

    public toolBoxForm(string[] args) {
      this.args = args;
      InitializeComponent();
    }
    /// <summary>
    /// Collects versions in argument order. "/71 /80" gives {71, 80}, and no version switch gives
    /// {80}. A repeated switch is added again, so that version runs twice.
    /// </summary>
    private int[] GetVSVersion(string[] args) {
      ArrayList list = new ArrayList();
      foreach(string s in args) {
        if(s == "/71") list.Add(71);
        if(s == "/70") list.Add(70);
        if(s == "/80") list.Add(80);
      }
      if(list.Count == 0) list.Add(80);   
      return (list.ToArray(typeof(int)) as int[]);
    }
    /// <summary>
    /// Switches are matched case-insensitively on an upper-cased copy, but /TAB:, /PATH: and /APP:
    /// take their values from the original string, so case is kept.
    /// </summary>
    private void ParseArgs(string[] args) {
      foreach(string s in args) {
        string ss = s.ToUpper();
        if(ss.StartsWith("/TAB:")) tabName = s.Substring(5);
        if(ss.StartsWith("/PATH:")) {
          path = s.Substring(6);
          // Strips trailing spaces, quotes and backslashes only: "C:\Lib\ " becomes "C:\Lib", so
          // RegisterComponent can append "\name.dll".
          path = path.TrimEnd(" \"\\".ToCharArray());
        }
        if(ss.StartsWith("/PLATFORM:")) {
          processingPlatform = true;
          // A trailing ';' is added so each platform name can be matched as "NAME;". For example,
          // "/platform:CodeRush" gives "CODERUSH;", and all that platform's products are added.
          string platformNames = ss.Substring(10) + ";";
          foreach(Platform platform in platforms)
            if(platformNames.IndexOf(platform.PlatformName.ToUpper() + ";") != -1)
              foreach(String productName in platform.ProductNames)
                appNames.Add(productName);
        }
        if(ss.StartsWith("/APP:")) {
          string name = s.Substring(5);
          appNames.Add(name);
        }
        if(ss.StartsWith("/SHOWAPPS")) showApps = true;
        // Unlike the prefix tests above, /REMOVE must match the whole argument.
        if(ss == "/REMOVE") removeAction = true;
      }
    }
    /// <summary>
    /// Keeps asking while a devenv process exists. Returns true only when the user chooses Cancel,
    /// and Main then exits.
    /// </summary>
    bool CloseVSQuestion() {
      while(IsOpenVS())
        if(MessageBox.Show(this, "Setup has found that MS Visual Studio .NET is running." + "\r\n" + "Please close it and click the OK button to continue the installation process." + "\r\n" + "To skip this operation click Cancel.", "Setup Wizard", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel) return true;
      return false;
    }
    private bool IsOpenVS() {
      Process[] processes = Process.GetProcesses();
      foreach(Process proc in processes) {
        // Reading a process name can throw for some processes; those are skipped instead of ending
        // the scan.
        try { if(proc.ProcessName == "devenv") return true; } catch {}
      }
      return false;
    }
    /// <summary>
    /// Maps 71 and 80 to their ProgIDs; 70 and any other value fall to the 7 ProgID.
    /// </summary>
    private string VisualStudioID(int version) {
      switch(version) {
        case 71: return "VisualStudio.DTE.7.1";
        case 80: return "VisualStudio.DTE.8.0";
        default: return "VisualStudio.DTE.7";
      }
    }
    private bool IsNotExistVS(int version) {
      // An appSettings entry keyed by the ProgID may name a type to load. When it is absent or
      // does not resolve, the ProgID lookup is used, without throwing.
      Type t = Type.GetType(System.Configuration.ConfigurationManager.AppSettings[VisualStudioID(version)] ?? "") ?? Type.GetTypeFromProgID(VisualStudioID(version), false);
      return t == null;
    }
    /// <summary>
    /// Any argument starting with /Q turns on quiet mode, which parks the form far off screen at
    /// zero size. An exception here is also treated as quiet.
    /// </summary>
    protected bool IsSilent(string[] args) {
      try {
        foreach(string s in args) {
          string ss = s.ToUpper();
          if(ss.StartsWith("/Q")) {
            StartPosition = FormStartPosition.Manual;
            Left = -10000;
            Top = -10000;
            Width = 0;
            Height = 0;
            return true;
          }
        }
        return false;
      }
      catch { return true;}
    }
    /// <summary>
    /// Codes: 0 means no arguments or products, 1 means no known product, and 2 means list
    /// products. Code 2 enlarges the window by 150 pixels and keeps it open for 7 seconds.
    /// </summary>
    protected virtual void PrintHelp(int code) {
      switch(code) {
        case 0:
          ShowHelp("Error: ", "Command line arguments is empty...");
          CloseForm();
          break;
        case 1:
          ShowHelp("Error:", "Wrong ProductName!");
          CloseForm();
          break;
        case 2: {
          Height += 150;
          label2.Height += 150;
          PrintApps();
          CloseForm(7000);
          break;
        }
      }
    }
    protected virtual void PrintApps() {
      // The Hashtable keys remove duplicate application names before sorting.
      Hashtable ht = new Hashtable();
      foreach(ProductItem product in products)
        ht[product.AppName] = 1;
      ArrayList al = new ArrayList();
      al.AddRange(ht.Keys);
      al.Sort();
      {
        string s = "";
        foreach(string key in al)
          s += "   " + key + "\r\n";
        ShowHelp("Supported products:", s);
      }
    }
    /// <summary>
    /// Returns true when at least one requested name matches a product, so the other names can
    /// still be unknown.
    /// </summary>
    protected virtual bool CheckApp(ArrayList appNames) {
      foreach(ProductItem it in products)
        foreach(string name in appNames)
          if(it.AppName == name) return true;

      return false;
    }
    public virtual void Execute(string[] args) {
      DTE dte = null;
      try {
        ShowHelp(((RemoveAction)?"Removing":"Registering") + " Visual Studio " + ((vsVersion == 70)?"2002":(vsVersion == 71)?"2003":"2005") + " Toolbox icons...", "");
        // Uses the same type resolution as IsNotExistVS. When no type is found, it returns
        // quietly, and finally still revokes the filter.
        Type t  = Type.GetType(System.Configuration.ConfigurationManager.AppSettings[VisualStudioID(vsVersion)] ?? "") ?? Type.GetTypeFromProgID(VisualStudioID(vsVersion), false);
        if(t == null) return;
        dte = Activator.CreateInstance(t) as DTE;
        MessageFilter.Register();
        if(dte == null) {
          ShowHelp("*** Error:", "Can't create dte instance : VS.NET version - " + vsVersion.ToString());
          return;
        }

        string projPath = System.IO.Path.Combine(Environment.CurrentDirectory, "tempProj");
        if(Directory.Exists(projPath))
          Directory.Delete(projPath, true);
        // Template lookup falls back from C# to Visual Basic and then to a lowercase "csharp"
        // language key. The project is created in "tempProj" under the current directory, closed
        // without saving, and its folder deleted before the toolbox is used.
        string template = ((Solution2)dte.Solution).GetProjectTemplate("WindowsApplication.zip", "CSharp");
        if(template == null || template == string.Empty)
          template = ((Solution2)dte.Solution).GetProjectTemplate("WindowsApplication.zip", "VisualBasic");
        if(template == null || template == string.Empty)
          template = ((Solution2)dte.Solution).GetProjectTemplate("WindowsApplication.zip", "csharp");
        dte.Solution.AddFromTemplate(template, projPath, "temp.cproj", false);
        dte.Solution.Close(false);
        Directory.Delete(projPath, true);
        dte.ExecuteCommand("View.PropertiesWindow", "");
        Window toolboxWindow = dte.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox);
        Window propertiesWindow = dte.Windows.Item(EnvDTE.Constants.vsWindowKindProperties);
        toolboxWindow.Activate();
        ToolBox toolBox = toolboxWindow.Object as ToolBox;
        ToolBoxTabs tabs = toolBox.ToolBoxTabs;
        // autoDetectPath is set but never reset, so in a later Run on the same form it stays true.
        if(path == "") autoDetectPath = true;
        ArrayList components = GetAllComponents();
        string tabName = "";
        
        dte.ExecuteCommand("View.PropertiesWindow", "");
        ToolBoxTab tab;
        // First pass: remove every listed component from each target tab, whether adding or
        // removing. A tab left with just one item is deleted.
        foreach(string s in GetTabNames(components)) {
          tab = FindOrCreateTab(tabs, s, false);
          try {
            if(tab != null) {
              tab.Activate();
              DestroyItems(tab, components);
              if(tab.ToolBoxItems.Count == 1)
                tab.Delete();
            }
          } catch { }
        }
        if(!this.RemoveAction) {
          foreach(ComponentInfo info in components) {
            // Sets the path field before RegisterComponent, which builds the assembly location
            // from the Path property.
            if(autoDetectPath) path = GetPath(info.AppName);
            tabName = GetTabName(info.AppName);
            tab = FindOrCreateTab(tabs, tabName, true);

            // A tab that could not be found or created ends Execute, and finally still quits the
            // DTE instance.
            if(tab == null) {
              return;
            }
            tab.Activate();
            if(!this.RemoveAction && Path != "") {
              RegisterComponent(tab,info);
            }
            try {
              if(tab.ToolBoxItems.Count == 1)
                tab.Delete();
            }
            catch {}
          }
        }
        // Items are also cleared from the fixed "Developer Express" tab, unless /TAB: already
        // targeted it.
        if(TabName != "Developer Express") {
          tab = FindOrCreateTab(tabs, "Developer Express", false);
          if(tab != null) {
            tab.Activate();
            DestroyItems(tab, components);
            if(tab.ToolBoxItems.Count == 1)
              tab.Delete();
          }
        }
      }
      catch(Exception lastError) {
        MessageBox.Show(string.Format("Exception: {0}", lastError.Message));
      }
      finally {
        // Quitting the DTE instance and revoking the filter run on every exit path, including the
        // early returns above.
        if(dte != null) dte.Quit();
        MessageFilter.Revoke();
      }
    }
    void RunWinFormControlsCreator(bool removeAction) {
      // The array holds one argument, "RemoveDXControls" when removing and an empty string
      // otherwise, and it is passed with the requested product names.
      string[] createControlsArgs = new string[]{removeAction ? "RemoveDXControls" : ""};
      new WinFormControlsCreator(createControlsArgs, appNames);
    }
    void WriteLine(string s) {
    }
    /// <summary>
    /// Walks every interface IID registered under HKEY_CLASSES_ROOT\Interface and calls
    /// QueryInterface for each. For each one the object supports, it passes the interface's default
    /// registry value to WriteLine. Each successful QueryInterface reference is released, and so is
    /// the IUnknown at the end.
    /// </summary>
    void ExamineObject(object o) {
      if(o == null)
        return;
      IntPtr ipUnknown = Marshal.GetIUnknownForObject(o);
      if(ipUnknown == IntPtr.Zero)
        return;
      WriteLine("Examining object... ");
      RegistryKey rkInterfaces = Registry.ClassesRoot.OpenSubKey("Interface");
      string[] interfaceNames = rkInterfaces.GetSubKeyNames();
      foreach(string interfaceName in interfaceNames) {
        Guid guidIid = new Guid(interfaceName);
        IntPtr ipInterface = IntPtr.Zero;
        Marshal.QueryInterface(ipUnknown, ref guidIid, out ipInterface);
        if(ipInterface != IntPtr.Zero) {
          Marshal.Release(ipInterface);
          RegistryKey rk = rkInterfaces.OpenSubKey(interfaceName);
          object name = rk.GetValue("");
          rk.Close();
          if(name != null) WriteLine(string.Format("Supports: {0}", name.ToString()));
        }
      }
      Marshal.Release(ipUnknown);
    }

    /// <summary>
    /// DTE collections use 1-based indexes. Tabs are matched by exact name; a tab is created only
    /// when create is true.
    /// </summary>
    private ToolBoxTab FindOrCreateTab(ToolBoxTabs tabs, string name, bool create) {
      if(tabs == null) return null;

      ToolBoxTab tab;
      for(int i = 1; i <= tabs.Count; i++) {
        tab = tabs.Item(i);
        if(tab.Name == name) return tab;
      }
      if(!create) return null;
      return tabs.Add(name);
    }
    /// <summary>
    /// Returns distinct tab names in the order they first appear in the sorted component list.
    /// </summary>
    string[] GetTabNames(ArrayList components) {
      ArrayList tabNames = new ArrayList();
      foreach(ComponentInfo info in components) {
        string tabName = GetTabName(info.AppName);
        if(!tabNames.Contains(tabName)) tabNames.Add(tabName);
      }
      return (tabNames.ToArray(typeof(string)) as string[]);
    }
    /// <summary>
    /// Unknown application names are skipped. The result is sorted with ComponentComparer, which
    /// gives the insertion order later used for the toolbox.
    /// </summary>
    ArrayList GetAllComponents() {
      ArrayList list = new ArrayList();
      ProductItem item;
      foreach(string appName in AppNames) {
        item = GetProduct(appName);
        if(item != null)
          GetComponents(item, list);
      }
      list.Sort(new ComponentComparer(this));
      return list;
    }
    /// <summary>
    /// Registers every product entry with this application name into one tab and shows the total
    /// error count when it is non-zero.
    /// </summary>
    void AddItems(ToolBox toolbox, ToolBoxTab tab, string appName) {
      int errorCount = 0;
      foreach(ProductItem item in products) {
        if(item.AppName != appName)
          continue;
        errorCount += RegisterComponents(tab, item);
      }
      if(errorCount != 0)
        ShowHelp("", string.Format(" * {0} error(s) during creation", errorCount));
    }
    void GetComponents(string path, ProductItem item, ToolBoxComponents assemblyComponents, ArrayList list) {
      string fileName = System.IO.Path.Combine(path, assemblyComponents.Assembly + ".dll");
      // The missing-file check applies only in platform mode with a non-empty Path property;
      // otherwise components are listed even if the DLL is absent.
      if(processingPlatform && this.Path.Length > 0 && !File.Exists(fileName))
        return;
      foreach(string name in assemblyComponents.Names) {
        // "N.S.Type" gives "Type". A name with no dot, or with its only dot first, yields null and
        // is skipped.
        int ind = name.LastIndexOf(".");
        string s = null;
        if(ind > 0)
          s = name.Substring(ind + 1);
        if(s != null)
          list.Add(new ComponentInfo(item, assemblyComponents.Assembly, s, name));
      }
    }
    protected void GetComponents(ProductItem item, ArrayList list) {
      string path = Path;
      if(autoDetectPath) path = GetPath(item.AppName);
      foreach(ToolBoxComponents assemblyComponents in item.Components)
        GetComponents(path, item, assemblyComponents, list);
    }
    int RegisterComponent(ToolBoxTab tab, ComponentInfo info) {
      int errors = 0;
      // Builds "FullName, Path\Assembly.dll". For example, "N.T", "C:\Lib" and "A" give "N.T,
      // C:\Lib\A.dll".
      string data = string.Format(@"{0}, {1}\{2}.dll", info.FullName, Path, info.Assembly);
      int countBefore = tab.ToolBoxItems.Count;
      string name = info.Name;

      tab.ToolBoxItems.Add(name, data, vsToolBoxItemFormat.vsToolBoxItemFormatDotNETComponent);

      // Success is judged only by the tab's item count growing. An unchanged count is reported and
      // counted as an error, except in platform mode.
      if(countBefore < tab.ToolBoxItems.Count) {
        ShowHelp("", "created link: " + name);
      }
      else if(!processingPlatform) {
        ShowHelp("", "error link: " + name);
        errors++;
      }
      return errors;
    }
    protected virtual int RegisterComponents(ToolBoxTab tab, ProductItem item) {
      int errors = 0;
      ArrayList list = new ArrayList();
      GetComponents(item, list);
      foreach(ComponentInfo info in list) {
        errors += RegisterComponent(tab, info);
      }
      return errors;
    }
    void DestroyItem(ToolBoxTab tab, string appName) {
      ArrayList list = new ArrayList();
      ProductItem item = GetProduct(appName);
      if(item == null) return;
      GetComponents(item, list);
      DestroyItems(tab, list);
    }
    void DestroyItems(ToolBoxTab tab, ArrayList list) {
      try {
        // Walks from the last item (1-based) backward. Math.Min clamps i because deleting items
        // can leave the collection shorter than the index.
        for (int i = tab.ToolBoxItems.Count; i>0; i--) {
          i = Math.Min(i, tab.ToolBoxItems.Count);
          ToolBoxItem item = tab.ToolBoxItems.Item(i);
          foreach(ComponentInfo info in list) {
            try {
              // The first matching component name deletes the item and stops the inner loop. An
              // exception, such as reading a deleted item, also stops it.
              if(item.Name == info.Name) {
                item.Delete();
                ShowHelp("", "deleted link: " + info.Name);
                break;
              }
            }
            catch { break;}
          }
        }
      }
      catch { }
    }
    /// <summary>
    /// Repeats removal passes until a pass leaves the item count unchanged.
    /// </summary>
    void DestroyItems(ToolBoxTab tab, string appName) {
      try {
        int count;
        do {
          count = tab.ToolBoxItems.Count;
          DestroyItem(tab, appName);
        }
        while(count != tab.ToolBoxItems.Count);
      }
      catch { }
    }
    /// <summary>
    /// Returns the path of the first platform that lists this application, or "" when none does.
    /// </summary>
    string GetPath(string appName) {
      Platform p = GetPlatform(appName);
      if(p == null) return "";
      return p.Path;
    }

    /// <summary>
    /// Each platform lists the application names that /PLATFORM: expands to. It also supplies the
    /// default tab name and the path used when none is given.
    /// </summary>
    static Platform[] platforms = new Platform[]{
      new Platform("CodeRush", "Developer Express: CodeRush", string.Empty, new string[] {"CodeRush"})
    };

    /// <summary>
    /// Static catalogue that CheckApp, GetProduct and PrintApps search; only names listed here can
    /// be registered.
    /// </summary>
    static ProductItem[] products = new ProductItem[]{
      new ProductItem("CodeRush", new ToolBoxComponents[]{
        new ToolBoxComponents("DevExpress.CodeRush.Core", new string[] { 
          "DevExpress.CodeRush.Core.Action", 
          "DevExpress.CodeRush.Core.BigFeedback", 
          "DevExpress.CodeRush.Core.TextCommand", 
          "DevExpress.CodeRush.Core.ShortcutsHint" }),
        new ToolBoxComponents("DevExpress.CodeRush.Extensions", new string[] {  
          "DevExpress.CodeRush.Extensions.IntellassistExtension", 
          "DevExpress.CodeRush.Extensions.ContextProvider", 
          "DevExpress.CodeRush.Extensions.LanguageExtension", 
          "DevExpress.CodeRush.Extensions.SelectionInversionExtension", 
          "DevExpress.CodeRush.Extensions.SmartPasteExtension", 
          "DevExpress.CodeRush.Extensions.StringProvider", 
          "DevExpress.CodeRush.Extensions.TutorialContentProvider", 
          "DevExpress.CodeRush.Extensions.TutorialPageProvider", 
          "DevExpress.CodeRush.Extensions.DuplicateLineExtension" }),
        new ToolBoxComponents("DevExpress.CodeRush.PlugInCore", new string[] { 
          "DevExpress.CodeRush.PlugInCore.ActionHint", 
          "DevExpress.CodeRush.PlugInCore.AnimatedArrow", 
          "DevExpress.CodeRush.PlugInCore.AnimationFrame", 
          "DevExpress.CodeRush.PlugInCore.CodeRushEvents", 
          "DevExpress.CodeRush.PlugInCore.LocatorBeacon", 
          "DevExpress.CodeRush.PlugInCore.SourceRangeHighlight" }),
        new ToolBoxComponents("DevExpress.CodeRush.UserControls", new string[] { "DevExpress.CodeRush.UserControls.ContextPicker" })
      })
    };
    protected ProductItem GetProduct(string name) {
      for(int i = 0; i < products.Length; i++) {
        if(products[i].AppName == name)
          return products[i];
      }
      return null;
    }
    Platform GetPlatform(string appName) {
      foreach(Platform pl in platforms)
        foreach(string str in pl.ProductNames) {
          if(str == appName) return pl;
        }

      return null;
    }

    /// <summary>
    /// A /TAB: value always wins. Otherwise the owning platform's page name is used, and with no
    /// platform the empty TabName is returned.
    /// </summary>
    internal string GetTabName(string appName){
      if(TabName != "")
        return TabName;
      Platform p = GetPlatform(appName);
      if(p != null)
        return p.ToolBoxPageName;

      return TabName;
    }
  }
  /// <summary>
  /// A COM message filter installed while DTE calls are made. Calls the server rejects as busy are
  /// retried instead of failing.
  /// </summary>
  internal class MessageFilter: IOleMessageFilter {
    [DllImport("Ole32.dll")]
    private static extern int CoRegisterMessageFilter(IOleMessageFilter newFilter, out IOleMessageFilter oldFilter);

    public static void Register() {
      IOleMessageFilter newFilter = new MessageFilter();
      IOleMessageFilter oldFilter = null;
      // The previously installed filter returned here is dropped, and Revoke installs no filter
      // rather than restoring it.
      CoRegisterMessageFilter(newFilter, out oldFilter);
    }

    public static void Revoke() {
      IOleMessageFilter oldFilter = null;
      CoRegisterMessageFilter(null, out oldFilter);
    }

    int IOleMessageFilter.HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo) {
      return 0;
    }
    int IOleMessageFilter.RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType) {
      // Under the COM IMessageFilter contract, returning 99 asks for a retry after 99 ms, and -1
      // cancels the call.
      const int SERVERCALL_RETRYLATER = 2;
      if(dwRejectType == SERVERCALL_RETRYLATER)
        return 99;
      else
        return -1;
    }
    int IOleMessageFilter.MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType) {
      const int PENDINGMSG_WAITDEFPROCESS = 2;

      return PENDINGMSG_WAITDEFPROCESS;
    }
  }
}
