/*
 * Holds an unsigned 16-bit number as a comparable dynamic value and serializes it as one ushort,
 * with 0 and ushort.MaxValue as its range bounds.
 */
using SQZip;

namespace GalriVan
{
    public class DynamicUInt16 : DynamicComparable, IRangedSerializable
    {
        private ushort number;

        public override object Value
        {
            get => number;
            // Casting through dynamic converts the boxed value at run time, so a boxed int 5
            // becomes 5 instead of failing a direct unbox.
            set => number = (ushort)(dynamic)value;
        }

        public DynamicUInt16()
        {
        }

        public DynamicUInt16(ushort value)
        {
            Value = value;
        }

        DynamicComparable IRangedSerializable.CreateMaxValue() => new DynamicUInt16(ushort.MaxValue);

        DynamicComparable IRangedSerializable.CreateMinValue() => new DynamicUInt16(0);

        void IRangedSerializable.Write(ZipWriter writer)
        {
            writer.Write(number);
        }

        void IRangedSerializable.Read(ZipReader reader)
        {
            number = reader.ReadUInt16();
        }
    }
}
