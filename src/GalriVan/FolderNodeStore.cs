using System.IO;

namespace GalriVan
{
	/// <summary>
	/// Keeps each block of the global index in its own file of a folder, named after its symbol
	/// and letter; a null block deletes the file.
	/// </summary>
	public class FolderNodeStore : NodeStore
	{
		public string Folder;

		public FolderNodeStore(string folder)
		{
			Folder = folder;
			Directory.CreateDirectory(folder);
		}

		private string BlockPath(char letter, char symbol)
		{
			return Path.Combine(Folder, "ix" + ((int)symbol).ToString("x2") + ((int)letter).ToString("x2") + ".blk");
		}

		public override void WriteBlock(object context, char letter, char symbol, byte[] data)
		{
			string path = BlockPath(letter, symbol);
			if (data == null)
				File.Delete(path);
			else
				File.WriteAllBytes(path, data);
			IsModified = true;
			Revision++;
		}

		public override byte[] ReadBlock(object context, char letter, char symbol)
		{
			string path = BlockPath(letter, symbol);
			return File.Exists(path) ? File.ReadAllBytes(path) : null;
		}
	}
}
