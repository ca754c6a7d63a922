/*
 * Merges control entries from an embedded XML resource into the Visual Studio data-binding
 * controls file in the user's application-data folder. The constructor first copies an embedded
 * default file into place if none exists and loads it into a DataSet. For each DataType row it
 * then rebuilds the BindableControlInfo children. Embedded entries whose assembly column names an
 * application come first. They are followed by existing entries that lack "DevExpress" and whose
 * names aren't already taken. The old file is moved to a .bak copy before the merged set is
 * written back without schema.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Data;
using EnvDTE;
using EnvDTE80;

namespace ToolBoxCreator
{

	public class WinFormControlsCreator
	{

		ArrayList appNames;

		public WinFormControlsCreator(string[] args, ArrayList appNames) {
			CreateWinFormControlsFile();
			// Without a DataType table nothing is merged, backed up or rewritten.
			if (TypeTable == null) return;

			this.appNames = appNames;

			bool addDXEditors = true;
			foreach(string s in args) {
				// Any argument containing this text, even within a longer string, skips the
				// embedded entries.
				if(s.IndexOf("RemoveDXControls") >= 0) {
					addDXEditors = false;
					break;
				}
			}

			foreach(DataRow dr in TypeTable.Rows) {
				AddDXEditors(dr, addDXEditors);
			}

			// File.Move throws if the destination exists, so the previous backup is removed first.
			if(File.Exists(ControlsFileNameBak)) {
				File.Delete(ControlsFileNameBak);
			}
			File.Move(ControlsFileName, ControlsFileNameBak);
			EditorsDataSet.WriteXml(ControlsFileName, XmlWriteMode.IgnoreSchema);
		}

		string ControlsFilePath {
			get {
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					Path.Combine("Microsoft", "VisualStudio", "8.0", "DataBindingSetting"));
			}
		}
		string ControlsFileName {
			get { return Path.Combine(ControlsFilePath, "WinFormControls.xml"); }
		}
		string ControlsFileNameBak {
			get { return Path.Combine(ControlsFilePath, "WinFormControls.bak"); }
		}
		DataSet fieldEditorsDataSet;
		DataSet EditorsDataSet {
			get {
				if(fieldEditorsDataSet == null) {
					fieldEditorsDataSet = new DataSet();
					if(File.Exists(ControlsFileName))
						fieldEditorsDataSet.ReadXml(ControlsFileName);
				}
				return fieldEditorsDataSet;
			}
		}
		DataView fieldInfoDataView;
		DataView InfoDataView {
			get {
				if(fieldInfoDataView == null) {
					fieldInfoDataView = EditorsDataSet.DefaultViewManager.CreateDataView(InfoTable);
				}
				return fieldInfoDataView;
			}
		}

		DataTable TypeTable {
			get { return EditorsDataSet.Tables["DataType"]; }
		}
		DataTable InfoTable {
			get { return EditorsDataSet.Tables["BindableControlInfo"]; }
		}
		DataRelation InfoRelation {
			// The first relation is used as the link from DataType rows to their control-info
			// rows.
			get { return EditorsDataSet.Relations[0]; }
		}

		DataSet fieldEditorsDataSetDX;
		DataSet EditorsDataSetDX {
			get {
				if(fieldEditorsDataSetDX == null) {
					fieldEditorsDataSetDX = new DataSet();
					Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ToolBoxCreator.dxControls.xml");
					fieldEditorsDataSetDX.ReadXml(stream);
				}
				return fieldEditorsDataSetDX;
			}
		}
		DataTable TypeTableDX {
			get { return EditorsDataSetDX.Tables["DataType"]; }
		}
		DataRelation InfoRelationDX {
			get { return EditorsDataSetDX.Relations[0]; }
		}

		/// <summary>
		/// Compares name with column 0 of each collected row; an element that is not an object
		/// array counts as a match.
		/// </summary>
		private bool ContainsText(ArrayList arr, string name) {
			for(int i = 0; i < arr.Count; i++) {
				object[] values = arr[i] as object[];
				if(values == null)
					return true;
				if(name.Equals(values[0]))
					return true;
			}
			return false;
		}
		/// <summary>
		/// Returns the children of the first embedded type whose Name equals key, or null when none
		/// matches.
		/// </summary>
		private DataRow[] GetRowsByKey(string key) {
			foreach(DataRow dr in this.TypeTableDX.Rows) {
				if(key.Equals(dr["Name"])) {
					return dr.GetChildRows(InfoRelationDX);
				}
			}
			return null;
		}
		private void AddDXEditorsFromSource(ArrayList arr, string key, object rowKey) {
			DataRow[] dataRows = GetRowsByKey(key);
			if(dataRows == null) return;
			for(int i = 0; i < dataRows.Length; i++) {
				// Cloning leaves the embedded row intact; column 3 is set to the target
				// DataType_Id so the copy attaches to the current type.
				object[] values = dataRows[i].ItemArray.Clone() as object[];
				values.SetValue(rowKey, 3);
				if(CheckAssembly(values[2])) {
					arr.Add(values);
				}
			}
		}

		private bool CheckAssembly(object obj) {
			if(obj != null) {
				string objStr = obj.ToString();
				foreach(object app in appNames) {
					// A match at index 0 is not counted, e.g. app "App" in "App.dll" gives 0 and
					// false, but in "My.App" gives 3 and true.
					if(app != null && objStr.IndexOf(app.ToString()) > 0) return true;
				}
			}
			return false;
		}


		private void AddDXEditors(DataRow currentRow, bool addEditors) {
			if(currentRow == null) return;
			object rowKey = currentRow["DataType_Id"];
			ArrayList arr = new ArrayList();
			if(addEditors) {
				AddDXEditorsFromSource(arr,
					currentRow["Name"].ToString(),
					rowKey);
			}
			// Every existing child is deleted; the survivors are re-added after the embedded
			// entries, so embedded ones come first.
			DataRow[] drs = currentRow.GetChildRows(InfoRelation);
			for(int i = 0; i < drs.Length; i++) {
				if(drs[i].ItemArray[1].ToString().IndexOf("DevExpress") == -1 &&
					!ContainsText(arr, drs[i].ItemArray[0].ToString())) {
					arr.Add(drs[i].ItemArray);
				}
				drs[i].Delete();
			}
			for(int i = 0; i < arr.Count; i++) {
				InfoTable.Rows.Add((object[])arr[i]);
			}
		}

		private void CreateWinFormControlsFile() {
			if(!Directory.Exists(this.ControlsFilePath))
				Directory.CreateDirectory(this.ControlsFilePath);

			if(!File.Exists(this.ControlsFileName)) {
				using(Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ToolBoxCreator.WinFormControls.xml")) {
					// The whole resource is read into memory, and CreateNew throws if the file
					// appears meanwhile.
					int length = (int)stream.Length;
					using(BinaryReader reader = new BinaryReader(stream)) {
						Byte[] bytes = reader.ReadBytes(length);
						using(FileStream fileStream = new FileStream(ControlsFileName, FileMode.CreateNew))
						using(BinaryWriter writer = new BinaryWriter(fileStream)) {
							writer.Write(bytes);
						}
					}
				}
			}
		}

	}
}
