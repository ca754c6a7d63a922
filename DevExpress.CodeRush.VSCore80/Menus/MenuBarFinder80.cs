/*
 * Maps each well-known menu or context-menu lookup of MenuBarFinder to a fixed command bar name
 * and resolves it through Manager.Menus.Bars. The DevExpress menu uses the name held in
 * Manager.DevExpressMenuName. The CommandBars collection passed to the constructor is checked for
 * null and stored, while the lookups themselves go through the manager.
 */
using System;

namespace DevExpress.CodeRush.Menus
{
    using VSCore;

    public class MenuBarFinder80 : MenuBarFinder
    {
        /// <summary>
        /// Command bar collection given at construction; it is never null.
        /// </summary>
        private Microsoft.VisualStudio.CommandBars.CommandBars _CommandBars;

        public MenuBarFinder80(Microsoft.VisualStudio.CommandBars.CommandBars bars)
        {
            if (bars == null)
                throw new ArgumentNullException("bars");

            _CommandBars = bars;
        }

        private Microsoft.VisualStudio.CommandBars.CommandBars CommandBars
        {
            get
            {
                return _CommandBars;
            }
        }

        protected override MenuBar GetMainMenu()
        {
            return Manager.Menus.Bars["MenuBar"];
        }
        protected override MenuBar GetFileMenu()
        {
            return Manager.Menus.Bars["File"];
        }
        protected override MenuBar GetEditMenu()
        {
            return Manager.Menus.Bars["Edit"];
        }
        protected override MenuBar GetToolsMenu()
        {
            return Manager.Menus.Bars["Tools"];
        }
        protected override MenuBar GetWindowMenu()
        {
            return Manager.Menus.Bars["Window"];
        }
        protected override MenuBar GetHelpMenu()
        {
            return Manager.Menus.Bars["Help"];
        }
        /// <summary>
        /// The code editor's context menu is the command bar named "Code Window".
        /// </summary>
        protected override MenuBar GetEditorContext()
        {
            return Manager.Menus.Bars["Code Window"];
        }
        protected override MenuBar GetProjectContext()
        {
            return Manager.Menus.Bars["Project"];
        }
        protected override MenuBar GetSolutionContext()
        {
            return Manager.Menus.Bars["Solution"];
        }
        protected override MenuBar GetDevExpress()
        {
            return Manager.Menus.Bars[Manager.DevExpressMenuName];
        }
    }
}
