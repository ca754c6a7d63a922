' Options page whose category and page name come from two shared functions, so the overridden
' Category and PageName and the shared Storage property always use the same pair. Storage fetches
' the DecoupledStorage for that pair from CodeRush.Options and, being shared, needs no page
' instance.
Imports System
Imports System.ComponentModel
Imports DevExpress.CodeRush.Core

Namespace %NAMESPACE%
    <UserLevel(UserLevel.Novice)> _
    Public Class %CLASSNAME%
        Inherits OptionsPage

        Public Sub New()
            ' The begin/end pair is empty, so no properties are set between the two calls.
            CType(Me, ISupportInitialize).BeginInit()
            CType(Me, ISupportInitialize).EndInit()
        End Sub

        Public Shared Function GetCategory() As String
            Return "%CATEGORY%"
        End Function

        Public Shared Function GetPageName() As String
            Return "%PAGENAME%"
        End Function

        Public Shared ReadOnly Property Storage() As DecoupledStorage
            Get
                Return CodeRush.Options.GetStorage(GetCategory(), GetPageName())
            End Get
        End Property

        Public Overrides ReadOnly Property Category() As String
            Get
                Return GetCategory()
            End Get
        End Property

        Public Overrides ReadOnly Property PageName() As String
            Get
                Return GetPageName()
            End Get
        End Property
    End Class
End Namespace
