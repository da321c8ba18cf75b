/*
 * A database row, keyed by QuoteId and Quantity, that holds six short texts, one long text, a
 * creation date, a reference Guid, a payload and seven pairs of head and tail byte arrays. The
 * text setters cut values to limits kept in public static fields, and the date setter passes the
 * value through EntityBase.ValidateDate. The byte-array properties and Payload carry no
 * ColumnAttribute and are stored exactly as given. Details is left out of JSON.
 */
using System;
using Newtonsoft.Json;
using GalriVan;

namespace QuoteNetDBEntity
{
	public class QuoteSummary:EntityBase
	{
		#region Regular properties 
		[KeyAttribute] public Guid QuoteId{get;set;}
		[KeyAttribute] public int Quantity{get;set;}
		/// <summary>
		/// Truncation happens on assignment, using the limit in force at that moment, so raising or
		/// lowering ShortText1MaxLength later leaves stored values unchanged. ShortText2 to
		/// ShortText6 follow the same rule with their own limits.
		/// </summary>
		[ColumnAttribute] public string ShortText1{
			set{
				_shortText1=StringHelper.Truncate(value, ShortText1MaxLength);
			}
			get{
				return _shortText1;
			}
		}
		[ColumnAttribute] public string ShortText2{
			set{
				_shortText2=StringHelper.Truncate(value, ShortText2MaxLength);
			}
			get{
				return _shortText2;
			}
		}
		[ColumnAttribute] public string ShortText3{
			set{
				_shortText3=StringHelper.Truncate(value, ShortText3MaxLength);
			}
			get{
				return _shortText3;
			}
		}
		[ColumnAttribute] public string ShortText4{
			set{
				_shortText4=StringHelper.Truncate(value, ShortText4MaxLength);
			}
			get{
				return _shortText4;
			}
		}
		[ColumnAttribute] public string ShortText5{
			set{
				_shortText5=StringHelper.Truncate(value, ShortText5MaxLength);
			}
			get{
				return _shortText5;
			}
		}
		[ColumnAttribute] public string ShortText6{
			set{
				_shortText6=StringHelper.Truncate(value, ShortText6MaxLength);
			}
			get{
				return _shortText6;
			}
		}
		/// <summary>
		/// Every assignment goes through ValidateDate. An instance whose date is never assigned
		/// reports Defaults.MinDate from the field initializer.
		/// </summary>
		[ColumnAttribute] public DateTime CreatedAt{
			set{
				_createdAt=GalriVan.EntityBase.ValidateDate(value);
			}
			get{
				return _createdAt;
			}
		}
		public byte[] Payload{get;set;}
		[ColumnAttribute] public Guid ReferenceId{get;set;}
		/// <summary>
		/// Cut to LongTextMaxLength, 4096 by default, when assigned.
		/// </summary>
		[ColumnAttribute] public string LongText{
			set{
				_longText=StringHelper.Truncate(value, LongTextMaxLength);
			}
			get{
				return _longText;
			}
		}
		#endregion Regular properties 
		#region Nav and Database Properties
		/// <summary>
		/// JsonIgnore leaves this out of JSON output, so serialized summaries do not include the
		/// location.
		/// </summary>
		[JsonIgnore]  public virtual Location Details {get;set;}
		#endregion Nav and Database Properties
		private System.DateTime _createdAt=GalriVan.Defaults.MinDate;
		byte[] _segment1Head;
		byte[] _segment1Tail;
		byte[] _segment2Head;
		byte[] _segment2Tail;
		byte[] _segment3Head;
		byte[] _segment3Tail;
		byte[] _segment4Head;
		byte[] _segment4Tail;
		byte[] _segment5Head;
		byte[] _segment5Tail;
		byte[] _segment6Head;
		byte[] _segment6Tail;
		byte[] _segment7Head;
		byte[] _segment7Tail;
		string _shortText1;
		string _shortText2;
		string _shortText3;
		string _shortText4;
		string _shortText5;
		string _shortText6;
		string _longText;
		/// <summary>
		/// Plain get and set with no copy or length check, so the caller and this object hold the
		/// same array instance. The other segment properties work the same way.
		/// </summary>
		public byte[] Segment1Head{
			set{
				_segment1Head=value;
			}
			get{
				return _segment1Head;
			}
		}
		public byte[] Segment1Tail{
			set{
				_segment1Tail=value;
			}
			get{
				return _segment1Tail;
			}
		}
		public byte[] Segment2Head{
			set{
				_segment2Head=value;
			}
			get{
				return _segment2Head;
			}
		}
		public byte[] Segment2Tail{
			set{
				_segment2Tail=value;
			}
			get{
				return _segment2Tail;
			}
		}
		public byte[] Segment3Head{
			set{
				_segment3Head=value;
			}
			get{
				return _segment3Head;
			}
		}
		public byte[] Segment3Tail{
			set{
				_segment3Tail=value;
			}
			get{
				return _segment3Tail;
			}
		}
		public byte[] Segment4Head{
			set{
				_segment4Head=value;
			}
			get{
				return _segment4Head;
			}
		}
		public byte[] Segment4Tail{
			set{
				_segment4Tail=value;
			}
			get{
				return _segment4Tail;
			}
		}
		public byte[] Segment5Head{
			set{
				_segment5Head=value;
			}
			get{
				return _segment5Head;
			}
		}
		public byte[] Segment5Tail{
			set{
				_segment5Tail=value;
			}
			get{
				return _segment5Tail;
			}
		}
		public byte[] Segment6Head{
			set{
				_segment6Head=value;
			}
			get{
				return _segment6Head;
			}
		}
		public byte[] Segment6Tail{
			set{
				_segment6Tail=value;
			}
			get{
				return _segment6Tail;
			}
		}
		public byte[] Segment7Head{
			set{
				_segment7Head=value;
			}
			get{
				return _segment7Head;
			}
		}
		public byte[] Segment7Tail{
			set{
				_segment7Tail=value;
			}
			get{
				return _segment7Tail;
			}
		}
		/// <summary>
		/// These are public and mutable, so changing one affects every instance's later assignments
		/// to the matching property.
		/// </summary>
		public static int ShortText1MaxLength=96;
		public static int ShortText2MaxLength=96;
		public static int ShortText3MaxLength=96;
		public static int ShortText4MaxLength=96;
		public static int ShortText5MaxLength=96;
		public static int ShortText6MaxLength=96;
		public static int SummaryPayloadMaxLength = 8;
		public static int LongTextMaxLength = 4096;
	}
}
