namespace DevExpress.CodeRush.Core
{
	// Creates a new plug-in project in the IDE whose automation object (the DTE) DXCore hands it.
	public interface INewPlugInLauncher
	{
		void Launch(object automationObject);
	}
}
