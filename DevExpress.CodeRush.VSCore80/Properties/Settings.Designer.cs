namespace DevExpress.CodeRush.Properties {
		internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
				static Settings m_Value;
				[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
				public static Settings Value {
					 get {
							if(m_Value == null) {
							  global::System.Threading.Monitor.Enter(m_SyncObject);
								try {
									if(m_Value == null) {
										m_Value = new Settings();
									}
								} finally { 
									global::System.Threading.Monitor.Exit(m_SyncObject);
								}    
							}
							return m_Value; 
					 }
				}
				public Settings() {
				}
				private static object m_SyncObject = new object();
		}
}
