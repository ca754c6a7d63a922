Imports System.Reflection
Imports DevExpress.CodeRush.Common

<Assembly: AssemblyTitle("%PROJECTNAME%")> 
<Assembly: AssemblyDescription("")> 
<Assembly: AssemblyProduct("%PROJECTNAME%")> 
<Assembly: AssemblyVersion("1.0.0.0")> 
<Assembly: ZenmeRixAssembly("%PROJECTNAME%", ZenmeRixAssemblyType.ZenmeRixPlugIn, PlugInLoadType.StartUp)> 
