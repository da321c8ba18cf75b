/*
 * Holds one column's offset, style and span, plus a width rounded down to a multiple of four;
 * StyleValue gives a signed way to set the unsigned style.
 */
using SQZip;
using TData;
using Newtonsoft.Json;

namespace SoltaRia
{
	public class ColumnLayout
	{
		private int _offset;
		private ushort _style;
		private int _span;
		public int AlignedWidth;

		public ColumnLayout()
		{
		}

		public ColumnLayout(int width, int offset, ushort style, int span)
		{
			// Integer division truncates toward zero, so a width of 10 becomes 8 and -5 becomes
			// -4.
			AlignedWidth = 4 * (width / 4);
			Offset = offset;
			Style = style;
			Span = span;
		}

		[ColumnOrder(Order = 0)]
		public int Offset
		{
			get { return _offset; }
			set { _offset = value; }
		}

		[ColumnOrder(Order = 1)]
		public ushort Style
		{
			get { return _style; }
			set { _style = value; }
		}

		[ColumnOrder(Order = 2)]
		public int Span
		{
			get { return _span; }
			set { _span = value; }
		}

		[JsonIgnore]
		public short StyleValue
		{
			set
			{
				Style = (ushort)value;
			}
		}
	}
}
