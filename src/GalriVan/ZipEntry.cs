/*
 * Represents one zip entry on both the read and the write side of an archive. Reading runs
 * ReadCentralDirectoryEntry, then ReadFromStream, which seeks to the local header, skips it and
 * loads the still-compressed bytes or a StreamWindow slice. Decompress runs lazily when DataStream
 * or OpenReadStream is first used, and GetOverflowStream may swap a four-byte payload for an entry
 * in a sibling archive file. Writing runs Write, which emits a local header with provisional CRC
 * and sizes, streams the data stored or deflated into a seekable output, then seeks back to patch
 * them; WriteCentralDirectoryHeader later reuses the offset and values Write recorded. While
 * mIsCompressed is true the input stream holds bytes in archive form, and WriteData copies them
 * unchanged.
 */
using System;
using System.Text;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using SQZip;

namespace GalriVan
{
	public class ZipEntry
		: IDisposable
	{
		#region Constructors

		/// <summary>
		/// Used when reading an archive; every entry field is filled in later by
		/// ReadCentralDirectoryEntry and ReadFromStream.
		/// </summary>
		internal ZipEntry(ZipContainer container)
		{
			mContainer = container;
		}

		/// <summary>
		/// Creates an entry for writing from a caller-supplied stream; with ownsStream true the
		/// entry closes that stream in ReleaseStream or when decompression replaces it. Method and
		/// level keep their field defaults, Deflated and Normal.
		/// </summary>
		public ZipEntry(ZipContainer container, string fileName, Stream inputStream, bool ownsStream, FileAttributes attributes)
			: this(container)
		{
			mFileName = fileName;
			mOwnsStream = ownsStream;
			mInputStream = inputStream;
			mExternalAttributes = (int)attributes;
				
			// Determine the file name character encoding when writing
			if (RequiresUnicode(mFileName))
			{
				mFlags |= GeneralPurposeBitFlags.Unicode;
			}
		}

		#endregion

		#region Destructor

		/// <summary>
		/// Dispose suppresses this finalizer only when it actually releases something, that is
		/// while a file name is still set.
		/// </summary>
		~ZipEntry()
		{
			Dispose();
		}
		#endregion

		#region Properties

		#region File Properties

		#region public bool IsCompressed

		public // Boolean - (IsCompressed)
		bool IsCompressed { 
			get { 
				return mIsCompressed; 
			} 
		}
		#endregion

		#region public long CompressedSize

		public // Int64 - (CompressedSize)
		long CompressedSize { 
			get { 
				return mCompressedSize; 
			} 
		}
		#endregion

		#region public CompressionLevel Level

		/// <summary>
		/// Changing the level of an entry still in archive form inflates it first, so WriteData no
		/// longer copies the old compressed bytes as they are; assigning the current level does
		/// nothing.
		/// </summary>
		public CompressionLevel Level {
			get { return this.mLevel; }
			set { 
				if (this.mLevel != value) {
					if (this.mIsCompressed)
						Decompress ();
					this.mLevel = value; 
				} 
			}
		}
		#endregion

		#region public CompressionMethod Method

		public // method - (CompressionMethod)
		CompressionMethod Method { 
			get { 
				return mMethod; 
			} 
			set { 
				mMethod = value; 
			} 
		}
		#endregion

		#region public bool OwnsStream

		public bool OwnsStream {
			get { return mOwnsStream; }
		}
		#endregion

		#region public uint Crc

		/// <summary>
		/// For read entries this is the value from the central directory; for written entries
		/// WriteData sets it while streaming the data.
		/// </summary>
		[CLSCompliant(false)]
		public // UInt32 - (CRC)
		uint Crc {
			get { return mCrc; }
		}
		#endregion

		#region public Stream DataStream

		/// <summary>
		/// Inflates on first access, then checks for overflow content; the result replaces the
		/// entry's input stream, so later reads get the same object, which may belong to another
		/// archive. OpenReadStream also hands back that archive.
		/// </summary>
		public Stream DataStream {
			get {
				if (mInputStream == null)
					return null;

				if (mIsCompressed)
					Decompress ();

				ZipArchive overflowArchive;
				mInputStream = GetOverflowStream (mInputStream, out overflowArchive);
				return mInputStream;
			}
		}
		#endregion

		#region public FileAttributes Attributes

		public // FileAttributes - (Attributes)
		FileAttributes Attributes {
			// Holds the 32-bit external-attribute field written into the central directory; the
			// cast keeps every bit.
			get { return (FileAttributes)mExternalAttributes; }
			set { mExternalAttributes = (int)value; }
		}
		#endregion

		#region public string FileName

		/// <summary>
		/// Null or empty names are rejected. Flags are not recomputed here, so the header writers
		/// keep the name encoding chosen at construction or read time.
		/// </summary>
		public string FileName {
			get { return mFileName; }
			set { 
				if (value == null || value.Length == 0)
					throw new ArgumentOutOfRangeException ("ItemName");
				mFileName = value;
			}
		}
		#endregion

		#region public static int OemCodePage

		/// <summary>
		/// Code page for names whose Unicode flag is clear; it follows the current culture, so the
		/// same name bytes can decode differently under another culture.
		/// </summary>
		public static int OemCodePage {
			get {
				return CultureInfo.CurrentCulture.TextInfo.OEMCodePage;
			}
		}
		#endregion

		#region public bool StreamingInflate

		/// <summary>
		/// When true, Decompress wraps a Deflated entry of known positive size in a DeflateStream
		/// instead of inflating it into memory, so no CRC check runs and the size is not reconciled
		/// with the output.
		/// </summary>
		public bool StreamingInflate {
			get { return mStreamingInflate; }
			set { 
				mStreamingInflate = value;
			}
		}
		#endregion

		#region public long UncompressedSize

		public // Int64 - (Size)
		long UncompressedSize { 
			get { 
				return mSize; 
			}
		}
		#endregion

		#endregion

		#endregion

		#region Methods

		#region CheckCrc

		/// <summary>
		/// Computes CRC-32 from 0 over the first mSize bytes and compares it with the CRC from the
		/// central directory; both callers trim the buffer to exactly mSize bytes first.
		/// </summary>
		private void CheckCrc (byte[] buffer)
		{
			if (Crc32Calculator.ComputeCrc (buffer, 0, (int)mSize, 0) != mCrc)
				throw new ZipException ("Wrong Crc value.");
		}
		#endregion

		#region RequiresUnicode

		/// <summary>
		/// Returns true at the first character above MaxOemCharCode, e.g. for "a/é.txt" because é
		/// is 233; pure ASCII names return false and are encoded with the OEM code page.
		/// </summary>
		private bool RequiresUnicode (string fileName)
		{
			if (fileName == null || fileName == string.Empty)
				throw new ArgumentException ("fileName");

            foreach (char c in fileName.ToCharArray()) {
				if (c > MaxOemCharCode)
					return true;
			}

			return false;
		}
		#endregion

		#region ReleaseStream

		/// <summary>
		/// An entry with an unread slice only drops the slice. Otherwise a writable input is
		/// flushed, closed if owned, and stream and name are cleared; the cleared name makes a
		/// later Dispose skip its work.
		/// </summary>
		internal void ReleaseStream ()
		{
			// We need to close the input Stream which was created by ourselves
			if (Slice != null) {	// Extractor
				Slice = null;
				return;
            }
            if (mInputStream != null) { // Creator
                if (mInputStream.CanWrite)
                    mInputStream.Flush();
                if (mOwnsStream)
                    mInputStream.Close();
                mInputStream = null;
                mFileName = null;
            }
        }
        #endregion

		#region Decompress

		/// <summary>
		/// Converts the input from archive form to plain bytes once; clearing mIsCompressed makes
		/// later calls return at once. Stored data needs no change, and any other method besides
		/// Deflated throws NotSupportedException.
		/// </summary>
		private void Decompress ()
		{
			if (!mIsCompressed)
				return;

			switch (mMethod) {
				case CompressionMethod.Deflated:
					// Only a known positive size may take the streaming path; zero goes through
					// DecompressToMemory, which can also take the size from the actual output.
					if (mSize > 0)
					{
						// Reading the property here may first pull in a pending slice, so the
						// rewind applies to the real data stream.
						mInputStream.Position = 0;
						if (mStreamingInflate)
							DecompressStreaming ();
						else
							DecompressToMemory ();
					}
					else
					{
						mInputStream.Position = 0;
						DecompressToMemory ();
					}

					mIsCompressed = false;
					return;

				case CompressionMethod.Stored:
					mIsCompressed = false;
					return;

				default:
					throw new NotSupportedException ("Compression type: " + mMethod.ToString () + " is not supported");
			}
        }
        #endregion

		#region DecompressWithInflater

		/// <summary>
		/// Fallback inflater from SQZip, used when the framework DeflateStream yields no bytes.
		/// Each request is capped at what remains of mSize, e.g. with mSize 100 and a larger buffer
		/// the first read asks for exactly 100; the output length then becomes the new size.
		/// </summary>
		private void DecompressWithInflater ()
		{
			DeflateInputStream inflater = new DeflateInputStream (mInputStream,true);
			MemoryStream output = new MemoryStream ();

			byte[] buffer = new byte[ZipConstants.BufferSize];
			int read;
			// A size of zero or less counts as unknown, so reading runs until the inflater returns
			// 0.
			long limit = mSize > 0 ? mSize : long.MaxValue;

			while (output.Length < limit && (read = inflater.ReadBlock (buffer, 0, (int)Math.Min (ZipConstants.BufferSize, limit - output.Length))) > 0)
				output.Write (buffer, 0, read);

			if (mOwnsStream)
				mInputStream.Close ();

			mSize = output.Length;
			mOwnsStream = true;
			mInputStream = output;

			// Trimming capacity to the length makes GetBuffer return exactly the data that
			// CheckCrc hashes.
			output.SetLength (mSize);
			output.Capacity = (int)mSize;

			if (mVerifyCrc)
				CheckCrc (output.GetBuffer ());

			mInputStream.Position = 0;
		}
		#endregion

		#region ReadCentralDirectoryEntry

		/// <summary>
		/// Parses one central directory record at the current position into this entry. The entry
		/// is marked compressed because ReadFromStream later loads its data in archive form; sizes
		/// and offset are read as signed 32-bit values.
		/// </summary>
		internal void ReadCentralDirectoryEntry (Stream stream)
		{
			stream.Position += 4;

			mFlags = (GeneralPurposeBitFlags)ZipContainer.ReadInt16 (stream);

			mMethod = (CompressionMethod)ZipContainer.ReadInt16 (stream);

			mIsCompressed = true;

			// Time and date are read together as one 32-bit value, the layout LastModified
			// unpacks.
			dosTime = (uint)ZipContainer.ReadInt32 (stream);

			mCrc = (uint)ZipContainer.ReadInt32 (stream);
			mCompressedSize = ZipContainer.ReadInt32 (stream);
			mSize = ZipContainer.ReadInt32 (stream);

			int nameLength = ZipContainer.ReadInt16 (stream),
                extraLength = ZipContainer.ReadInt16 (stream),
                commentLength = ZipContainer.ReadInt16 (stream);

			// Skips the disk-number and internal-attribute fields, two bytes each, between the
			// comment length and the external attributes.
			stream.Position += 4;

			mExternalAttributes = ZipContainer.ReadInt32 (stream);
			mOffset = ZipContainer.ReadInt32 (stream);

			byte[] nameBytes = new byte[nameLength];
			stream.Read (nameBytes, 0, nameLength);

			Encoding encoding = (mFlags & GeneralPurposeBitFlags.Unicode) != 0 ? Encoding.UTF8 : Encoding.GetEncoding (OemCodePage);
			mFileName = encoding.GetString (nameBytes,0,nameBytes.Length);

			// Backslash separators become '/', and the name is written back in this form.
			mFileName = mFileName.Replace("\\","/");

			// Skips the extra field and comment, leaving the stream at the next record.
			stream.Position += extraLength + commentLength;
		}
		#endregion

		#region ReadCompressedData

		/// <summary>
		/// Loads the compressed bytes that follow the local header. With no selected file name and
		/// slices enabled it only records a StreamWindow over the range, which the mInputStream
		/// getter turns into a stream on first use. A size of zero leaves the input stream unset.
		/// </summary>
		private void ReadCompressedData (Stream stream)
		{
			// Don't know the correct path - let the caller deal with this
			if (string.IsNullOrEmpty(mContainer.SelectedFileName) && mContainer.UseSlices) {
				Slice = new StreamWindow (stream, mCompressedSize, stream.Position);
				mOwnsStream = true;
				return;
			}

			if (mCompressedSize > 0) {
				MemoryStream data = new MemoryStream ();
				int remaining = (int)mCompressedSize;

				data.Capacity = remaining;
				byte[] buffer = new byte[ZipConstants.BufferSize];

				while (remaining > 0) {
					int count = Math.Min (remaining, ZipConstants.BufferSize);

					// A short read is treated as a truncated archive.
					if (stream.Read (buffer, 0, count) != count)
						throw new ZipException ("End of file reached - wrong file format or file is corrupt.");

					data.Write (buffer, 0, count);
					remaining -= count;
                    }

				data.Position = 0;
				mInputStream = data;
				mOwnsStream = true;
                return;
			}
            if (mCompressedSize < 0) {
                // Some unknown Zip extension - read to end of archive
				MemoryStream data = new MemoryStream ();
				int value = 0;
				bool reading = true;

				// Scans byte by byte for the central directory signature. On a 'P' it reads four
				// bytes starting there and steps back three, leaving the stream one past the 'P';
				// that 'P' is kept as data unless it begins the signature, so the data ends just
				// before the central directory.
				while (reading) {
					if ((value = stream.ReadByte ()) == 'P') {
						stream.Position -= 1;
						int signature = ZipContainer.ReadInt32 (stream);

						if (signature == ZipConstants.CentralDirectorySignature)
							reading = false;

						stream.Position -= 3;
					}
					else if (value < 0)
						throw new ZipException ("End of file reached - wrong file format or file is corrupt.");

					if (reading)
						data.WriteByte((byte)value);
				}

				data.Position = 0;
				mInputStream = data;
				// The length found by scanning replaces the negative size.
				mCompressedSize = mInputStream.Length;
				mOwnsStream = true;
            }
        }
        #endregion

		#region ReadFromStream

		/// <summary>
		/// Must follow ReadCentralDirectoryEntry, which supplies the offset and compressed size;
		/// the stream must be seekable. A negative offset leaves the entry without data.
		/// </summary>
		internal void ReadFromStream (Stream stream, bool verifyCrc)
		{
			if (stream == null)
				throw new ArgumentNullException ("stream");

			if (mOffset < 0)
				return;

			stream.Position = mOffset;
			mVerifyCrc = verifyCrc;

			ReadLocalHeader (stream);
			ReadCompressedData (stream);
        }
        #endregion

		#region ReadLocalHeader

		/// <summary>
		/// Checks the signature, skips the 22 fixed bytes from version through uncompressed size,
		/// then skips name and extra field; sizes and CRC come from the central directory instead.
		/// </summary>
		private void ReadLocalHeader (Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException ("stream");

			if (ZipContainer.ReadInt32 (stream) != ZipConstants.LocalFileHeaderSignature)
				throw new ZipException ("Can't find local header signature - wrong file format or file is corrupt.");

			stream.Position += 22;

			int nameLength = ZipContainer.ReadInt16 (stream);
			int extraLength = ZipContainer.ReadUInt16 (stream);

			stream.Position += nameLength + extraLength;
		}
		#endregion

		#region Reset

		/// <summary>
		/// Clears CRC, sizes and the compressed flag so the current stream counts as plain data
		/// again; WriteData then recomputes the size and, for Stored or Deflated, the CRC.
		/// </summary>
		public // void - (ResetSize)
		void Reset ()
		{
			mCompressedSize = 0;
			mSize = 0;
			mIsCompressed = false;
			mCrc = 0;
		}
		#endregion

		#region Write

		/// <summary>
		/// Writes the local header and data, then patches the header; the output must be seekable
		/// and positioned where the entry starts. Null or empty input is forced to Stored.
		/// </summary>
		internal void Write (Stream outputStream)
		{
			if (mInputStream == null || mInputStream.Length == 0){
				mLevel = CompressionLevel.NoCompression;
				mMethod = CompressionMethod.Stored;
			}

			WriteLocalHeader (outputStream);
			WriteData (outputStream);
			WriteCrcAndSizes (outputStream);
		}
		#endregion

		#region WriteCentralDirectoryHeader

		/// <summary>
		/// Must run after Write, whose offset, CRC and sizes it repeats. The eight zero bytes are
		/// extra-field length, comment length, disk number and internal attributes; sizes and
		/// offset are written as 32-bit values.
		/// </summary>
		internal void WriteCentralDirectoryHeader (Stream stream)
		{
			stream.Write (BitConverter.GetBytes (ZipConstants.CentralDirectorySignature), 0, ZipConstants.SignatureSize);
			stream.Write (BitConverter.GetBytes ((short)((45))), 0, 2);
			stream.Write (BitConverter.GetBytes (ZipConstants.VersionNeededToExtract), 0, 2);
			stream.Write (BitConverter.GetBytes ((short)mFlags), 0, 2);
			stream.Write (BitConverter.GetBytes ((short)mMethod), 0, 2);
			stream.Write (BitConverter.GetBytes (dosTime), 0, 4);
			stream.Write (BitConverter.GetBytes (mCrc), 0, 4);
			stream.Write (BitConverter.GetBytes ((int)mCompressedSize), 0, 4);
			stream.Write (BitConverter.GetBytes ((int)mSize), 0, 4);

			Encoding encoding = (mFlags & GeneralPurposeBitFlags.Unicode) != 0 ?
                Encoding.UTF8 : Encoding.GetEncoding (OemCodePage);
			byte[] nameBytes = encoding.GetBytes (mFileName);
			int nameLength = encoding.GetByteCount (mFileName);

			stream.Write (BitConverter.GetBytes ((short)nameLength), 0, 2);
			stream.WriteByte ((byte)0);
			stream.WriteByte ((byte)0);
			stream.WriteByte ((byte)0);
			stream.WriteByte ((byte)0);
			stream.WriteByte ((byte)0);
			stream.WriteByte ((byte)0);
			stream.WriteByte ((byte)0);
			stream.WriteByte ((byte)0);
			stream.Write (BitConverter.GetBytes (mExternalAttributes), 0, 4);
			stream.Write (BitConverter.GetBytes (mOffset), 0, 4);
			stream.Write (nameBytes, 0, nameBytes.Length);

		}
		#endregion

		#region WriteCrcAndSizes

		/// <summary>
		/// Seeks back to the CRC slot saved by WriteLocalHeader, overwrites CRC, compressed size
		/// and size, then restores the position so the next entry follows the data.
		/// </summary>
		private void WriteCrcAndSizes (Stream outputStream)
		{
			if (outputStream == null)
				throw new ArgumentNullException ("outputStream");

			long position = outputStream.Position;
			outputStream.Position = mCrcPosition;

			outputStream.Write (BitConverter.GetBytes (mCrc), 0, 4);
			outputStream.Write (BitConverter.GetBytes ((int)mCompressedSize), 0, 4);
			outputStream.Write (BitConverter.GetBytes ((int)mSize), 0, 4);
			outputStream.Position = position;
		}
		#endregion

		#region WriteLocalHeader

		/// <summary>
		/// Records the entry offset for the central directory and the CRC field position for
		/// patching; CRC and sizes written here are whatever the fields hold now.
		/// </summary>
		private void WriteLocalHeader (Stream outputStream)
		{
			mOffset = (int)outputStream.Position;

			outputStream.Write (BitConverter.GetBytes (ZipConstants.LocalFileHeaderSignature), 0, ZipConstants.SignatureSize);
			outputStream.Write (BitConverter.GetBytes (ZipConstants.VersionNeededToExtract), 0, 2);
			outputStream.Write (BitConverter.GetBytes ((short)mFlags), 0, 2);
			outputStream.Write (BitConverter.GetBytes ((short)mMethod), 0, 2);
			outputStream.Write (BitConverter.GetBytes (dosTime), 0, 4);
			mCrcPosition = outputStream.Position;
			outputStream.Write (BitConverter.GetBytes (mCrc), 0, 4);
			outputStream.Write (BitConverter.GetBytes ((int)mCompressedSize), 0, 4);
			outputStream.Write (BitConverter.GetBytes ((int) mSize), 0, 4);

			Encoding encoding = (mFlags & GeneralPurposeBitFlags.Unicode) != 0 ? Encoding.UTF8 : Encoding.GetEncoding (OemCodePage);
			int nameLength = encoding.GetByteCount (mFileName);
			outputStream.Write (BitConverter.GetBytes ((short)nameLength), 0, 2);
			// The two zero bytes are the extra-field length, so no extra field follows the name.
			outputStream.WriteByte ((byte)0);
			outputStream.WriteByte ((byte)0);
			byte[] nameBytes = encoding.GetBytes (mFileName);
			outputStream.Write (nameBytes, 0, nameBytes.Length);
		}
		#endregion

		#region WriteData

		/// <summary>
		/// Copies or deflates the input after the local header and sets mCompressedSize from how
		/// far the output advanced. Empty input writes nothing and leaves the sizes unchanged.
		/// </summary>
		private void WriteData (Stream outputStream)
		{
			long remaining = mInputStream != null ? mInputStream.Length : 0;

			if (remaining <= 0)
				return;

			long startPosition = outputStream.Position;

			if (mIsCompressed || mMethod == CompressionMethod.Stored) {
				// Data still in archive form keeps the uncompressed size read from the directory.
				if (!mIsCompressed)
					mSize = remaining;
				mInputStream.Position = 0;

				byte[] buffer = new byte[ZipConstants.BufferSize];
				// Copied compressed data keeps its CRC; only Stored data whose CRC is still zero
				// gets one computed while copying.
				bool computeCrc = mMethod == CompressionMethod.Stored && mCrc == 0;

				while (remaining > 0) {
					int read = mInputStream.Read (buffer, 0, ZipConstants.BufferSize);
					outputStream.Write (buffer, 0, read);

					remaining -= read;

					if (computeCrc)
						mCrc = Crc32Calculator.ComputeCrc (buffer, 0, read, mCrc);
				}
			} else if (mMethod == CompressionMethod.Deflated) {
				mSize = remaining;
				mInputStream.Position = 0;

				// The CRC restarts at zero because each call chains on the previous buffer's
				// value.
				mCrc = 0;

				byte[] buffer = new byte[ZipConstants.BufferSize];
				Stream deflater = mContainer.CreateCompressionStream (outputStream);

				while (remaining > 0) {
					int read = mInputStream.Read (buffer, 0, ZipConstants.BufferSize);
					deflater.Write (buffer, 0, read);

					remaining -= read;
					mCrc = Crc32Calculator.ComputeCrc (buffer, 0, read, mCrc);
				}

				// Closing the compression stream flushes its final block before the compressed
				// size is measured.
				deflater.Close ();
			}

			mCompressedSize = outputStream.Position - startPosition;
		}
		#endregion

		#region Properties + Fields

		/// <summary>
		/// Reading materializes a pending slice once, taking its stream and compressed size and
		/// then dropping it; setting also drops any slice. CloseSource uses _inputStream directly
		/// to avoid this.
		/// </summary>
		private Stream mInputStream {
			get {
                if (Slice != null) {	// Extractor
					_inputStream = Slice.DataStream;
					mCompressedSize = Slice.CompressedSize;
				}

				Slice = null;
				return _inputStream; 
			}
			set { 
				_inputStream = value;
				Slice = null;
			}
		}
		#endregion

		#region DecompressStreaming

		/// <summary>
		/// Replaces the input with a lazily inflating DeflateStream that closes the compressed
		/// stream only if the entry owned it.
		/// </summary>
		private void DecompressStreaming ()
		{
			mInputStream = new System.IO.Compression.DeflateStream (mInputStream,System.IO.Compression.CompressionMode.Decompress, mOwnsStream);
		}
		#endregion

		#region DecompressToMemory

		/// <summary>
		/// Inflates with the framework DeflateStream into memory, stopping once mSize bytes are
		/// reached when the size is known. If nothing comes out it rewinds and retries with
		/// DecompressWithInflater; otherwise the compressed stream is closed if owned and replaced
		/// by the memory stream.
		/// </summary>
		private void DecompressToMemory ()
		{
			System.IO.Compression.DeflateStream inflater = new System.IO.Compression.DeflateStream (mInputStream, System.IO.Compression.CompressionMode.Decompress,true);

			MemoryStream output = new MemoryStream ();

			byte[] buffer = new byte[ZipConstants.BufferSize];
			int read;

			bool hasData = false;

			while ((read = inflater.Read (buffer, 0, ZipConstants.BufferSize)) > 0){
				hasData = true;
				output.Write (buffer, 0, read);

				// Whole blocks are written, so the last one can end past mSize when the data runs
				// longer; SetLength below cuts the output back to mSize.
				if (mSize >= 0 && output.Length >= mSize)
					break;
			}

			// The inflater was opened with leaveOpen, so the compressed stream stays usable for
			// the retry or the close below.
			inflater.Dispose ();

			if (!hasData) {
				mInputStream.Position = 0;
				DecompressWithInflater ();
				return;
			}

			if (mOwnsStream)
				mInputStream.Close ();

			if (mSize < 0)
				mSize = output.Length;

			mOwnsStream = true;
			mInputStream = output;

			output.SetLength (mSize);
			output.Capacity = (int)mSize;

			if (mVerifyCrc)
				CheckCrc (output.GetBuffer ());

			mInputStream.Position = 0;
		}
		#endregion

		#endregion

		#region IDisposable Members

		/// <summary>
		/// The file name serves as the guard, so a second call, or one after ReleaseStream cleared
		/// the name, does nothing.
		/// </summary>
		public void Dispose ()
		{

			if (mFileName != null) {
				ReleaseStream();
				mFileName = null;
				GC.SuppressFinalize (this);
			}
		}
		#endregion


		#region Fields

		string mFileName; // File name
		uint mCrc; // CRC
		System.IO.Stream _inputStream; // Input Stream which will be parsed
		long mCompressedSize; // CompressedSize in Bytes
		long mSize; // Size in Bytes
		bool mOwnsStream;
		/// <summary>
		/// True while the input holds data in archive form; set on read, cleared by Decompress or
		/// Reset.
		/// </summary>
		bool mIsCompressed; // IsCompressed
		/// <summary>
		/// Output position of the local header's CRC field, kept for WriteCrcAndSizes.
		/// </summary>
		long mCrcPosition; // CrcPosition
		/// <summary>
		/// Local header offset: read from the central directory, or set by WriteLocalHeader.
		/// </summary>
		int mOffset; // Offset
		GeneralPurposeBitFlags mFlags; // Flags
		/// <summary>
		/// Pending window over the archive's compressed range, consumed by the mInputStream getter.
		/// </summary>
		public StreamWindow Slice;
		private CompressionMethod mMethod = CompressionMethod.Deflated;
        private CompressionLevel mLevel = CompressionLevel.Normal;
        /// <summary>
        /// Packed DOS time and date, time in the low 16 bits and date in the high 16, as
        /// LastModified reads and writes it.
        /// </summary>
        uint dosTime = BitConverter.ToUInt32 (new byte[]{0x00,0x00,0x21,0x00},0); // Time
		int mExternalAttributes; // ExternalFileAttributes
		/// <summary>
		/// Set by ReadFromStream; enables CheckCrc after in-memory inflation.
		/// </summary>
		bool mVerifyCrc; // Verify CRC
		bool mStreamingInflate;
		ZipContainer mContainer;
		/// <summary>
		/// Highest character code that can be written without the Unicode file name flag.
        /// </summary>
		const int MaxOemCharCode = 127;
		#endregion

		#region Constructor

		/// <summary>
		/// Creates a writing entry with explicit method, level and timestamp. The Unicode flag is
		/// set when the UTF-8 byte count differs from the character count, which holds for the same
		/// names as RequiresUnicode since every character above 127 needs several UTF-8 bytes.
		/// </summary>
		public ZipEntry (ZipContainer container, string fileName, Stream inputStream, bool ownsStream,
                               FileAttributes attributes, DateTime lastModified,
			                   CompressionMethod method, CompressionLevel level)
		{
			mMethod = method;
			mLevel = level;
			mContainer = container;
			LastModified = lastModified;

			mFileName = fileName;
			mOwnsStream = ownsStream;
			mInputStream = inputStream;
			mExternalAttributes = (int)attributes;

			if (Encoding.UTF8.GetBytes(mFileName).Length != mFileName.Length)
				mFlags |= GeneralPurposeBitFlags.Unicode;
		}
		#endregion

		#region Properties

		#region public DateTime LastModified

		/// <summary>
		/// Unpacks seconds/2 from bits 0–4, minutes 5–10, hours 11–15, day 16–20, month 21–24 and
		/// years since 1980 from 25–31. A zero day or month makes the DateTime constructor throw.
		/// </summary>
		public DateTime LastModified {
			get { 
				uint seconds = 2 * (dosTime & 31),
                    minutes = (dosTime >> 5) & 63,
                    hours = (dosTime >> 11) & 31,
                    day = ((dosTime >> 16) & 31),
                    month = ((dosTime >> 21) & 15);

				return new DateTime ((int)((dosTime >> 25) & 127) + 1980,(int)month,(int)day,(int)hours,(int)minutes,(int)seconds);
			}
			// Keeps two-second precision, e.g. 10:30:47 stores 23 and reads back as 10:30:46. The
			// year is masked to seven bits, so only 1980 through 2107 round-trip; 2021-03-15 packs
			// as year 41, month 3, day 15.
			set { 
				dosTime = (uint)((((value.Year - 1980) & 127) << 25) | (value.Month << 21) |
                             (value.Day << 16) | (value.Hour << 11) |
                             (value.Minute << 5) | (value.Second >> 1));
			}
		}
		#endregion

		#region public long DosTime

		public long DosTime {
			get { return dosTime; }
            // Only the low 32 bits of the assigned value are kept.
            set { dosTime = (uint)value; }
		}
		#endregion

		#endregion

		#region Methods

		/// <summary>
		/// Drops any pending slice without reading it and closes the underlying stream whether or
		/// not the entry owns it.
		/// </summary>
		public void CloseSource ()
		{
			Slice = null;

            if (_inputStream != null)
				_inputStream.Close ();

			_inputStream = null;
		}

		/// <summary>
		/// Like DataStream it inflates on demand and resolves overflow content, but leaves the
		/// entry's own stream unchanged and returns the overflow archive so the caller can dispose
		/// it after reading.
		/// </summary>
		public // Stream - (GetDataStream)
        Stream OpenReadStream (out ZipArchive overflowArchive)
        {
			overflowArchive = null;

			if (mInputStream == null)
				return null;

			if (mIsCompressed)
				Decompress ();

			return GetOverflowStream (mInputStream, out overflowArchive);
		}

		/// <summary>
		/// Handles a seekable payload of exactly four bytes with first byte 0, second 0x3f and a
		/// nonzero fourth. It builds a file name from the part of the container's InputPath before
		/// a '.', then '_', the fourth byte as three digits (7 gives 007), then the part after, as
		/// StringHelper splits them, and opens the same-named entry there. Any other stream, or a
		/// sibling without that entry, is returned rewound to 0.
		/// </summary>
		private // Stream - (GetOverflowDataStream)
		Stream GetOverflowStream (Stream stream, out ZipArchive overflowArchive)
		{
			overflowArchive = null;

			if (stream.CanSeek && stream.Length == 4) {
				stream.Position = 0;
				byte[] header = new byte[4];

				stream.Read (header, 0, 4);

				if (header[0] == 0 && header[1] == 0x3f && header[3] != 0) {
					// Without an input path there is no name to derive the sibling file from.
					if (string.IsNullOrEmpty(mContainer.InputPath))
						throw new ZipException ("Detected overflow zip content, but there is only a stream and no filename");

					string overflowFile = StringHelper.SubstringBefore (mContainer.InputPath, ".", false, true, false, StringComparison.CurrentCulture) + "_" + header[3].ToString ("D3") + StringHelper.SubstringAfter (mContainer.InputPath, ".", true, true, false, StringComparison.CurrentCulture);

					if (!File.Exists (overflowFile))
						throw new ZipException ("Detected overflow zip content, but file is missing: " + overflowFile);

					overflowArchive = new ZipArchive (overflowFile, FileName, true);

					if (overflowArchive.SelectedEntry != null)
						return overflowArchive.SelectedEntry.DataStream;
				}

				stream.Position = 0;
			}

			return stream;
		}
		#endregion
	}
}
