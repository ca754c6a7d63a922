/*
 * Registers wizards with the IDE through template files. A DTE instance (running or newly created)
 * supplies the template folder. CreateVSZFile writes a .vsz text file there naming the wizard's
 * ProgId and an optional language parameter. AdjustVSDIRFile adds or replaces a pipe-separated
 * line for it in a .vsdir file. Unregistration deletes the .vsz and removes that line, so both
 * sides must build the same .vsdir entry name. ReadFile and WriteFile do the whole-file line I/O
 * these steps share.
 */
using System;
using System.IO;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EnvDTE;
using VSLangProj;

namespace DevExpress.CodeRush.Wizards.Helpers
{
	[ComVisible( false )]
	sealed class Files
	{
		private Files()
		{
		}

		/// <summary>
		/// First tries the already running instance; any failure there counts as none found.
		/// Otherwise it creates a new instance, using a type named in the application settings
		/// under the ProgID key ahead of the ProgID lookup, and returns null if no type is found.
		/// </summary>
		public static DTE GetDTEObject( string aDTEProgID )
		{
			object lActiveObject;
			try
			{
				lActiveObject = Marshal.GetActiveObject( aDTEProgID );
			}
			catch
			{
				lActiveObject = null;
			}

			if ( lActiveObject != null )
				return ( DTE )lActiveObject;

			Type lType = Type.GetType( System.Configuration.ConfigurationManager.AppSettings[ aDTEProgID ] ?? "" ) ?? Type.GetTypeFromProgID( aDTEProgID );
			if ( lType == null )
				return null;

			lActiveObject = Activator.CreateInstance( lType );
			if ( lActiveObject == null )
				return null;

			return ( DTE )lActiveObject;
		}

		/// <summary>
		/// Project templates and project item templates come from different Solution calls for the
		/// same template kind.
		/// </summary>
		public static string GetTemplatePath( DTE aApplicationObject, bool aProject, string aTemplateKind )
		{
			if ( aProject )
				return aApplicationObject.Solution.get_TemplatePath( aTemplateKind );
			else
				return aApplicationObject.Solution.ProjectItemsTemplatePath( aTemplateKind );
		}

		/// <summary>
		/// For example, FormDesignerItemWizard maps to "CR.FormDesignerItemWizard.vsz".
		/// </summary>
		public static string GetVSZFileName( Type aType )
		{
			return "CR." + aType.Name + ".vsz";
		}

		/// <summary>
		/// Project entries go into CodeRush.vsdir at the template root, and item entries go two
		/// folders deeper. That subfolder is spelled "Local Project Items" for "Basic" and
		/// "LocalProjectItems" for every other language.
		/// </summary>
		public static string GetVSDIRFileName( bool aProject, string language )
		{
			if ( aProject )
				return "CodeRush.vsdir";
			else
			{
                switch ( language )
                {
                    case "Basic": return Path.Combine( "Local Project Items", "CodeRush", "CodeRush.vsdir" );
                    default: return Path.Combine( "LocalProjectItems", "CodeRush", "CodeRush.vsdir" );
                }
			}
		}

		/// <summary>
		/// Lines are matched by prefix on the entry name. The first match is replaced in place,
		/// otherwise a new line is appended. The whole file is then rewritten, so a missing file
		/// ends up holding just this one line.
		/// </summary>
		public static void AdjustVSDIRFile( string aVSDIRFileName, string aVSZName, string aClassId,
											string aNameResId, int aSortPriority, string aDescriptionResId,
											string aSatelliteDll, string aIconResId, int aFlags, 
											string aSuggestedBaseNameResId )
		{
			StringCollection lFile = ReadFile( aVSDIRFileName );

			bool lFound = false;
			for ( int i = 0; i < lFile.Count; i++ )
			{
				if ( lFile[ i ].StartsWith( aVSZName ) )
				{
					lFile[ i ] = string.Format( "{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}", aVSZName,
												aClassId, aNameResId, aSortPriority, aDescriptionResId,
												aSatelliteDll, aIconResId, aFlags, aSuggestedBaseNameResId );

					lFound = true;
					break;
				}
			}

			if ( !lFound )
			{
				lFile.Add( string.Format( "{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}", aVSZName,
												aClassId, aNameResId, aSortPriority, aDescriptionResId,
												aSatelliteDll, aIconResId, aFlags, aSuggestedBaseNameResId ) );
			}

			WriteFile( aVSDIRFileName, lFile );
		}

		/// <summary>
		/// Removes only the first line starting with the entry name. The file is rewritten even
		/// when nothing matched.
		/// </summary>
		public static void DeleteFromVSDIRFile( string aVSDIRFileName, string aVSZName )
		{
			StringCollection lFile = ReadFile( aVSDIRFileName );

			for ( int i = 0; i < lFile.Count; i++ )
			{
				if ( lFile[i].StartsWith( aVSZName ) )
				{
					lFile.RemoveAt( i );
					break;
				}
			}
		
			WriteFile( aVSDIRFileName, lFile );	
		}

		/// <summary>
		/// Overwrites any existing .vsz. The type must carry a ProgIdAttribute because element 0 is
		/// read unchecked. The Param line is written only for a non-empty language. The method
		/// returns the bare file name, not the full path.
		/// </summary>
		public static string CreateVSZFile( Type aType, string aTemplatePath, string language )
		{
			string lVSZName = GetVSZFileName( aType );
			string lVSZFileName = Path.Combine( aTemplatePath, lVSZName );

			using ( StreamWriter lWriter = new StreamWriter( lVSZFileName ) )
			{
				object[] lProgAttr = aType.GetCustomAttributes( typeof( ProgIdAttribute ), false );
				ProgIdAttribute lProgAttribute = ( ProgIdAttribute )lProgAttr[ 0 ];

				lWriter.WriteLine( "VSWIZARD 7.0" );
				lWriter.WriteLine( "Wizard=" + lProgAttribute.Value );
                if ( language != null && language != string.Empty )
                    lWriter.WriteLine( "Param=" + language );
				lWriter.Flush();
            }

			return lVSZName;
		}

		/// <summary>
		/// Does nothing if no DTE can be obtained. Otherwise it writes the .vsz, creates the .vsdir
		/// folder if needed, then adds or updates the entry.
		/// </summary>
		public static void RegisterVSZFile( string aDTEProgID, Type aType, bool aProject, string aTemplateKind,
											string aClassId, string aNameResId, int aSortPriority, 
											string aDescriptionResId, string aIconResId, int aFlags, 
											string aSuggestedBaseNameResId, string language )
		{
			DTE lDTE = GetDTEObject( aDTEProgID );
			if ( lDTE == null )
				return;

			string lTemplatePath = GetTemplatePath( lDTE, aProject, aTemplateKind );
			string lVSZName = CreateVSZFile( aType, lTemplatePath, language );
			string lVSDIRFullName = Path.Combine( lTemplatePath, GetVSDIRFileName( aProject, language ) );
			string lPath = Path.GetDirectoryName( lVSDIRFullName );

			if ( !Directory.Exists( lPath ) )
				Directory.CreateDirectory( lPath );

			string lVSDIREntryName;
			// An item .vsdir sits two folders below the template path, so its entry climbs back
			// with ..\..\ to reach the .vsz.
			if ( aProject )
				lVSDIREntryName = lVSZName;
			else
				lVSDIREntryName = @"..\..\" + lVSZName;

			// The satellite resource DLL is expected in Wizards\1033 next to the wizard's own
			// assembly.
			AdjustVSDIRFile( lVSDIRFullName, lVSDIREntryName, aClassId, aNameResId, aSortPriority, 
							 aDescriptionResId, 
							 Path.Combine( Path.GetDirectoryName( aType.Assembly.Location ), "Wizards", "1033", "DevExpress.CodeRush.WizardUI.dll" ), aIconResId, 
							 aFlags, aSuggestedBaseNameResId );
		}
		
		/// <summary>
		/// Rebuilds the same .vsz name and .vsdir entry form as RegisterVSZFile so the delete finds
		/// the line registration wrote.
		/// </summary>
		public static void UnregisterVSZFile( string aDTEProgID, Type aType, bool aProject, string aTemplateKind, string language )
		{
			DTE lDTE = GetDTEObject( aDTEProgID );
			if ( lDTE == null )
				return;

			string lTemplatePath = GetTemplatePath( lDTE, aProject, aTemplateKind );
			string lVSZName = GetVSZFileName( aType );
			string lVSZFileName = Path.Combine( lTemplatePath, lVSZName );
			string lVSDIRFileName = Path.Combine( lTemplatePath, GetVSDIRFileName( aProject, language ) );

			File.Delete( lVSZFileName );

			if ( aProject )
				DeleteFromVSDIRFile( lVSDIRFileName, lVSZName );
			else
				DeleteFromVSDIRFile( lVSDIRFileName, @"..\..\" + lVSZName );
		}

		/// <summary>
		/// A missing file yields an empty collection instead of an error.
		/// </summary>
		public static StringCollection ReadFile( string aFileName )
		{
			StringCollection lStrings = new StringCollection();

			if ( !File.Exists( aFileName ) )
				return lStrings;

			using ( StreamReader sr = new StreamReader( aFileName ) )
			{
				string Line;

				while ( ( Line = sr.ReadLine() ) != null )
					lStrings.Add( Line );
			}

			return lStrings;
		}

		/// <summary>
		/// Replaces the file's whole content with the given lines.
		/// </summary>
		public static void WriteFile( string aFileName, StringCollection aStrings )
		{
			using ( StreamWriter lWriter = new StreamWriter( aFileName ) )
			{
				for ( int i = 0; i < aStrings.Count; i++ )
					lWriter.WriteLine( aStrings[ i ] );

				lWriter.Flush();
			}
		}
	}
}
