/*
 * Caches, for each section and item name, a boolean saying whether a demandable item triggers
 * loading, backed by one decoupled storage category. The table is filled from storage on first
 * access. Later lookups and updates change only the in-memory table, so StoreTable must be called
 * to persist them. Items with no stored value default to true, and that default is added to the
 * table the first time it is queried.
 */
using System.Collections;
using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.Win32;
namespace DevExpress.ZenmeRix.Loader {
	internal sealed class UserDemandableItemData {
		private static Hashtable _Table;
		private UserDemandableItemData(){}
		#region Private Properties
		/// <summary>
		/// _Table is assigned before LoadTable runs, so LoadTable's own use of Table reaches the
		/// new instance instead of recursing.
		/// </summary>
		private static Hashtable Table { get {
			if(_Table == null) {
				_Table = new Hashtable();
				LoadTable();
			}
			return _Table; } }
		#endregion
		#region Private Methods
		private static void AddTriggersLoadValue(string sectionName, string keyName, bool value) {
			Hashtable tableForSection = (Hashtable)Table[sectionName];
			if(tableForSection == null) {
				tableForSection = new Hashtable();
				Table.Add(sectionName, tableForSection);
			}
			tableForSection[keyName] = value;
		}
		private static void LoadTable() {
			HighPerformanceTimer timer = new HighPerformanceTimer();
			timer.Start();
			try {
				Table.Clear();
				using(DecoupledStorage Storage = new DecoupledStorage(Constants.STR_Category, "User DemandableItem Data")) {
					string[] sections = Storage.Sections;
					for(int i = 0; i < sections.Length; i++) {
						Hashtable sectionValues = new Hashtable();
						string[] keys = Storage.GetKeys(sections[i]);
						for(int j = 0; j < keys.Length; j++)
							sectionValues.Add(keys[j], Storage.ReadBoolean(sections[i], keys[j], true));  
						Table.Add(sections[i], sectionValues);
					}
				}
			}
			finally {
				// Timing is reported even when loading or storing throws.
				timer.Stop();
				LogUtils.SendTiming("User DemandableItem Data load time", timer.Duration);				
			}
		}
		#endregion
		#region Internal Methods
		internal static void StoreTable() {
			HighPerformanceTimer timer = new HighPerformanceTimer();
			timer.Start();
			try {
				using(DecoupledStorage Storage = new DecoupledStorage(Constants.STR_Category, "User DemandableItem Data")) {
					// Storage is cleared first so that it ends up holding exactly the sections and
					// keys in the table.
					Storage.Clear();
					foreach(string sectionName in Table.Keys) {
						Hashtable sectionData = (Hashtable)Table[sectionName];
						foreach(string keyName in sectionData.Keys)
							Storage.WriteBoolean(sectionName, keyName, (bool)sectionData[keyName]);
					}
				}
			}
			finally {
				timer.Stop();
				LogUtils.SendTiming("User DemandableItem Data store time", timer.Duration);					
			}
		}
		internal static bool GetTriggersLoadValue(DemandableItem item) {
			string sectionName = item.SectionName;
			string keyName = item.Name;
			Hashtable tableForSection = (Hashtable)Table[sectionName];
			// An unseen section or key is recorded as true, so a later StoreTable persists it.
			if(tableForSection == null) {
				AddTriggersLoadValue(sectionName, keyName, true);
				return true;
			}
			object storedValue = tableForSection[keyName];
			if(storedValue == null) {
				tableForSection[keyName] = true;
				return true;
			}
			return (bool)storedValue;
		}		
		internal static void SetTriggersLoadValue(DemandableItem item) {
			string sectionName = item.SectionName;
			string keyName = item.Name;
			bool value = item.TriggersLoad;
			Hashtable tableForSection = (Hashtable)Table[sectionName];
			if(tableForSection == null) {
				AddTriggersLoadValue(sectionName, keyName, value);
				return;
			}
			tableForSection[keyName] = value;
		}
		#endregion
	}
}
