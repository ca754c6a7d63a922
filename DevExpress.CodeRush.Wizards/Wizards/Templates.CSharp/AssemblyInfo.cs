using System.Reflection;
using DevExpress.CodeRush.Common;

[assembly: AssemblyTitle("%PROJECTNAME%")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyProduct("%PROJECTNAME%")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: ZenmeRixAssembly("%PROJECTNAME%", ZenmeRixAssemblyType.ZenmeRixPlugIn, PlugInLoadType.StartUp)]
