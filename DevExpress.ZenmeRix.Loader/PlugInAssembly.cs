/*
 * Wraps one plug-in assembly file for the loader: it resolves and loads the file, sorts its
 * concrete types into plug-ins, options pages, tool windows and view panes, registers them with
 * CodeRush, and on Unload finalizes the plug-in instances it created. Data read from assembly
 * attributes is cached in fields guarded by validity flags, so properties either compute it lazily
 * once the assembly is loaded or take it straight from a saved XML profile. Load re-profiles when
 * the file's size or write time differs from the stored values. StoreToXml writes elements in
 * exactly the order LoadFromXml reads them. State moves from Unloaded to Loading to Loaded, then
 * through Unloading back to Unloaded, and the owning collection is notified after each completed
 * load or unload.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Xml;

using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Win32;
using DevExpress.CodeRush.Core;
using DevExpress.ZenmeRix.Diagnostics.Loader;

namespace DevExpress.ZenmeRix.Loader {
    using CodeRush = DevExpress.CodeRush.Core.CodeRush;
    public class PlugInAssembly : IPlugInAssembly, IXmlStorable {
        /// <summary>
        /// Short aliases for the results Load returns; only the two early exits in Load use them,
        /// and the later paths name the enum members directly.
        /// </summary>
        private const PlugInLoadResult
            ALREADY_LOADED = PlugInLoadResult.AlreadyLoaded,
            ALREADY_LOADING = PlugInLoadResult.AlreadyLoading,
            DOES_NOT_EXIST = PlugInLoadResult.DoesNotExist,
            INVALID_PLUGIN = PlugInLoadResult.InvalidPlugIn,
            FAILURE = PlugInLoadResult.Failure,
            SUCCESS = PlugInLoadResult.Success,
            UNAUTHORIZED = PlugInLoadResult.Unauthorized;

        /// <summary>
        /// Resolves file names to paths, keeps the expired, future and evaluation assembly lists,
        /// hands out the user-data storage and records event listeners.
        /// </summary>
        private LoaderEngine _Loader;
        /// <summary>
        /// Set through SetCollection; Load removes a non-plug-in assembly from it and notifies it
        /// after each successful load or unload.
        /// </summary>
        private PlugInAssemblyCollection _Collection;
        private PlugInState _State = PlugInState.Unloaded;
        /// <summary>
        /// Cached load type; once _LoadTypeValid is true the value comes from here, and StoreToXml
        /// writes it back to user-data storage.
        /// </summary>
        private PlugInLoadType _LoadType;
        private bool _LoadTypeValid = false;
        /// <summary>
        /// When true, Load re-reads the file's size and time, drops cached attribute data and
        /// demandable items, and marks this assembly as the one being profiled while its types are
        /// loaded and registered.
        /// </summary>
        private bool _ProfileOnLoad;
        private EvaluationStatus _EvaluationStatus;
        /// <summary>
        /// Created on first access through the DemandableItems property.
        /// </summary>
        private DemandableItemTable _DemandableItems;

        private string _FileName;
        /// <summary>
        /// Write time and size recorded at the last profile; AssemblyChanged compares them with the
        /// file on disk.
        /// </summary>
        private DateTime _FileLastWriteTime;
        private long _FileSize;
        /// <summary>
        /// Duration of the last LoadAssembly call, or the value restored from the profile.
        /// </summary>
        private double _LoadTime;
        private string _Name;
        private string _UpdateLinkText;
        private string _UpdateLinkURL;
        private ZenmeRixAssemblyType _AssemblyType;
        private DateTime _StartDate;
        private DateTime _ExpirationDate;
        private PlugInLoadType _DefaultLoadType;
        private string _AssemblyTitle;
        private string _AssemblyDescription;
        private string _AssemblyProduct;
        private string _AssemblyCompany;
        private string _AssemblyCopyright;
        private string _AssemblyTrademark;
        private string _AssemblyCulture;
        private string _AssemblyVersion;
        /// <summary>
        /// The three flags guard the lazily computed groups: evaluation status, the
        /// ZenmeRix/CodeRush attribute values, and the standard assembly attributes.
        /// </summary>
        private bool _EvaluationStatusValid;
        private bool _ZenmeRixAssemblyFieldsValid;
        private bool _AssemblyFieldsValid;

        // By calling Load(), the following will be populated.
        private Assembly _Assembly;
        /// <summary>
        /// Start as empty arrays so the public properties and Unload never see null before Load
        /// runs.
        /// </summary>
        private Type[] _PlugInTypes = new Type[0];
        private Type[] _OptionsPageTypes = new Type[0];
        private Type[] _ToolWindowTypes = new Type[0];
        private Type[] _ViewPaneTypes = new Type[0];
        private IPlugIn[] _PlugIns = new IPlugIn[0];

        /// <summary>
        /// Shared by both public constructors; every instance needs a loader because almost every
        /// path calls into it.
        /// </summary>
        private PlugInAssembly(LoaderEngine loader) {
            if (loader == null)
                throw new ArgumentNullException("loader");

            _Loader = loader;
        }
        /// <summary>
        /// Restores a profiled assembly; _ProfileOnLoad stays false unless LoadFromXml fails, so
        /// the stored data is reused until the file changes.
        /// </summary>
        public PlugInAssembly(LoaderEngine loader, XmlReader reader, string version) : this(loader) {
            LoadFromXml(reader, version);
        }
        /// <summary>
        /// Builds an unprofiled entry; with nothing cached, _ProfileOnLoad is set so the first Load
        /// gathers file and attribute data.
        /// </summary>
        public PlugInAssembly(LoaderEngine loader, string fileName)
            : this(loader) {
            if (fileName == null)
                throw new ArgumentNullException("fileName");
            if (fileName.Length == 0)
                throw new ArgumentException("fileName cannot be empty.", "fileName");

            _FileName = fileName;
            _ProfileOnLoad = true;
        }

        #region Private Methods
        /// <summary>
        /// Looks the interface up by full name with case ignored, so a type passes if it or a base
        /// type implements an interface with that name.
        /// </summary>
        private bool ImplementsInterface(Type type, Type interfaceType) {
            if (type == null)
                throw new ArgumentNullException("type");
            if (interfaceType == null)
                throw new ArgumentNullException("interfaceType");

            Type interfaceImplemented = type.GetInterface(interfaceType.FullName, true);
            return interfaceImplemented != null;
        }
        /// <summary>
        /// DeclaredOnly means the static method must be declared on the type itself; an inherited
        /// one does not count. Name matching ignores case. Overloads with the same name make
        /// GetMethod throw AmbiguousMatchException, which reaches the caller.
        /// </summary>
        private bool HasPublicStaticMethod(Type type, string methodName) {
            MemberInfo memberInfo = type.GetMethod(methodName, BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public);
            return memberInfo != null;
        }
        private object GetCustomAttribute(Type attributeType) {
            return GetCustomAttribute(_Assembly, attributeType);
        }
        /// <summary>
        /// Reads attributes applied directly to the assembly and returns the first match; null when
        /// either argument is null or none is applied.
        /// </summary>
        private object GetCustomAttribute(Assembly assembly, Type attributeType) {
            if (assembly == null || attributeType == null)
                return null;

            object[] attributes = assembly.GetCustomAttributes(attributeType, false);
            if (attributes == null || attributes.Length == 0)
                return null;

            return attributes[0];
        }
        /// <summary>
        /// Only concrete classes derived, at any depth, from ViewPaneBase qualify; IsSubclassOf is
        /// false for ViewPaneBase itself.
        /// </summary>
        private bool IsViewPane(Type type) {
            if (type == null)
                throw new ArgumentNullException("type");

            if (type.IsAbstract)
                return false;

            if (!type.IsSubclassOf(typeof(DevExpress.CodeRush.Core.ViewPaneBase)))
                return false;

            return true;
        }
        /// <summary>
        /// A concrete OptionsPage subclass qualifies only if it declares both static GetCategory
        /// and GetPageName methods itself.
        /// </summary>
        private bool IsOptionsPage(Type type) {
            if (type == null)
                throw new ArgumentNullException("type");

            if (type.IsAbstract)
                return false;

            if (!type.IsSubclassOf(typeof(DevExpress.CodeRush.Core.OptionsPage)))
                return false;

            // Check for required methods
            if (!HasPublicStaticMethod(type, "GetCategory"))
                return false;
            if (!HasPublicStaticMethod(type, "GetPageName"))
                return false;

            return true;
        }
        /// <summary>
        /// Any concrete type implementing IPlugIn qualifies, which also covers tool-window
        /// plug-ins; LoadTypes tests those first.
        /// </summary>
        private bool IsStandardPlugIn(Type type) {
            if (type == null)
                throw new ArgumentNullException("type");

            if (type.IsAbstract)
                return false;

            if (!ImplementsInterface(type, typeof(IPlugIn)))
                return false;

            return true;
        }
        private bool IsToolWindowPlugIn(Type type) {
            if (type == null)
                throw new ArgumentNullException("type");

            if (type.IsAbstract)
                return false;

            if (!ImplementsInterface(type, typeof(DevExpress.CodeRush.Core.IToolWindowPlugIn)))
                return false;

            return true;
        }
        /// <summary>
        /// Copies the list into a typed array in list order; an empty list gives an empty array.
        /// </summary>
        private Type[] ArrayListToTypeArray(ArrayList list) {
            if (list == null)
                throw new ArgumentNullException("list");

            Type[] result = new Type[list.Count];
            list.CopyTo(result);
            return result;
        }
        /// <summary>
        /// Resets every attribute-derived field to its default before reading, so an assembly
        /// without the attributes still yields empty strings, Library type, MinValue dates and
        /// LoadStart.
        /// </summary>
        private void CalculateZenmeRixAssemblyFields() {
            _Name = String.Empty;
            _UpdateLinkText = String.Empty;
            _UpdateLinkURL = String.Empty;

            _AssemblyType = ZenmeRixAssemblyType.Library;
            _StartDate = DateTime.MinValue;
            _ExpirationDate = DateTime.MinValue;
            _DefaultLoadType = PlugInLoadType.LoadStart;

            // Returns without setting the valid flag, so before Load the defaults are rebuilt on
            // every access, and the first access after _Assembly is set reads the real attributes.
            if (_Assembly == null) {
                return;
            }


            // The ZenmeRix attribute wins when both are present. The CodeRush attribute has no
            // default load type, so _DefaultLoadType stays LoadStart on that branch.
            if (_Assembly.IsDefined(typeof(ZenmeRixAssemblyAttribute), false)) {
                ZenmeRixAssemblyAttribute attribute = GetCustomAttribute(typeof(ZenmeRixAssemblyAttribute)) as ZenmeRixAssemblyAttribute;
                if (attribute == null) {
                    return;
                }
                _Name = attribute.Name;
                _UpdateLinkText = attribute.UpdateLinkText;
                _UpdateLinkURL = attribute.UpdateURL;
                _AssemblyType = attribute.Type;
                _StartDate = attribute.StartDate;
                _ExpirationDate = attribute.ExpirationDate;
                _DefaultLoadType = attribute.DefaultLoadType;
            } else if (_Assembly.IsDefined(typeof(CodeRushAssemblyAttribute), false)) {
                CodeRushAssemblyAttribute attribute = GetCustomAttribute(typeof(CodeRushAssemblyAttribute)) as CodeRushAssemblyAttribute;
                if (attribute == null) {
                    return;
                }
                _Name = attribute.Name;
                _UpdateLinkText = attribute.UpdateLinkText;
                _UpdateLinkURL = attribute.UpdateURL;
                _AssemblyType = attribute.AssemblyType;
                _StartDate = attribute.StartDate;
                _ExpirationDate = attribute.ExpirationDate;
            }
            // Also reached when neither attribute is applied, which caches the Library type;
            // IsPlugIn then rejects the assembly.
            _ZenmeRixAssemblyFieldsValid = true;
        }
        /// <summary>
        /// Same reset-then-read pattern as CalculateZenmeRixAssemblyFields; an attribute that is
        /// not applied leaves its field as an empty string.
        /// </summary>
        private void CalculateAssemblyFields() {
            _AssemblyTitle = String.Empty;
            _AssemblyDescription = String.Empty;
            _AssemblyProduct = String.Empty;
            _AssemblyCompany = String.Empty;
            _AssemblyCopyright = String.Empty;
            _AssemblyTrademark = String.Empty;
            _AssemblyCulture = String.Empty;
            _AssemblyVersion = String.Empty;

            if (_Assembly == null) {
                return;
            }

            AssemblyTitleAttribute title = GetCustomAttribute(typeof(AssemblyTitleAttribute)) as AssemblyTitleAttribute;
            if (title != null) {
                _AssemblyTitle = title.Title;
            }
            AssemblyDescriptionAttribute description = GetCustomAttribute(typeof(AssemblyDescriptionAttribute)) as AssemblyDescriptionAttribute;
            if (description != null) {
                _AssemblyDescription = description.Description;
            }
            AssemblyProductAttribute product = GetCustomAttribute(typeof(AssemblyProductAttribute)) as AssemblyProductAttribute;
            if (product != null) {
                _AssemblyProduct = product.Product;
            }
            AssemblyCompanyAttribute company = GetCustomAttribute(typeof(AssemblyCompanyAttribute)) as AssemblyCompanyAttribute;
            if (company != null) {
                _AssemblyCompany = company.Company;
            }
            AssemblyCopyrightAttribute copyright = GetCustomAttribute(typeof(AssemblyCopyrightAttribute)) as AssemblyCopyrightAttribute;
            if (copyright != null) {
                _AssemblyCopyright = copyright.Copyright;
            }
            AssemblyTrademarkAttribute trademark = GetCustomAttribute(typeof(AssemblyTrademarkAttribute)) as AssemblyTrademarkAttribute;
            if (trademark != null) {
                _AssemblyTrademark = trademark.Trademark;
            }
            AssemblyCultureAttribute culture = GetCustomAttribute(typeof(AssemblyCultureAttribute)) as AssemblyCultureAttribute;
            if (culture != null) {
                _AssemblyCulture = culture.Culture;
            }
            AssemblyVersionAttribute version = GetCustomAttribute(typeof(AssemblyVersionAttribute)) as AssemblyVersionAttribute;
            if (version != null) {
                _AssemblyVersion = version.Version;
            }
            _AssemblyFieldsValid = true;
        }
        /// <summary>
        /// Either attribute is enough; callers must pass a non-null assembly.
        /// </summary>
        private bool HasZenmeRixAssemblyAttribute(Assembly assembly) {
            if (assembly == null)
                throw new ArgumentNullException("assembly");

            if (assembly.IsDefined(typeof(ZenmeRixAssemblyAttribute), false)) {
                return true;
            }
            if (assembly.IsDefined(typeof(CodeRushAssemblyAttribute), false)) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Builds eight "Label: value" lines; reading the properties triggers
        /// CalculateAssemblyFields if the cache is invalid.
        /// </summary>
        private string[] GetAssemblyInfo() {
            string[] result = new string[8];
            result[0] = "Title: " + this.AssemblyTitle;
            result[1] = "Description: " + this.AssemblyDescription;
            result[2] = "Product: " + this.AssemblyProduct;
            result[3] = "Company: " + this.AssemblyCompany;
            result[4] = "Copyright: " + this.AssemblyCopyright;
            result[5] = "Trademark: " + this.AssemblyTrademark;
            result[6] = "Culture: " + this.AssemblyCulture;
            result[7] = "Version: " + this.AssemblyVersion;
            return result;
        }
        /// <summary>
        /// Each page is registered on its own, so one that throws is logged and the loop carries on
        /// with the rest.
        /// </summary>
        private void RegisterOptionsPages() {
            for (int i = 0; i < _OptionsPageTypes.Length; i++) {
                Type optionsPageType = _OptionsPageTypes[i];
                try {
                    CodeRush.Options.Register(optionsPageType);
                } catch (Exception e) {
                    Log.SendException(string.Format("Exception raised while registering options page: {0}", optionsPageType.Name), e);
                }
                Log.SendMsg(ImageType.Options, "Options page registered: {0}", optionsPageType.Name);
            }

        }
        private void RegisterToolWindows() {
            for (int i = 0; i < _ToolWindowTypes.Length; i++) {
                Type toolWindowType = _ToolWindowTypes[i];
                try {
                    CodeRush.ToolWindows.Register(toolWindowType);
                } catch (Exception e) {
                    Log.SendException(string.Format("Exception raised while registering tool window: {0}", toolWindowType.Name), e);
                }
                Log.SendMsg(ImageType.Plug_in, "Tool window registered: {0}", toolWindowType.Name);
            }
        }
        /// <summary>
        /// Creates each plug-in through its public parameterless constructor. Only instances that
        /// were created end up in _PlugIns, kept in type order, which Unload walks backwards. A
        /// type that throws on construction is logged and skipped.
        /// </summary>
        private void RegisterPlugIns() {
            ArrayList resultAsList = new ArrayList();
            for (int i = 0; i < _PlugInTypes.Length; i++) {
                Type currentPlugInType = _PlugInTypes[i];
                try {
                    IPlugIn currentPlugIn = (IPlugIn)Activator.CreateInstance(currentPlugInType);
                    resultAsList.Add(currentPlugIn);
                } catch (Exception e) {
                    Log.SendException(string.Format("Exception raised while registering plug-in: {0}", currentPlugInType.Name), e);
                }
                Log.SendMsg(ImageType.User, "Plug-in registered: {0}", currentPlugInType.Name);
            }
            _PlugIns = new IPlugIn[resultAsList.Count];
            resultAsList.CopyTo(_PlugIns);
        }
        private void RegisterViewPanes() {
            for (int i = 0; i < _ViewPaneTypes.Length; i++) {
                Type viewPaneType = _ViewPaneTypes[i];
                try {
                    CodeRush.ViewPane.Register(viewPaneType);
                } catch (Exception e) {
                    Log.SendException(string.Format("Exception raised while registering ViewPane: {0}", viewPaneType.Name), e);
                }
                Log.SendMsg(ImageType.Exception, "ViewPane registered: {0}", viewPaneType.Name);
            }
        }
        /// <summary>
        /// View panes, options pages and tool windows are registered before any plug-in instance is
        /// created.
        /// </summary>
        private void RegisterAll() {
            RegisterViewPanes();
            RegisterOptionsPages();
            RegisterToolWindows();
            RegisterPlugIns();
        }
        /// <summary>
        /// Besides answering, records the assembly in a loader list. Expired and Future block
        /// loading. Valid allows it and records it as an evaluation assembly. Any other status,
        /// such as NotCopy or Unknown, allows it without recording anything.
        /// </summary>
        private bool IsLoadablePlugIn() {
            switch (EvaluationStatus) {
                case EvaluationStatus.Expired:
                    _Loader.ExpiredAssemblies.Add(this);
                    return false;
                case EvaluationStatus.Future:
                    _Loader.FutureAssemblies.Add(this);
                    return false;
                case EvaluationStatus.Valid:
                    _Loader.EvaluationAssemblies.Add(this);
                    break;
            }
            return true;
        }
        /// <summary>
        /// Reading AssemblyType may run CalculateZenmeRixAssemblyFields; the Library default and
        /// any other type return false.
        /// </summary>
        private bool IsPlugIn() {
            return (AssemblyType == ZenmeRixAssemblyType.CodeRushPlugIn || AssemblyType == ZenmeRixAssemblyType.ZenmeRixPlugIn);
        }
        /// <summary>
        /// MinValue on a date means that bound is open. Example: StartDate tomorrow and
        /// ExpirationDate next year pass the outer test but fail the inner one; the expiration is
        /// not past, and the start is later than now, so the result is Future. With StartDate unset
        /// and ExpirationDate yesterday, the window test fails and the result is Expired.
        /// </summary>
        private EvaluationStatus GetEvaluationStatus() {
            if (!HasZenmeRixAssemblyAttribute(_Assembly)) {
                return EvaluationStatus.NotCopy;
            }
            if (ExpirationDate == DateTime.MinValue && StartDate == DateTime.MinValue) {
                return EvaluationStatus.NotCopy;
            }
            if (ExpirationDate == DateTime.MinValue || ExpirationDate >= DateTime.Now) {
                if (StartDate == DateTime.MinValue || StartDate <= DateTime.Now) {
                    return EvaluationStatus.Valid;
                }
            }
            if (ExpirationDate < DateTime.Now) {
                return EvaluationStatus.Expired;
            }
            if (StartDate > DateTime.Now) {
                return EvaluationStatus.Future;
            } else {
                return EvaluationStatus.Unknown;
            }

        }
        /// <summary>
        /// Needs Load to have set _Assembly first. Each type goes into at most one list, and the
        /// first test that matches wins, in the order tool window, options page, standard plug-in,
        /// view pane. A tool window that also implements IPlugIn is therefore never created as a
        /// plain plug-in.
        /// </summary>
        private void LoadTypes() {
            if (_Assembly == null)
                throw new InvalidOperationException("PlugInAssembly.LoadTypes called but Assembly was never loaded.");

            HighPerformanceTimer hpt = new HighPerformanceTimer();
            Log.Enter("Loading types...");
            try {
                hpt.Start();
                ArrayList pluginClasses = new ArrayList();
                ArrayList optionsPageClasses = new ArrayList();
                ArrayList toolWindowClasses = new ArrayList();
                ArrayList viewPaneClasses = new ArrayList();
                // If enumeration or a test throws, the exception is logged, and the types
                // collected so far are still published below.
                try {
                    Type[] types = _Assembly.GetTypes();
                    foreach (Type type in types) {
                        if (IsToolWindowPlugIn(type)) {
                            toolWindowClasses.Add(type);
                            continue;
                        }
                        if (IsOptionsPage(type)) {
                            optionsPageClasses.Add(type);
                            continue;
                        }

                        if (IsStandardPlugIn(type)) {
                            pluginClasses.Add(type);
                            continue;
                        }
                        if (IsViewPane(type)) {
                            viewPaneClasses.Add(type);
                            continue;
                        }
                    }
                } catch (Exception e) {
                    Log.SendException("Exception raised while loading types", e);
                }
                _PlugInTypes = ArrayListToTypeArray(pluginClasses);
                _OptionsPageTypes = ArrayListToTypeArray(optionsPageClasses);
                _ToolWindowTypes = ArrayListToTypeArray(toolWindowClasses);
                _ViewPaneTypes = ArrayListToTypeArray(viewPaneClasses);
            } finally {
                hpt.Stop();
                Log.Exit("Loading types... (Time: {0})", hpt.Duration);
            }
        }
        /// <summary>
        /// All state changes go through here; Loaded, Loading, Unloaded and Unloading are read
        /// straight from _State.
        /// </summary>
        private void ChangeState(PlugInState newState) {
            _State = newState;
        }
        #endregion

        #region Protected Members
        /// <summary>
        /// Lets the owning collection attach itself; Load and Unload report to whatever is set
        /// here.
        /// </summary>
        protected internal virtual void SetCollection(PlugInAssemblyCollection collection) {
            _Collection = collection;
        }
        internal void SetProfileOnLoad(bool value) {
            _ProfileOnLoad = value;
        }
        #endregion

        /// <summary>
        /// Times the load into _LoadTime on every exit path, failure included. Any exception from
        /// LoadFrom or the authorization check is logged and returned as Failure rather than
        /// thrown.
        /// </summary>
        private PlugInLoadResult LoadAssembly(string path, out Assembly loadedAssembly) {
            loadedAssembly = null;

            HighPerformanceTimer hpt = new HighPerformanceTimer();
            hpt.Start();
            ZenmeRixAuthorizedAssemblyAttribute attribute;
            try {
                loadedAssembly = Assembly.LoadFrom(path);
                // The authorization attribute is checked only when the loader is limited to DX
                // plug-ins.
                if (_Loader.LoadDXPlugInsOnly) {
                    attribute = GetCustomAttribute(loadedAssembly, typeof(ZenmeRixAuthorizedAssemblyAttribute)) as ZenmeRixAuthorizedAssemblyAttribute;
                    if (attribute == null || attribute.Authorization == LoadAuthorization.All) {
                        LogUtils.SendWarning("Attempted to load \"{0}\" but it is not authorized.", _Name);
                        return PlugInLoadResult.Unauthorized;
                    }
                }
                return PlugInLoadResult.Success;
            } catch (Exception e) {
                LogUtils.SendException(string.Format("Exception occurred while attempting to load assembly at \"{0}\".", path), e);
                return PlugInLoadResult.Failure;
            } finally {
                hpt.Stop();
                _LoadTime = hpt.Duration;
                LogUtils.SendTiming("Assembly load time", _LoadTime);
            }
        }

        #region Public Members
        /// <summary>
        /// Walks the whole load: state guard, path resolution, assembly load, optional
        /// re-profiling, plug-in and evaluation checks, then type discovery and registration. Every
        /// early exit sets the state back to Unloaded.
        /// </summary>
        public PlugInLoadResult Load() {
            if (Loaded) {
                LogUtils.SendWarning("Attempted to load \"{0}\" but it is already loaded.", _Name);
                return ALREADY_LOADED;
            }

            if (Loading) {
                LogUtils.SendWarning("Attempted to load \"{0}\" but it is already loading.", _Name);
                return ALREADY_LOADING;
            }
            // Setting Loading before any work means a re-entrant call during loading returns
            // AlreadyLoading instead of starting a second load.
            ChangeState(PlugInState.Loading);
            try {
                string resolvedFileName;

                if (!_Loader.FindPlugIn(_FileName, out resolvedFileName)) {
                    LogUtils.SendWarning("Cannot load \"{0}\" because it could not be found.", _FileName);
                    ChangeState(PlugInState.Unloaded);
                    return PlugInLoadResult.DoesNotExist;
                }

                // The idle timer stays off for the whole assembly load and registration; the
                // matching finally resumes it on every exit path inside.
                CodeRush.DisableIdleTimer();
                try {

                    // The out argument writes _Assembly directly, so the lazy properties see the
                    // new assembly from here on.
                    PlugInLoadResult loadAssemblyResult = LoadAssembly(resolvedFileName, out _Assembly);
                    if (loadAssemblyResult != PlugInLoadResult.Success) {
                        ChangeState(PlugInState.Unloaded);
                        return loadAssemblyResult;
                    }

                    // A file whose size or write time differs from the profile forces re-profiling
                    // even for an entry restored from XML.
                    if (this.AssemblyChanged)
                        _ProfileOnLoad = true;

                    // Clearing the three flags makes the next property reads take their data from
                    // the freshly loaded assembly instead of the profile.
                    if (_ProfileOnLoad) {
                        FileInfo fileInfo = new FileInfo(resolvedFileName);
                        _FileLastWriteTime = fileInfo.LastWriteTime;
                        _FileSize = fileInfo.Length;
                        _ZenmeRixAssemblyFieldsValid = false;
                        _AssemblyFieldsValid = false;
                        _EvaluationStatusValid = false;
                        this.DemandableItems.Clear();
                    }

                    // If the attribute cache was just cleared, this recomputes it from the
                    // assembly. A non-plug-in is dropped from _Collection, which is used without a
                    // null check here, so SetCollection is expected to have run.
                    if (!IsPlugIn()) {
                        this.DemandableItems.Clear();
                        _Collection.Remove(this);
                        ChangeState(PlugInState.Unloaded);
                        return PlugInLoadResult.InvalidPlugIn;
                    }

                    // Expired and Future assemblies skip type loading and registration, yet still
                    // reach the Loaded state below with no plug-ins.
                    if (IsLoadablePlugIn()) {
                        if (_ProfileOnLoad) {
                            // The profiling marker covers only type discovery and registration,
                            // and the finally clears it even when those throw.
                            _Loader.SetProfilingAssembly(this);
                        }
                        try {
                            LoadTypes();
                            RegisterAll();
                        } finally {
                            if (_ProfileOnLoad) {
                                _Loader.SetProfilingAssembly(null);
                            }
                        }
                    }
                    ChangeState(PlugInState.Loaded);
                    if (_Collection != null)
                        _Collection.PlugInLoaded();
                    return PlugInLoadResult.Success;
                } finally {
                    CodeRush.ResumeIdleTimer();
                }
            } catch (Exception e) {
                ChangeState(PlugInState.Unloaded);
                throw e;
            }
        }

        /// <summary>
        /// Finalizes every created plug-in and empties _PlugIns. A call while Unloaded or Loading
        /// does nothing, and a call while Unloading only logs a warning.
        /// </summary>
        public void Unload() {
            if (Unloading) {
                LogUtils.SendWarning("Attempted to unload \"{0}\" but it is already unloading.", _Name);
                return;
            }

            if (!this.Loaded) return;
            ChangeState(PlugInState.Unloading);

            // Finalizes in reverse creation order. One plug-in that throws is logged and does not
            // stop the others.
            for (int i = _PlugIns.Length - 1; i >= 0; i--) {
                try {
                    _PlugIns[i].FinalizePlugIn();
                } catch (Exception e) {
                    LogUtils.SendException(string.Format("Problem finalizing plug-in: {0}", _Name), e);
                }
            }
            // An empty array keeps a later Load from finding instances that are already finalized.
            _PlugIns = new IPlugIn[0];
            ChangeState(PlugInState.Unloaded);
            if (_Collection != null)
                _Collection.PlugInUnloaded();
        }

        /// <summary>
        /// Gives the bare file name, with folder and extension removed; the same key is used for
        /// the user-data entries.
        /// </summary>
        public override string ToString() {
            return Path.GetFileNameWithoutExtension(_FileName);
        }
        #endregion

        #region Public Properties
        public Assembly Assembly {
            get { return _Assembly; }
        }
        public Type[] PlugInTypes {
            get { return _PlugInTypes; }
        }
        public Type[] OptionsPageTypes {
            get { return _OptionsPageTypes; }
        }
        public Type[] ToolWindowTypes {
            get { return _ToolWindowTypes; }
        }
        public IPlugIn[] PlugIns {
            get { return _PlugIns; }
        }
        public Type[] ViewPaneTypes {
            get { return _ViewPaneTypes; }
        }
        public bool NeedsProfiling {
            get { return _ProfileOnLoad; }
        }
        /// <summary>
        /// Created on demand so both constructors and LoadFromXml can rely on it being present.
        /// </summary>
        public DemandableItemTable DemandableItems {
            get {
                if (_DemandableItems == null)
                    _DemandableItems = new DemandableItemTable(this);
                return _DemandableItems;
            }
        }
        IDemandableItemTable IPlugInAssembly.DemandableItems {
            get { return this.DemandableItems; }
        }
        /// <summary>
        /// False when the file cannot be found. Write times are compared by their default string
        /// form, so a difference too small to change that text is missed, while any size change
        /// counts.
        /// </summary>
        public bool AssemblyChanged {
            get {
                string resolvedFileName;
                if (!_Loader.FindPlugIn(_FileName, out resolvedFileName)) return false;
                FileInfo currentFileInfo = new FileInfo(resolvedFileName);
                return (this._FileLastWriteTime.ToString() != currentFileInfo.LastWriteTime.ToString() || this._FileSize != currentFileInfo.Length);
            }
        }
        public bool ExistsOnDisk {
            get {
                string resolvedFileName;
                return _Loader.FindPlugIn(_FileName, out resolvedFileName);
            }
        }

        /// <summary>
        /// The getter reads user-data storage once, falling back to the default load type, then
        /// caches the result. The setter only caches the value and marks it valid, and StoreToXml
        /// later persists it.
        /// </summary>
        public PlugInLoadType LoadType {
            get {
                if (!_LoadTypeValid) {
                    _LoadType = ReadLoadType();
                    _LoadTypeValid = true;
                }
                return _LoadType;
            }
            set {
                if (_LoadType == value)
                    return;
                _LoadType = value;
                _LoadTypeValid = true;
            }
        }
        public bool Loaded {
            get { return _State == PlugInState.Loaded; }
        }
        public bool Loading {
            get { return _State == PlugInState.Loading; }
        }
        public bool Unloaded {
            get { return _State == PlugInState.Unloaded; }
        }
        public bool Unloading {
            get { return _State == PlugInState.Unloading; }
        }
        public PlugInState State {
            get { return _State; }
        }

        // Independent
        public string FileName {
            get { return _FileName; }
        }
        // Dependent on Assembly being loaded
        public EvaluationStatus EvaluationStatus {
            get {
                if (!_EvaluationStatusValid) {
                    _EvaluationStatus = GetEvaluationStatus();
                    _EvaluationStatusValid = true;
                }
                return _EvaluationStatus;
            }
        }
        public string Name {
            // This property and the six after it share one cache, so the first read of any of them
            // fills all seven fields.
            get {
                if (!_ZenmeRixAssemblyFieldsValid)
                    CalculateZenmeRixAssemblyFields();
                return _Name;
            }
        }
        public string UpdateLinkText {
            get {
                if (!_ZenmeRixAssemblyFieldsValid)
                    CalculateZenmeRixAssemblyFields();
                return _UpdateLinkText;
            }
        }
        public string UpdateLinkURL {
            get {
                if (!_ZenmeRixAssemblyFieldsValid)
                    CalculateZenmeRixAssemblyFields();
                return _UpdateLinkURL;
            }
        }
        public ZenmeRixAssemblyType AssemblyType {
            get {
                if (!_ZenmeRixAssemblyFieldsValid)
                    CalculateZenmeRixAssemblyFields();
                return _AssemblyType;
            }
        }
        public DateTime StartDate {
            get {
                if (!_ZenmeRixAssemblyFieldsValid)
                    CalculateZenmeRixAssemblyFields();
                return _StartDate;
            }
        }
        public DateTime ExpirationDate {
            get {
                if (!_ZenmeRixAssemblyFieldsValid)
                    CalculateZenmeRixAssemblyFields();
                return _ExpirationDate;
            }
        }
        public PlugInLoadType DefaultLoadType {
            get {
                if (!_ZenmeRixAssemblyFieldsValid)
                    CalculateZenmeRixAssemblyFields();
                return _DefaultLoadType;
            }
        }
        public string AssemblyTitle {
            // The eight Assembly* properties share one cache filled by CalculateAssemblyFields.
            get {
                if (!_AssemblyFieldsValid)
                    CalculateAssemblyFields();
                return _AssemblyTitle;
            }
        }
        public string AssemblyDescription {
            get {
                if (!_AssemblyFieldsValid)
                    CalculateAssemblyFields();
                return _AssemblyDescription;
            }
        }
        public string AssemblyProduct {
            get {
                if (!_AssemblyFieldsValid)
                    CalculateAssemblyFields();
                return _AssemblyProduct;
            }
        }
        public string AssemblyCompany {
            get {
                if (!_AssemblyFieldsValid)
                    CalculateAssemblyFields();
                return _AssemblyCompany;
            }
        }
        public string AssemblyCopyright {
            get {
                if (!_AssemblyFieldsValid)
                    CalculateAssemblyFields();
                return _AssemblyCopyright;
            }
        }
        public string AssemblyTrademark {
            get {
                if (!_AssemblyFieldsValid)
                    CalculateAssemblyFields();
                return _AssemblyTrademark;
            }
        }
        public string AssemblyCulture {
            get {
                if (!_AssemblyFieldsValid)
                    CalculateAssemblyFields();
                return _AssemblyCulture;
            }
        }
        public string AssemblyVersion {
            get {
                if (!_AssemblyFieldsValid)
                    CalculateAssemblyFields();
                return _AssemblyVersion;
            }
        }
        /// <summary>
        /// Measures only the Assembly.LoadFrom call and the authorization check in LoadAssembly,
        /// not type discovery or registration.
        /// </summary>
        public double LoadTime {
            get { return _LoadTime; }
        }
        #endregion

        #region VS.NET UserData

        /// <summary>
        /// The entry is keyed by the bare file name. It falls back to the _DefaultLoadType field as
        /// it stands, without going through the DefaultLoadType property, so no lazy calculation
        /// runs here. The storage is always released, even when reading fails.
        /// </summary>
        private PlugInLoadType ReadLoadType() {
            DecoupledStorage storage = _Loader.GetPlugInUserDataStorage();
            try {
                return (PlugInLoadType)storage.ReadEnum(Path.GetFileNameWithoutExtension(_FileName), "LoadType", typeof(PlugInLoadType), _DefaultLoadType);
            } finally {
                _Loader.ReleasePlugInUserDataStorage();
            }
        }
        /// <summary>
        /// Writes under the same key ReadLoadType uses and releases the storage in the finally.
        /// </summary>
        private void WriteLoadType() {
            DecoupledStorage storage = _Loader.GetPlugInUserDataStorage();
            try {
                storage.WriteEnum(Path.GetFileNameWithoutExtension(_FileName), "LoadType", _LoadType);
            } finally {
                _Loader.ReleasePlugInUserDataStorage();
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Writes one "plugin" element. LoadFromXml reads the elements strictly in this order, so
        /// adding or moving one here requires the same change there.
        /// </summary>
        public void StoreToXml(XmlWriter writer, string version) {
            if (writer == null)
                throw new ArgumentNullException("writer");

            // useUserOverride false keeps user regional settings out of the patterns, so
            // LoadFromXml can ParseExact with the same culture.
            CultureInfo neutralCulture = new CultureInfo("en-US", false);
            writer.WriteStartElement("plugin");
            writer.WriteElementString("file_name", _FileName);
            writer.WriteElementString("last_write_time", _FileLastWriteTime.ToString(neutralCulture.DateTimeFormat.FullDateTimePattern, neutralCulture));
            // Formatted with the current culture, matching the double.Parse in LoadFromXml.
            writer.WriteElementString("load_time", _LoadTime.ToString());
            writer.WriteElementString("file_size", Convert.ToString(_FileSize));
            // The load type goes to user-data storage, not into this XML, and only once it has
            // been read or set.
            if (_LoadTypeValid) {
                WriteLoadType();
            }

            // These reads may compute attribute data. If the assembly is not loaded and the caches
            // are invalid, defaults are written.
            writer.WriteElementString("name", this.Name);
            writer.WriteElementString("update_link_text", this.UpdateLinkText);
            writer.WriteElementString("update_link_url", this.UpdateLinkURL);
            writer.WriteElementString("assembly_type", this.AssemblyType.ToString());
            // The short date pattern drops the time of day, so only the date of StartDate and
            // ExpirationDate survives a round trip.
            writer.WriteElementString("start_date", this.StartDate.ToString(neutralCulture.DateTimeFormat.ShortDatePattern, neutralCulture));
            writer.WriteElementString("expiration_date", this.ExpirationDate.ToString(neutralCulture.DateTimeFormat.ShortDatePattern, neutralCulture));
            writer.WriteElementString("default_load_type", this.DefaultLoadType.ToString());
            writer.WriteElementString("assembly_title", this.AssemblyTitle);
            writer.WriteElementString("assembly_description", this.AssemblyDescription);
            writer.WriteElementString("assembly_product", this.AssemblyProduct);
            writer.WriteElementString("assembly_company", this.AssemblyCompany);
            writer.WriteElementString("assembly_copyright", this.AssemblyCopyright);
            writer.WriteElementString("assembly_trademark", this.AssemblyTrademark);
            writer.WriteElementString("assembly_culture", this.AssemblyCulture);
            writer.WriteElementString("assembly_version", this.AssemblyVersion);

            // Demandable items are nested inside the plugin element, so the end element must come
            // after them.
            this.DemandableItems.StoreToXml(writer, version);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes with the default format version.
        /// </summary>
        public void StoreToXml(XmlWriter writer) {
            StoreToXml(writer, Constants.DEFAULT_Version);
        }
        /// <summary>
        /// Reads each element by name in the same order StoreToXml writes them. Any mismatch or
        /// parse error is logged and caught below, and never reaches the caller.
        /// </summary>
        public void LoadFromXml(XmlReader reader, string version) {
            if (reader == null)
                throw new ArgumentNullException("reader");
            try {
                CultureInfo neutralCulture = new CultureInfo("en-US", false);
                reader.ReadStartElement("plugin");
                _FileName = reader.ReadElementString("file_name");
                // ParseExact fails unless the text matches the en-US full pattern exactly, which
                // sends the whole read to the catch.
                _FileLastWriteTime = DateTime.ParseExact(reader.ReadElementString("last_write_time"), neutralCulture.DateTimeFormat.FullDateTimePattern, neutralCulture);
                _LoadTime = double.Parse(reader.ReadElementString("load_time"));
                _FileSize = Convert.ToInt64(reader.ReadElementString("file_size"));

                _Name = reader.ReadElementString("name");
                _UpdateLinkText = reader.ReadElementString("update_link_text");
                _UpdateLinkURL = reader.ReadElementString("update_link_url");
                _AssemblyType = (ZenmeRixAssemblyType)Enum.Parse(typeof(ZenmeRixAssemblyType), reader.ReadElementString("assembly_type"), true);
                _StartDate = DateTime.ParseExact(reader.ReadElementString("start_date"), neutralCulture.DateTimeFormat.ShortDatePattern, neutralCulture);
                _ExpirationDate = DateTime.ParseExact(reader.ReadElementString("expiration_date"), neutralCulture.DateTimeFormat.ShortDatePattern, neutralCulture);
                _DefaultLoadType = (PlugInLoadType)Enum.Parse(typeof(PlugInLoadType), reader.ReadElementString("default_load_type"), true);
                _AssemblyTitle = reader.ReadElementString("assembly_title");
                _AssemblyDescription = reader.ReadElementString("assembly_description");
                _AssemblyProduct = reader.ReadElementString("assembly_product");
                _AssemblyCompany = reader.ReadElementString("assembly_company");
                _AssemblyCopyright = reader.ReadElementString("assembly_copyright");
                _AssemblyTrademark = reader.ReadElementString("assembly_trademark");
                _AssemblyCulture = reader.ReadElementString("assembly_culture");
                _AssemblyVersion = reader.ReadElementString("assembly_version");

                this.DemandableItems.LoadFromXml(reader, version);
                reader.ReadEndElement();
                // Marking both caches valid lets the properties return profiled values without
                // loading the assembly. Evaluation status is not stored and is computed after
                // Load.
                _ZenmeRixAssemblyFieldsValid = true;
                _AssemblyFieldsValid = true;


                // For each event on the assembly, add the event to the loader.
                DemandableItem[] events = DemandableItems[DemandType.DemandableEvent];
                // Listeners are registered only when the file can still be found, and only for
                // events whose items trigger a load, so the loader can load this assembly when one
                // of those events fires.
                if (ExistsOnDisk) {
                    foreach (DemandableItem item in events) {
                        if (item.TriggersLoad) {
                            _Loader.AddEventListener(item.Name, this);
                        }
                    }
                }
            } catch (Exception e){
                // After a failed read, the caches and demandable items are dropped and
                // _ProfileOnLoad is set, so the next Load takes everything from the assembly
                // itself.
                Log.SendException(string.Format("Could not load {0} from plug-in profile", _FileName), e);
                _ZenmeRixAssemblyFieldsValid = false;
                _AssemblyFieldsValid = false;
                _EvaluationStatusValid = false;
                this.DemandableItems.Clear();
                _ProfileOnLoad = true;
            }
        }


        /// <summary>
        /// Reads with the default format version, matching the single-argument StoreToXml.
        /// </summary>
        public void LoadFromXml(XmlReader reader) {
            LoadFromXml(reader, Constants.DEFAULT_Version);
        }
        #endregion
    }
}
