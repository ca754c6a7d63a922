' Tool window plug-in with a title and a GUID attribute. Once base initialization has run, it
' attaches two empty handlers to its own show and hide events.
Imports System
Imports System.ComponentModel
Imports System.Runtime.InteropServices
Imports DevExpress.CodeRush.Core
Imports DevExpress.CodeRush.PlugInCore

Namespace %NAMESPACE%
    <Title("%TITLE%"), Guid("%GUID%")> _
    Public Class %CLASSNAME%
        Inherits ToolWindowPlugIn

        Public Sub New()
            CType(Me, ISupportInitialize).BeginInit()
            CType(Me, ISupportInitialize).EndInit()
        End Sub

        Public Overrides Sub InitializePlugIn()
            MyBase.InitializePlugIn()
            %BEGINEVENTS%
            ' WindowShow and WindowHide come from ToolWindowPlugIn, and both handlers take the
            ' (sender, EventArgs) shape these subscriptions require.
            AddHandler WindowShow, AddressOf WindowShown
            AddHandler WindowHide, AddressOf WindowHidden
        End Sub

        Private Sub WindowShown(ByVal sender As Object, ByVal e As EventArgs)
        End Sub

        Private Sub WindowHidden(ByVal sender As Object, ByVal e As EventArgs)
            %ENDEVENTS%
        End Sub
    End Class
End Namespace
