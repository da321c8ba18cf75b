using System;
using System.IO;
using System.IO.Compression;

namespace GarneVel
{
	/// <summary>
	/// Entry point of the binary format: an object to bytes and back through the descriptor of
	/// its class, optionally gzip-compressed.
	/// </summary>
	public static class ObjectSerializer
	{
		public static byte[] Serialize(object data, bool gzip)
		{
			byte[] bytes = ArrayComparer.Serialize(ClassDescriptor.Get(data.GetType()), data);
			if (!gzip)
				return bytes;
			MemoryStream ms = new MemoryStream();
			using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress, true))
				zip.Write(bytes, 0, bytes.Length);
			return ms.ToArray();
		}

		/// <summary>An empty stream still yields a new instance.</summary>
		public static T Deserialize<T>(Stream stream, bool gzip)
		{
			if (gzip)
				stream = new GZipStream(stream, CompressionMode.Decompress);
			T target = Activator.CreateInstance<T>();
			ObjectReader.Read(stream, ClassDescriptor.Get(typeof(T)), target);
			return target;
		}
	}
}
