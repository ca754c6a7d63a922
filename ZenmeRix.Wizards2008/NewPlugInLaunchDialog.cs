/*
 * Builds its whole layout in code: rows of radio buttons, captioned fields at fixed heights and
 * two buttons. The properties read the controls after the dialog closes, and SolutionPath and
 * ProjectPath combine them into folders. The name box keeps the solution name in step as it
 * changes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EnvDTE80;

namespace DevExpress.ZenmeRix.Wizards80 {
    // Asks for the new plug-in project: its type, language, name and location, and whether it goes in a new
    // solution or in the one that is open.
    public class NewPlugInLaunchDialog : Form {
        private RadioButton rbStandard;
        private RadioButton rbToolWindow;
        private ComboBox cbLanguage;
        private TextBox tbName;
        private TextBox tbLocation;
        private RadioButton rbNewSolution;
        private RadioButton rbCurrentSolution;
        private TextBox tbSolutionName;
        /// <summary>
        /// Folder of the open solution; stays null when no solution with a file is open, and then
        /// the open-solution choice is disabled.
        /// </summary>
        private string _CurrentSolutionPath;

        public NewPlugInLaunchDialog(DTE2 dte, IWin32Window owner) {
            Text = "New DXCore Plug-in";
            ClientSize = new Size(420, 250);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            // Both share the row at y 10, so AddRadio gives them one panel; they exclude each
            // other but not the solution pair at y 140.
            rbStandard = AddRadio("&Standard plug-in", 10, 10, 190);
            rbStandard.Checked = true;
            rbToolWindow = AddRadio("&Tool window plug-in", 210, 10, 190);
            cbLanguage = new ComboBox();
            cbLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            cbLanguage.Items.AddRange(new object[] { "C#", "Visual Basic" });
            cbLanguage.SelectedIndex = 0;
            AddField("&Language:", cbLanguage, 45);
            tbName = new TextBox();
            tbName.Text = "CR_PlugIn1";
            // Hooked up after the default text is set, since tbSolutionName is still null here;
            // each later edit overwrites whatever solution name was typed.
            tbName.TextChanged += delegate { tbSolutionName.Text = tbName.Text; };
            AddField("&Name:", tbName, 75);
            tbLocation = new TextBox();
            // Defaults to Visual Studio 2008\Projects under the user's documents folder.
            tbLocation.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Visual Studio 2008" + Path.DirectorySeparatorChar + "Projects");
            AddField("L&ocation:", tbLocation, 105);
            rbNewSolution = AddRadio("Create &new solution", 10, 140, 190);
            rbNewSolution.Checked = true;
            rbCurrentSolution = AddRadio("&Add to the open solution", 210, 140, 190);
            if (dte.Solution.IsOpen && dte.Solution.FileName.Length > 0)
                _CurrentSolutionPath = Path.GetDirectoryName(dte.Solution.FileName);
            else
                rbCurrentSolution.Enabled = false;
            tbSolutionName = new TextBox();
            tbSolutionName.Text = tbName.Text;
            // The solution name can be edited only for a new solution.
            rbNewSolution.CheckedChanged += delegate { tbSolutionName.Enabled = rbNewSolution.Checked; };
            AddField("Solution na&me:", tbSolutionName, 170);
            Button ok = AddButton("OK", 250, DialogResult.OK);
            AcceptButton = ok;
            CancelButton = AddButton("Cancel", 335, DialogResult.Cancel);
        }

        // Each row of choices is a group of its own.
        private RadioButton AddRadio(string text, int x, int y, int width) {
            // Looks for a panel already at this height; the first radio of a row makes a
            // full-width panel 25 pixels high, and each radio's x is then relative to that panel.
            Panel row = null;
            foreach (Control control in Controls)
                if (control is Panel && control.Top == y)
                    row = (Panel)control;
            if (row == null) {
                row = new Panel();
                row.Bounds = new Rectangle(0, y, ClientSize.Width, 25);
                Controls.Add(row);
            }
            RadioButton radio = new RadioButton();
            radio.Text = text;
            radio.Location = new Point(x, 0);
            radio.Width = width;
            row.Controls.Add(radio);
            return radio;
        }
        /// <summary>
        /// The label sits 3 pixels lower to line up with the control's text; the control spans x
        /// 110 to 410, 10 pixels short of the form's 420-pixel width.
        /// </summary>
        private void AddField(string caption, Control control, int y) {
            Label label = new Label();
            label.Text = caption;
            label.Location = new Point(10, y + 3);
            label.Width = 100;
            control.Location = new Point(110, y);
            control.Width = 300;
            Controls.Add(label);
            Controls.Add(control);
        }
        private Button AddButton(string text, int x, DialogResult result) {
            Button button = new Button();
            button.Text = text;
            button.Location = new Point(x, 212);
            button.DialogResult = result;
            Controls.Add(button);
            return button;
        }

        public string ProjectName {
            get { return tbName.Text.Trim(); }
        }
        public bool CreateNewSolution {
            get { return rbNewSolution.Checked; }
        }
        public string SolutionName {
            get { return tbSolutionName.Text.Trim(); }
        }
        // A new solution gets its own folder in the location; the open one stays where it is.
        public string SolutionPath {
            get { return CreateNewSolution ? Path.Combine(tbLocation.Text, SolutionName) : _CurrentSolutionPath; }
        }
        /// <summary>
        /// For example, location C:\Dev, solution name Tools and name CR_PlugIn1 give
        /// C:\Dev\Tools\CR_PlugIn1; with the open solution, the project folder goes under that
        /// solution's folder.
        /// </summary>
        public string ProjectPath {
            get { return Path.Combine(SolutionPath, ProjectName); }
        }
        /// <summary>
        /// The chosen enum value, passed on as an int.
        /// </summary>
        public int PlugInType {
            get { return rbToolWindow.Checked ? (int)Wizards80.PlugInType.ToolWindow : (int)Wizards80.PlugInType.Standard; }
        }
        // As Visual Studio names the languages of its project templates.
        public string Language {
            get { return cbLanguage.SelectedIndex == 1 ? "VisualBasic" : "CSharp"; }
        }
    }
}
