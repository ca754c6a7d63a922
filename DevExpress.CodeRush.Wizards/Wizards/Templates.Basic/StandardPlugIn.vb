' Minimal plug-in: the constructor runs an empty ISupportInitialize begin/end pair, and
' InitializePlugIn and FinalizePlugIn only call the base-class versions.
Imports System
Imports System.ComponentModel
Imports DevExpress.CodeRush.Core
Imports DevExpress.CodeRush.PlugInCore

Namespace %NAMESPACE%
    Public Class %CLASSNAME%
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
