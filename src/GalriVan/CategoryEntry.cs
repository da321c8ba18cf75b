using System.Text;

namespace GalriVan
{
	/// <summary>
	/// The category part of an indexed name's path, stored under its GuidNode as a 7-bit length
	/// and UTF-8 text.
	/// </summary>
	public class CategoryEntry
	{
		public string Category;

		public CategoryEntry(string category)
		{
			Category = category;
		}

		public void WriteTo(BlockWriter writer)
		{
			byte[] text = Encoding.UTF8.GetBytes(Category ?? "");
			writer.WriteCount(text.Length);
			writer.Write(text);
		}

		public static CategoryEntry Read(BlockReader reader)
		{
			return new CategoryEntry(Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadCount())));
		}
	}
}
