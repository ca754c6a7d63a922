' Empty context menu named after its class; the second constructor first adds the menu to the
' given container.
Imports System
Imports System.ComponentModel
Imports System.Windows.Forms

Namespace %NAMESPACE%
    Public Class %CLASSNAME%
        Inherits ContextMenuStrip

        Public Sub New()
            InitializeComponent()
        End Sub

        Public Sub New(ByVal container As IContainer)
            container.Add(Me)
            InitializeComponent()
        End Sub

        Private Sub InitializeComponent()
            Me.Name = "%CLASSNAME%"
        End Sub
    End Class
End Namespace
