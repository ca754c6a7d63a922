' Standard plug-in project whose assembly is titled with the project name and marked as a plug-in
' loaded at startup. PlugIn1 runs an empty ISupportInitialize begin/end pair, and its initialize
' and finalize overrides only call the base class.
Imports System
Imports System.ComponentModel
Imports System.Reflection
Imports DevExpress.CodeRush.Common
Imports DevExpress.CodeRush.Core
Imports DevExpress.CodeRush.PlugInCore

<Assembly: AssemblyTitle("$projectname$")> 
<Assembly: ZenmeRixAssembly("$projectname$", ZenmeRixAssemblyType.ZenmeRixPlugIn, PlugInLoadType.StartUp)> 

Namespace $safeprojectname$
    Public Class PlugIn1
        Inherits StandardPlugIn

        Public Sub New()
            CType(Me, ISupportInitialize).BeginInit()
            CType(Me, ISupportInitialize).EndInit()
        End Sub

        Public Overrides Sub InitializePlugIn()
            MyBase.InitializePlugIn()
        End Sub

        Public Overrides Sub FinalizePlugIn()
            MyBase.FinalizePlugIn()
        End Sub
    End Class
End Namespace
