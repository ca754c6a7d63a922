using DevExpress.CodeRush.Common;

[assembly: ZenmeRixAssembly("Message Log", ZenmeRixAssemblyType.ZenmeRixPlugIn, PlugInLoadType.StartUp)]
[assembly: ZenmeRixAuthorizedAssembly(LoadAuthorization.DXOnly)]
