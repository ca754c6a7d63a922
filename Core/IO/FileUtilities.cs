using System.IO;

namespace DevExpress.ZenmeRix.IO
{
	public sealed class FileUtilities
	{
		private FileUtilities()
		{
		}

		// Copies the file into the stream and rewinds the stream for reading.
		public static void LoadStreamFromFile(string fileName, Stream stream)
		{
			using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				file.CopyTo(stream);
			stream.Position = 0;
		}

		// Writes the whole stream, from its start, to the file.
		public static void SaveStreamToFile(string fileName, Stream stream)
		{
			stream.Position = 0;
			using (FileStream file = new FileStream(fileName, FileMode.Create, FileAccess.Write))
				stream.CopyTo(file);
		}
	}
}
