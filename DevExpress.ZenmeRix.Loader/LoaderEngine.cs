/*
 * Finds plug-in DLLs in the system and user plug-in folders and decides when each one loads: at
 * start-up, on idle, on demand for a registered item, or when an event it listens for is demanded.
 * The constructor reads the load options, restores cached plug-in profiles from XML unless the
 * stored version string has changed, and then adds every DLL on disk to one of two collections.
 * StartUp walks the system collection and then the user collection, and UnloadAll writes the
 * profiles back before unloading. While an assembly is set as the profiling assembly, the Register
 * methods record its demandable items. A reference-counted storage object for plug-in user data
 * stays open around profile loading, profile storing, start-up and unload.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

using Microsoft.Win32;

using DevExpress.ZenmeRix.IO;
using DevExpress.ZenmeRix.Diagnostics.Loader;
using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.Win32;

using System.Security;
using System.Security.Permissions;

namespace DevExpress.ZenmeRix.Loader
{
  public class LoaderEngine : ILoaderEngine, ILoaderService
  {
    const string STR_LoadingSystemPlugIns = "Loading system plug-ins";
    const string STR_LoadingPlugIns       = "Loading plugins";

    const string STR_AssemblyPattern = "*.dll";

    const string REG_LoadDXPlugInsOnly     = "LoadDXPlugInsOnly";

    /// <summary>
    /// Progress sink used by LoadCollection and LoadCollection(message, ...) for messages, progress
    /// counts and subtitles.
    /// </summary>
    IFeedback                  _Feedback;
    PlugInAssemblyCollection   _SystemAssemblies;   // Plug-ins in the system plug-ins folder
    PlugInAssemblyCollection   _PlugInAssemblies;   // Plug-ins in our PlugIns folder

    /// <summary>
    /// The evaluation, expired and future collections are created empty in the constructor; this
    /// class only exposes them through properties.
    /// </summary>
    PlugInAssemblyCollection   _EvaluationAssemblies; // Evaluation assemblies, from all plug-ins
    PlugInAssemblyCollection   _ExpiredAssemblies; // Expired assemblies, from all plug-ins
    PlugInAssemblyCollection   _FutureAssemblies; // Future-dated assemblies, from all plug-ins
    /// <summary>
    /// Non-null only between SetProfilingAssembly calls with an assembly and with null; every
    /// Register method checks it through Profiling.
    /// </summary>
    PlugInAssembly             _ProfilingAssembly; // Plug-in currently being profiled

    bool                       _LoadDXPlugInsOnly;
    /// <summary>
    /// Maps an event name to an ArrayList of PlugInAssembly objects that load when that event is
    /// demanded; filled by AddEventListener and emptied per name by DemandEvent.
    /// </summary>
    Hashtable                  _EventListeners = new Hashtable();

    DecoupledStorage           _PlugInUserDataStorage;
    /// <summary>
    /// Reference count for _PlugInUserDataStorage, so nested Get/Release pairs share one storage
    /// instance.
    /// </summary>
    int                        _PlugInUserDataStorageCount;

    /// <summary>
    /// The order matters: options first, then profiles, then the disk scan, so assemblies already
    /// restored from profiles are not added a second time.
    /// </summary>
    public LoaderEngine(IFeedback feedback)
    {
      Log.Enter("Initializing loader engine...");
      try
      {
        _Feedback = feedback;

        GetLoadOptions();

        _SystemAssemblies = new PlugInAssemblyCollection(this);
        _PlugInAssemblies = new PlugInAssemblyCollection(this);
        _EvaluationAssemblies = new PlugInAssemblyCollection(this);
        _ExpiredAssemblies = new PlugInAssemblyCollection(this);
        _FutureAssemblies = new PlugInAssemblyCollection(this);

        // When the version changed, profiles are not restored, so every assembly found on disk
        // starts with no profile.
        if (!NewZenmeRixVersion())
          LoadProfiles();
        else
          Log.SendMsg("ZenmeRix version number has changed -- discarding old plug-in profiles");

        GetSystemPlugIns();
        GetPlugIns();
      }
      finally
      {  
        Log.Exit();
      }
    }

    /// <summary>
    /// Later reads override earlier ones, so the user storage setting beats the current-user
    /// registry value, which beats the local-machine value; with none present the option stays
    /// false.
    /// </summary>
    void GetLoadOptions()
    {
      _LoadDXPlugInsOnly = false;

      string registryRoot = ZenmeRixPaths.GetInstance().RegistryRoot;

      // Read machine-level override
      ReadLocalMachineValues(registryRoot);
      ReadCurrentUserValues(registryRoot);

      //this takes precedence over CU override.
      ReadUserOverrides();
    }

    void ReadCurrentUserValues(string registryRoot)
    {
      ReadRegistryValues(Registry.CurrentUser.OpenSubKey(registryRoot));
    }

    void ReadLocalMachineValues(string registryRoot)
    {
      ReadRegistryValues(Registry.LocalMachine.OpenSubKey(registryRoot));
    }

    /// <summary>
    /// A missing key or a value that is not an int leaves the flag as it was. Only the int 1 turns
    /// it on, and any other int, for example 2 or 0, turns it off.
    /// </summary>
    void ReadRegistryValues(RegistryKey key)
    {
      if (key == null)
        return;

      object value;
      value = key.GetValue(REG_LoadDXPlugInsOnly);
      if ((value != null) && (value.GetType() == typeof(int)))
      {
        if ((int) value == 1)
          _LoadDXPlugInsOnly = (int) value >= 1;
        else
          _LoadDXPlugInsOnly = false;
      }
    }

    /// <summary>
    /// The current flag is passed as the default, so a missing "Overrides" entry keeps the registry
    /// result.
    /// </summary>
    void ReadUserOverrides()
    {
      using (DecoupledStorage storage = new DecoupledStorage(Constants.STR_Category, "Options"))
      {
        _LoadDXPlugInsOnly = storage.ReadBoolean("Overrides", REG_LoadDXPlugInsOnly, _LoadDXPlugInsOnly);
      }
    }

    bool NewZenmeRixVersion()
    {
      bool result;
      string lastZenmeRixVersion;
      string newZenmeRixVersion;
      using (DecoupledStorage storage = new DecoupledStorage(Constants.STR_Category, "Options"))
      {
        lastZenmeRixVersion = storage.ReadString("General", "LastZenmeRixVersion");
        newZenmeRixVersion = string.Format("{0}.{1}.{2}.{3}", 1, 1, 56, 0);
        if (lastZenmeRixVersion != newZenmeRixVersion)
        {
          storage.WriteString("General", "LastZenmeRixVersion", newZenmeRixVersion);
          result = true;
        }
        else
          result = false;
      }
      return result;
    }

    /// <summary>
    /// A file name the collection already contains is skipped, so entries restored from profile XML
    /// keep their profile data instead of being replaced.
    /// </summary>
    void GetPlugInAssemblies(string[] fileNames, PlugInAssemblyCollection collection)
    {
      if (fileNames.Length == 0)
        return;

      for (int i = 0; i < fileNames.Length; i++)
      {
        if (!collection.Contains(fileNames[i]))
          collection.Add(new PlugInAssembly(this, fileNames[i]));
      }
    }

    void GetSystemPlugIns()
    {
      GetPlugInAssemblies(Directory.GetFiles(ZenmeRixPaths.GetInstance().SystemPlugInsPath, STR_AssemblyPattern), _SystemAssemblies);
    }

    void GetPlugIns()
    {
      GetPlugInAssemblies(Directory.GetFiles(ZenmeRixPaths.GetInstance().PlugInsPath, STR_AssemblyPattern), _PlugInAssemblies);
    }

    /// <summary>
    /// Loads at most one assembly per call: the first one in the collection that is unloaded,
    /// marked Idle and still on disk. Returns null when none qualifies.
    /// </summary>
    PlugInAssembly IdleLoadPlugIn(PlugInAssemblyCollection collection)
    {
      if (collection.HasUnloadedPlugIns)
      {
        for (int i = 0; i < collection.Count; )
        {
          PlugInAssembly assembly = collection[i];
          if (!assembly.Loaded && assembly.LoadType == PlugInLoadType.Idle && assembly.ExistsOnDisk)
          {
            Log.Enter(ImageType.TriggerIdle, "Loading {0} on idle.", Path.GetFileNameWithoutExtension(assembly.FileName));
            try
            {
              assembly.Load();
            }
            finally
            {
              Log.Exit();
            }

            return assembly;
          }
          // The index moves on only if slot i still holds the same assembly, so if the collection
          // shrinks or changes while it is being walked, the same slot is examined again rather
          // than an entry being skipped.
          if ((i < collection.Count) && (assembly == collection[i]))
            i++;
        }
      }
      return null;
    }

    /// <summary>
    /// Both path helpers put the file under the Constants.STR_Category subfolder and let
    /// ZenmeRixPaths choose the read or write location.
    /// </summary>
    string GetStorageReadPath(string fileName)
    {
      return ZenmeRixPaths.GetInstance().GetSettingsReadPath(Path.Combine(Constants.STR_Category, fileName));
    }

    string GetStorageWritePath(string fileName)
    {
      return ZenmeRixPaths.GetInstance().GetSettingsWritePath(Path.Combine(Constants.STR_Category, fileName));
    }

    void CreateDirectoryIfNeeded(string fileName)
    {
      string directoryName = Path.GetDirectoryName(fileName);

      // Under code access security the Demand throws a SecurityException before any directory is
      // created if read/write access is not granted.
      new FileIOPermission(FileIOPermissionAccess.Read | FileIOPermissionAccess.Write, directoryName).Demand();

      if (!Directory.Exists(directoryName))
        Directory.CreateDirectory(directoryName);
    }

    /// <summary>
    /// Returns the version that PlugInAssemblyCollection reads from the root element. Any failure,
    /// such as a missing file or bad XML, is logged and turned into String.Empty.
    /// </summary>
    string ReadVersion(string fileName)
    {
      try
      {
        using (FileStream fs = new FileStream(fileName, FileMode.Open,FileAccess.Read))
        {
          XmlTextReader reader = new XmlTextReader(fs);
          try
          {
            // A null resolver stops the reader from fetching external DTDs or entities, and
            // MoveToContent puts the reader on the root element that the collection's reader
            // expects.
            reader.XmlResolver = null;
            reader.WhitespaceHandling = WhitespaceHandling.None;
            reader.MoveToContent();

            return PlugInAssemblyCollection.ReadVersion(reader);
          }
          finally
          {
            reader.Close();
          }
        }
      }
      catch (Exception ex)
      {
        Log.SendException(string.Format("Error reading from: {0}", fileName), ex);
        return String.Empty;
      }
    }

    /// <summary>
    /// Returns true only when the file exists, its version equals Constants.DEFAULT_Version and the
    /// XML loads. Any exception clears the collection so no half-loaded profiles remain, and
    /// returns false so the caller can try the next location.
    /// </summary>
    bool LoadProfilesFromFile(string fileName, PlugInAssemblyCollection collection)
    {
      try
      {
        new FileIOPermission(FileIOPermissionAccess.Read, fileName).Demand();

        if (!File.Exists(fileName))
          return false;

        // Copy the file to a temp file. This avoids a problem when network cables disconnect mid-read.
        string tempFileName = Path.GetTempFileName();
        new FileIOPermission(FileIOPermissionAccess.Write, tempFileName).Demand();

        // The copy overwrites the empty temp file that GetTempFileName created. The finally below
        // deletes it on every path, including the early version-mismatch return.
        File.Copy(fileName, tempFileName, true);
        try
        {
          if (ReadVersion(tempFileName) != Constants.DEFAULT_Version)
            return false;

          // The whole temp file is read into memory before parsing, so the XML reader never holds
          // the file open.
          MemoryStream ms = new MemoryStream();

          FileUtilities.LoadStreamFromFile(tempFileName, ms);
          XmlTextReader reader = new XmlTextReader(ms);
          try
          {
            reader.XmlResolver = null;
            reader.WhitespaceHandling = WhitespaceHandling.None;
            reader.MoveToContent();

            collection.LoadFromXml(reader);
          }
          finally
          {
            reader.Close();
          }
          return true;
        }
        finally
        {
          File.Delete(tempFileName);
        }
      }
      catch (Exception ex)
      {
        Log.SendException(string.Format("An exception occurred while loading plug-in profiles from {0}. Plug-ins will be re-profiled...", fileName), ex);
        collection.Clear();
        return false;
      }
    }

    /// <summary>
    /// Tries the user settings folder first and the install folder second, and stops at the first
    /// file that loads. If neither loads, the collection keeps only what it had, and StoreProfiles
    /// writes a fresh file at unload.
    /// </summary>
    void LoadProfiles(string fileName, PlugInAssemblyCollection collection)
    {
      ZenmeRixPaths paths = ZenmeRixPaths.GetInstance();
      string    relativePath = Path.Combine(Constants.STR_Category, fileName);

      // Try the user folder
      string    filePath = Path.Combine(paths.SettingsPreferredPath, relativePath);
      if (LoadProfilesFromFile(filePath, collection))
        return;

      // Try the install folder
      filePath = Path.Combine(paths.SettingsInstallPath, relativePath);
      if (LoadProfilesFromFile(filePath, collection))
        return;

      Log.SendWarning("Could not find valid version of {0}. Creating new file...", fileName);
    }

    /// <summary>
    /// Holds the user-data storage open across both files so anything that calls
    /// GetPlugInUserDataStorage during loading reuses one instance. The timing is logged with up to
    /// six decimals even if loading throws.
    /// </summary>
    void LoadProfiles()
    {
      HighPerformanceTimer timer = new HighPerformanceTimer();
      timer.Start();
      GetPlugInUserDataStorage();
      try
      {
        LoadProfiles(Constants.FILE_SystemPlugInProfiles, _SystemAssemblies);
        LoadProfiles(Constants.FILE_PlugInProfiles, _PlugInAssemblies);
      }
      finally
      {
        ReleasePlugInUserDataStorage();
        timer.Stop();
        Log.SendMsg(ImageType.TimeSpent, "Profiles loaded: {0} seconds.", timer.Duration.ToString("0.######"));
      }
    }

    /// <summary>
    /// The XML is built fully in a MemoryStream as Unicode and written to disk only after it
    /// completes. Exceptions are logged and swallowed, so a failure on the system file does not
    /// stop the user file from being stored.
    /// </summary>
    void StoreProfiles(string fileName, PlugInAssemblyCollection collection)
    {
      try
      {
        string filePath = GetStorageWritePath(fileName);
        CreateDirectoryIfNeeded(filePath);

        new FileIOPermission(FileIOPermissionAccess.Write, filePath).Demand();

        XmlTextWriter writer = new XmlTextWriter(new MemoryStream(), Encoding.Unicode);
        try
        {
          writer.Formatting = Formatting.Indented;

          writer.WriteStartDocument();
          collection.StoreToXml(writer);
          writer.WriteEndDocument();

          // Flush pushes buffered XML into the MemoryStream before its contents are saved; without
          // it the file could be truncated.
          writer.Flush();

          FileUtilities.SaveStreamToFile(filePath, writer.BaseStream);
        }
        finally
        {
          writer.Close();
        }
      }
      catch (Exception ex)
      {
        Log.SendException(string.Format("An exception occurred while storing plug-in profiles to {0}.", fileName), ex);
      }    
    }

    void StoreProfiles()
    {
      HighPerformanceTimer timer = new HighPerformanceTimer();
      timer.Start();
      GetPlugInUserDataStorage();
      try
      {
        StoreProfiles(Constants.FILE_SystemPlugInProfiles, _SystemAssemblies);
        StoreProfiles(Constants.FILE_PlugInProfiles, _PlugInAssemblies);
      }
      finally
      {
        ReleasePlugInUserDataStorage();
        timer.Stop();
        Log.SendMsg(ImageType.TimeSpent, "Profiles stored: {0}", timer.Duration);
      }
    }

    /// <summary>
    /// Walks the collection once and reports progress as i+1 of Count, for example 3 of 10 at index
    /// 2. Assemblies that are new or changed on disk load at once whatever their load type;
    /// otherwise only StartUp assemblies load here, and Idle and Demand ones are left for
    /// TriggerIdle and Demand.
    /// </summary>
    void LoadCollection(PlugInAssemblyCollection collection)
    {
      for (int i = 0; i < collection.Count; )
      {
        _Feedback.UpdateProgress(i+1, collection.Count);

        PlugInAssembly assembly = collection[i];
        string plugInName = Path.GetFileNameWithoutExtension(assembly.FileName);
        _Feedback.Message = plugInName + "...";

        if (assembly.Loaded)
        {
          Log.SendMsg(ImageType.AlreadyLoaded, "{0} is already loaded.", plugInName);
          // Same guard as in IdleLoadPlugIn: the index advances only if slot i still holds this
          // assembly after any change to the collection.
          if ((i < collection.Count) && (assembly == collection[i]))
            i++;
          continue;
        }

        if (assembly.NeedsProfiling || assembly.AssemblyChanged)
        {
          try
          {
            Log.Enter(ImageType.AssemblyChanged, "{0} has changed on disk. Loading and profiling...", plugInName);
            assembly.Load();
          }
          finally
          {
            Log.Exit();
          }

          if ((i < collection.Count) && (assembly == collection[i]))
            i++;
          continue;
        }

        switch (assembly.LoadType)
        {
          case PlugInLoadType.StartUp:
            Log.Enter(ImageType.TypeStartUp, "{0} loads at start up. Loading...", plugInName);
            try
            {
              assembly.Load();
            }
            finally
            {
              Log.Exit();
            }
            break;

          case PlugInLoadType.Idle:
            Log.SendMsg(ImageType.TypeIdle, "{0} loads on idle. Waiting for idle...", plugInName);
            break;

          case PlugInLoadType.Demand:
            Log.SendMsg(ImageType.TypeDemand, "{0} loads on demand. Waiting for demand...", plugInName);
            break;
        }
        if ((i < collection.Count) && (assembly == collection[i]))
          i++;
      }

      _Feedback.ClearMessage();
      _Feedback.ClearProgress();
    }

    /// <summary>
    /// Unloads in collection order and then empties the collection, so a later StartUp call would
    /// need the assemblies added again.
    /// </summary>
    public void UnloadCollection(PlugInAssemblyCollection collection)
    {
      HighPerformanceTimer timer = new HighPerformanceTimer();
      timer.Start();
      try
      {
        for (int i = 0; i < collection.Count; i++)
          collection[i].Unload();
        collection.Clear();
      }
      finally
      {
        timer.Stop();

      }
    }

    /// <summary>
    /// Checks the system folder first, so a file name present in both folders resolves to the
    /// system copy. fullPath is null when the method returns false.
    /// </summary>
    internal bool FindPlugIn(string fileName, out string fullPath)
    {
      ZenmeRixPaths Paths = ZenmeRixPaths.GetInstance();

      fullPath = Path.Combine(Paths.SystemPlugInsPath, fileName);
      if (File.Exists(fullPath))
        return true;

      fullPath = Path.Combine(Paths.PlugInsPath, fileName);
      if (File.Exists(fullPath))
        return true;

      fullPath = null;
      return false;
    }

    internal void SetProfilingAssembly(PlugInAssembly assembly)
    {
      _ProfilingAssembly = assembly;
    }

    /// <summary>
    /// The first call creates the storage and later calls only raise the count. Each call must be
    /// matched by one ReleasePlugInUserDataStorage, as the try/finally blocks in this class do.
    /// </summary>
    internal DecoupledStorage GetPlugInUserDataStorage()
    {
      _PlugInUserDataStorageCount++;
      if (_PlugInUserDataStorageCount == 1)
        _PlugInUserDataStorage = new DecoupledStorage(Constants.STR_Category, "PlugIn User Data");
      return _PlugInUserDataStorage;
    }

    /// <summary>
    /// When the count returns to zero the storage is disposed and the field set to null, so the
    /// next Get creates a new instance.
    /// </summary>
    internal void ReleasePlugInUserDataStorage()
    {
      _PlugInUserDataStorageCount--;
      if (_PlugInUserDataStorageCount == 0)
      {
        _PlugInUserDataStorage.Dispose();
        _PlugInUserDataStorage = null;
      }
    }

    public bool Profiling
    {
      get
      {
        return _ProfilingAssembly != null;
      }
    }

    /// <summary>
    /// The explicit interface members return the same collection instances as the internal
    /// properties, typed as IPlugInAssemblyCollection.
    /// </summary>
    IPlugInAssemblyCollection ILoaderEngine.EvaluationAssemblies
    {
      get
      {
        return this.EvaluationAssemblies;
      }
    }
    internal PlugInAssemblyCollection EvaluationAssemblies
    {
      get
      {
        return _EvaluationAssemblies;
      }
    }

    IPlugInAssemblyCollection ILoaderEngine.ExpiredAssemblies
    {
      get
      {
        return this.ExpiredAssemblies;
      }
    }
    internal PlugInAssemblyCollection ExpiredAssemblies
    {
      get
      {
        return _ExpiredAssemblies;
      }
    }

    IPlugInAssemblyCollection ILoaderEngine.FutureAssemblies
    {
      get
      {
        return this.FutureAssemblies;
      }
    }
    internal PlugInAssemblyCollection FutureAssemblies
    {
      get
      {
        return _FutureAssemblies;
      }
    }

    IPlugInAssemblyCollection ILoaderEngine.SystemPlugIns
    {
      get
      {
        return _SystemAssemblies;
      }
    }

    IPlugInAssemblyCollection ILoaderEngine.PlugIns
    {
      get
      {
        return _PlugInAssemblies;
      }
    }

    /// <summary>
    /// Set only during construction from registry and user storage; later changes to those sources
    /// are not seen.
    /// </summary>
    public bool LoadDXPlugInsOnly
    {
      get
      {
        return _LoadDXPlugInsOnly;
      }
    }

    /// <summary>
    /// Wraps LoadCollection with a feedback subtitle, a log scope and a timing. The finally clears
    /// the subtitle even if a plug-in load throws.
    /// </summary>
    void LoadCollection(string message, PlugInAssemblyCollection collection)
    {
      HighPerformanceTimer timer = new HighPerformanceTimer();
      timer.Start();

      _Feedback.SubTitle = message;
      Log.Enter(message);
      try
      {
        LoadCollection(collection);
      }
      finally
      {
        timer.Stop();
        Log.Exit("{0} - {1} seconds", message, timer.Duration);
        _Feedback.ClearSubTitle();
      }
    }

    /// <summary>
    /// System plug-ins load before user plug-ins. The user-data storage stays open across both
    /// passes so each plug-in load shares one instance.
    /// </summary>
    public void StartUp()
    {
      HighPerformanceTimer timer = new HighPerformanceTimer();
      timer.Start();

      GetPlugInUserDataStorage();
      try
      {
        LoadCollection(STR_LoadingSystemPlugIns, _SystemAssemblies);
        LoadCollection(STR_LoadingPlugIns, _PlugInAssemblies);
      }
      finally
      {
        ReleasePlugInUserDataStorage();

        timer.Stop();
        Log.SendMsg(ImageType.TimeSpent, "Total plug-in load time: {0}", timer.Duration);
      }
    }

    /// <summary>
    /// Profiles are stored before unloading, while each assembly's state is still in memory. After
    /// the collections are emptied, the demand table is stored and the global demandable items are
    /// cleared.
    /// </summary>
    public void UnloadAll()
    {
      HighPerformanceTimer timer = new HighPerformanceTimer();
      timer.Start();
      GetPlugInUserDataStorage();
      try
      {
        StoreProfiles();
        UnloadCollection(_SystemAssemblies);
        UnloadCollection(_PlugInAssemblies);
        UserDemandableItemData.StoreTable();
        DemandableItemTable.GlobalItems.Clear();
      }
      finally
      {
        ReleasePlugInUserDataStorage();
        timer.Stop();
      }
    }

    /// <summary>
    /// Each Register method does nothing unless an assembly is being profiled; otherwise it adds a
    /// demandable item owned by that assembly to its DemandableItems and logs the name.
    /// </summary>
    public void RegisterDemandableItem(DemandType type, string name)
    {
      if (!Profiling)
        return;
      _ProfilingAssembly.DemandableItems.Add(type, name, _ProfilingAssembly);
      Log.SendMsg("{0} registered: {1}", type, name);
    }

    public void RegisterAction(DevExpress.CodeRush.Core.Action action)
    {
      if (!Profiling)
        return;

      _ProfilingAssembly.DemandableItems.Add(new DemandableAction(_ProfilingAssembly, action));
      Log.SendMsg("Action registered: {0}", action.ActionName);
    }

    public void RegisterEvent(string name)
    {
      if (!Profiling)
        return;

      _ProfilingAssembly.DemandableItems.Add(new DemandableEvent(_ProfilingAssembly, DemandType.Event, name, true));
      Log.SendMsg("Event registered: {0}", name);
    }

    public void RegisterOptionsPage(OptionsPageType pageType)
    {
      if (!Profiling)
        return;

      _ProfilingAssembly.DemandableItems.Add(new DemandableOptionsPage(_ProfilingAssembly, pageType));
      Log.SendMsg("OptionsPage registered: {0}", pageType.FullName);
    }

    public void RegisterViewPane(ViewPaneType paneType)
    {
      if (!Profiling)
        return;

      _ProfilingAssembly.DemandableItems.Add(new DemandableViewPane(_ProfilingAssembly, paneType));
      Log.SendMsg("ViewPane registered: {0}", paneType.PaneID);
    }

    public void RegisterPlugInExtension(PlugInExtension extension)
    {
      if (!Profiling)
        return;

      _ProfilingAssembly.DemandableItems.Add(new DemandablePlugInExtension(_ProfilingAssembly, extension));
      Log.SendMsg("PlugInExtension registered: {0}", extension.FullName);
    }

    public void RegisterTextCommand(TextCommand textCommand)
    {
      if (!Profiling)
        return;

      _ProfilingAssembly.DemandableItems.Add(new DemandableTextCommand(_ProfilingAssembly, textCommand));
      Log.SendMsg("TextCommand registered: {0}", textCommand.CommandName);
    }

		public void RegisterToolWindow(ToolWindow window) {
			if (!Profiling)
				return;

			_ProfilingAssembly.DemandableItems.Add(new DemandableToolWindow(_ProfilingAssembly, window));
			Log.SendMsg("ToolWindow registered: {0}", window.Guid.ToString("B"));
		}

    /// <summary>
    /// Returns ItemNotFound if the global table has no item for the type and name. If the owner is
    /// already loaded it returns Successful without doing anything. If the owner is unloaded and
    /// the item does not trigger a load, it returns PlugInLoadSuppressed; otherwise it logs the
    /// call stack and loads the owner.
    /// </summary>
    public DemandResult Demand(DemandType type, string name)
    {
      if (!DemandableItemTable.GlobalItems.Contains(type, name))
        return DemandResult.ItemNotFound;

      DemandableItem item = DemandableItemTable.GlobalItems[type, name];

      PlugInAssembly assembly = item.Assembly;
      if (!assembly.Loaded)
      {
        if (!item.TriggersLoad)
          return DemandResult.PlugInLoadSuppressed;

        Log.Enter(ImageType.TriggerDemand, "Demand loading {0}...", Path.GetFileNameWithoutExtension(assembly.FileName));
        try
        {
          Log.SendStackTrace("Stack trace that led to load");
          assembly.Load();
        }
        finally
        {
          Log.Exit();
        }
      }
      return DemandResult.Successful;
    }

    /// <summary>
    /// Returns PlugInLoadSuppressed only when no event has any listeners left; a name with no entry
    /// while other names still have one returns Successful. For example, with listeners {"A": [x,
    /// y]}, DemandEvent("A") loads x and y and removes "A", so a following DemandEvent("B") finds
    /// the table empty and returns PlugInLoadSuppressed.
    /// </summary>
    public DemandResult DemandEvent(string name)
    {
      if (_EventListeners.Count == 0)
        return DemandResult.PlugInLoadSuppressed;

      ArrayList listeners = (ArrayList) _EventListeners[name];
      if (listeners != null)
      {
        foreach (PlugInAssembly assembly in listeners)
        {
          if (!assembly.Loaded)
          {
            Log.Enter(ImageType.TriggerEvent, "Demand loading {0} due \"{1}\" event...", Path.GetFileNameWithoutExtension(assembly.FileName), name);
            try
            {
              assembly.Load();
            }
            finally
            {
              Log.Exit();
            }
          }
        }
      }

      // Removing the entry means each event name triggers loads at most once, until
      // AddEventListener adds that name again.
      _EventListeners.Remove(name);
      return DemandResult.Successful;
    }

    /// <summary>
    /// DemandService and DemandTextCommand are shortcuts to Demand with a fixed DemandType.
    /// </summary>
    public DemandResult DemandService(string name)
    {
      return Demand(DemandType.Service, name);
    }

    public DemandResult DemandTextCommand(string name)
    {
      return Demand(DemandType.TextCommand, name);
    }

    /// <summary>
    /// Loads at most one assembly per call, and a user plug-in is considered only when no system
    /// plug-in was waiting for idle.
    /// </summary>
    public void TriggerIdle()
    {
      PlugInAssembly assembly = IdleLoadPlugIn(_SystemAssemblies);
      if (assembly == null)
        assembly = IdleLoadPlugIn(_PlugInAssemblies);
    }

    /// <summary>
    /// The list for a name is created on first use. The same assembly can be added twice;
    /// DemandEvent then skips the second entry because it is already loaded.
    /// </summary>
    internal void AddEventListener(string eventName, PlugInAssembly assembly)
    {
      ArrayList listeners = (ArrayList) _EventListeners[eventName];
      if (listeners == null)
      {
        listeners = new ArrayList();
        _EventListeners.Add(eventName, listeners);
      }

      listeners.Add(assembly);
    }
  }

  /// <summary>
  /// Static wrappers around the loader Log; the private constructor prevents instances.
  /// </summary>
  internal sealed class LogUtils
  {
    private LogUtils() { }

    public static void SendException(string message, Exception ex)
    {
      DevExpress.ZenmeRix.Diagnostics.Loader.Log.SendException(message, ex);
    }

    /// <summary>
    /// Logs "message: value" with the clock image, for example "Scan: 0.25".
    /// </summary>
    public static void SendTiming(string message, double value) 
    {
      DevExpress.ZenmeRix.Diagnostics.Loader.Log.SendMsg(ImageType.Clock, string.Format("{0}: {1}", message, value));
    }

    public static void SendWarning(string format, params Object[] args)
    {
      DevExpress.ZenmeRix.Diagnostics.Loader.Log.SendWarning(format, args);
    }
  }
}
