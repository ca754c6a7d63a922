' Empty Windows form sized 400 by 300, captioned with its class name.
Imports System
Imports System.Windows.Forms

Namespace %NAMESPACE%
    Public Class %CLASSNAME%
        Inherits Form

        Public Sub New()
            InitializeComponent()
        End Sub

        Private Sub InitializeComponent()
            Me.SuspendLayout()
            Me.ClientSize = New System.Drawing.Size(400, 300)
            Me.Name = "%CLASSNAME%"
            Me.Text = "%CLASSNAME%"
            Me.ResumeLayout(False)
        End Sub
    End Class
End Namespace
