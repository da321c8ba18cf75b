/*
 * Binary writer that writes UTF-8 into a MemoryStream and can reserve a 4-byte integer slot at the
 * start. Byte arrays are written with a 7-bit-encoded length prefix.
 */
using System;
using System.Text;
using System.IO;
using System.IO.Compression;
using Newtonsoft.Json;

namespace SQZip
{
    public class ZipWriter : BinaryWriter
    {
        bool ReserveHeader = false;

        public ZipWriter(bool reserveHeader) : base(new MemoryStream(), System.Text.Encoding.UTF8)
        {
            this.ReserveHeader = reserveHeader;
            if (this.ReserveHeader)
            {
                // Write(0) binds to the int overload, putting four zero bytes at the front;
                // HasData discounts them.
                Write(0);
            }
        }
        /// <summary>
        /// With a caller's stream, HasData counts whatever the stream already holds.
        /// </summary>
        public ZipWriter(MemoryStream stream) : base(stream, System.Text.Encoding.UTF8)
        {
            this.ReserveHeader = false;
        }

        public Boolean HasData
        {
            get
            {
                if (ReserveHeader)
                {
                    if (this.MemoryBuffer.Length > 4)
                    {
                        { return true; }
                    }
                }
                else if (this.MemoryBuffer.Length > 0)
                {
                    { return true; }
                }
                return false;
            }
        }
        public static int DefaultCapacity = 6;

        public MemoryStream MemoryBuffer { get { return this.BaseStream as MemoryStream; } }

        public void WriteBytes(byte[] data)
        {
            // A null array is written the same as an empty one, as length 0, so a reader cannot
            // tell them apart.
            if (data == null)
            { WriteLength(0); }
            else
            {
                WriteLength(data.Length);
                this.Write(data);
            }
        }
        public void WriteLength(int value)
        {
            // Seven bits go into each byte, low bits first, so 300 becomes 0xAC 0x02.
            this.Write7BitEncodedInt(value);
        }
    }
}
