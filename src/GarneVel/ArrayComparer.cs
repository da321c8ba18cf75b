/*
 * Encodes objects, field by field from PropertyDescriptor lists, into a tagged little-endian
 * binary stream, either as a full snapshot or as a diff against an original. In full-write mode
 * WriteFields sends each property through a type-specific writer. That writer emits the property's
 * Order tag and value only when the value differs from its default, so a missing tag means the
 * default. In diff mode DiffObjects compares each property of the current and original object and
 * writes the tag, old value and new value for each one that changed. Nested classes and lists
 * become records that start with op bytes. Records that turn out empty are removed by truncating
 * the stream back to where they began. SelfWritten and EnableDiffMode are static, so they are
 * shared by every writer in the process.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using GalriVan;

namespace GarneVel
{
	public class ArrayComparer : BinaryWriter
	{
		public bool IsCompact;
		public static bool EnableDiffMode;
		public static bool SelfWritten;
		public string TypeName = "";

		/// <summary>
		/// Reads the static ClassDescriptor.IsTrackingEnabled, so the answer is the same for every
		/// writer instance.
		/// </summary>
		public bool IsVersioned { get { return ClassDescriptor.IsTrackingEnabled; } }

		/// <summary>
		/// All output goes to ms through the BinaryWriter base; the writer does not own any other
		/// buffer.
		/// </summary>
		public ArrayComparer(Stream ms) : base(ms) {}

		/// <summary>
		/// Set by the caller; ResolvedReferences passes it, together with BaseStream, to
		/// ParameterSet.GetList on every access.
		/// </summary>
		public List<ParameterSet> ParamSets;


		public void WriteCount(int value)
		{
			// Seven bits per byte, low group first: 127 is one byte, 300 is AC 02, and a negative
			// value such as -1 is treated as unsigned and takes five bytes.
			Write7BitEncodedInt(value);
		}

		public List<ParameterSet> ResolvedReferences { get { return ParameterSet.GetList( BaseStream, ParamSets ); } }
		/// <summary>
		/// The long position is cast to int, so this is only meaningful for streams under 2 GB.
		/// </summary>
		public int StreamPosition { get { return (int) BaseStream.Position; } }


		public void WriteEndMarker()
		{
			// A single 0xFF byte; DiffClass writes two in a row after the key fields of the old
			// object.
			Write((byte) 0xFF);
		}

		//---------------------------------Full Write Section ----------------------------------
		public static byte[] Serialize( ClassDescriptor descriptor, object data, bool keysOnly=false )
		{
			// The fields of BaseClass follow the descriptor's own fields with no separator, so a
			// reader must consume both lists in the same order.
			MemoryStream ms = new MemoryStream();
			ArrayComparer writer = new ArrayComparer(ms);
			// keysOnly is passed to both calls, and only the immediate BaseClass is written here,
			// not a base of that base.
			writer.WriteFields( descriptor.Properties, data, keysOnly );
			if (descriptor.BaseClass != null)
				writer.WriteFields( descriptor.BaseClass.Properties, data, keysOnly );
			return ms.ToArray();
		}

		/// <summary>
		/// Writes every property, not just keys.
		/// </summary>
		public void WriteFields(List<PropertyDescriptor> properties, object data)
		{
			WriteFields( properties, data, false );
		}

		public void WriteFields(List<PropertyDescriptor> properties, object data, bool keysOnly)
		{
			// With keysOnly set, only properties flagged IsKey are written; DiffClass uses this to
			// identify an object. A property flagged IsSelf takes data itself as its value.
			foreach ( PropertyDescriptor prop in properties )
				if ( ! keysOnly || prop.IsKey )				{
				object value = false;
				if ( prop.IsSelf )
						value = data;
					else
						value = prop.Getter( data );
				// Array properties are dispatched on element type and support only byte, char, int
				// and string. Any other type throws after earlier properties have already been
				// written to the stream.
				if ( prop.IsArray )
					switch ( prop.DataType )	{
						case SQDataTypeEnum.TByte:	WriteByteArray( prop, value );	break;
						case SQDataTypeEnum.TChar:	WriteCharArray( prop, value );	break;
						case SQDataTypeEnum.TInt:	WriteIntArray( prop, value );	break;
						case SQDataTypeEnum.TString:WriteStringArray( prop, value );break;
						default: throw new Exception("No Writer defined for Array: "+prop.Name );
					}
				else
					switch ( prop.DataType )	{
						// Each scalar writer below writes nothing at all for its default value, so
						// a reader that finds no tag for a property must supply the default
						// itself.
						case SQDataTypeEnum.TBoolean:WriteBool( prop, value );	break;
						case SQDataTypeEnum.TByte:	WriteByteField( prop, value );		break;
						case SQDataTypeEnum.TChar:	WriteCharField( prop, value );		break;
						case SQDataTypeEnum.TDecimal:WriteDecimalField( prop, value );		break;
						case SQDataTypeEnum.TDouble:WriteDoubleField( prop, value );		break;
						case SQDataTypeEnum.TFloat:	WriteFloatField( prop, value );		break;
						case SQDataTypeEnum.TGuid:	WriteGuidField( prop, value );		break;
						case SQDataTypeEnum.TDateTime:WriteDateTimeField( prop, value );	break;
						case SQDataTypeEnum.TInt:	WriteIntField( prop, value );		break;
						case SQDataTypeEnum.TLong:	WriteLongField( prop, value );		break;
						case SQDataTypeEnum.TSByte:	WriteSByteField( prop, value );		break;
						case SQDataTypeEnum.TShort:	WriteShortField( prop, value );		break;
						case SQDataTypeEnum.TString:WriteStringField( prop, value );		break;
						case SQDataTypeEnum.TUInt:	WriteUIntField( prop, value );		break;
						case SQDataTypeEnum.TULong:	WriteULongField( prop, value );		break;
						case SQDataTypeEnum.TUShort:WriteUShortField( prop, value );		break;
						case SQDataTypeEnum.TNullable:WriteNullableField( prop, value );	break;
						case SQDataTypeEnum.XClass:	WriteClassField( prop, value );		break;
						case SQDataTypeEnum.XList:	WriteListField( prop, value );		break;
						default: throw new Exception("No Writer defined for : "+prop.Name );
					}
			}
		}

		/// <summary>
		/// A boxed nullable arrives as its underlying type, so the branch is chosen by the runtime
		/// type name. The layout is tag, one SQDataTypeEnum byte, then the value. Only null is
		/// skipped, so zero and false are written here, unlike the plain field writers. With prop
		/// null, as DiffNullable calls it, the type byte comes first.
		/// </summary>
		private void WriteNullableField(PropertyDescriptor prop, object value)
		{
			if (value == null) return;
			if (prop != null) Write(prop.Order);
			string typeName = value.GetType().Name;
			switch ( typeName )
			{
				case "Guid":
					Write((byte)SQDataTypeEnum.TGuid);
					Write(((Guid)value).ToByteArray());
					break;
				case "Byte":
					Write((byte)SQDataTypeEnum.TByte);
					Write((byte)value);
					break;
				case "SByte":
					Write((byte)SQDataTypeEnum.TSByte);
					Write((sbyte)value);
					break;
				case "Int16":
					Write((byte)SQDataTypeEnum.TShort);
					Write((Int16)value);
					break;
				case "UInt16":
					Write((byte)SQDataTypeEnum.TUShort);
					Write((UInt16)value);
					break;
				case "Int32":
					Write((byte)SQDataTypeEnum.TInt);
					Write((Int32)value);
					break;
				case "UInt32":
					Write((byte)SQDataTypeEnum.TUInt);
					Write((UInt32)value);
					break;
				case "Int64":
					Write((byte)SQDataTypeEnum.TLong);
					Write((Int64)value);
					break;
				case "UInt64":
					Write((byte)SQDataTypeEnum.TULong);
					Write((UInt64)value);
					break;
				// Decimal goes out as an 8-byte double, so digits beyond double precision are
				// lost.
				case "Decimal":
					Write((byte)SQDataTypeEnum.TDecimal);
					Write(Convert.ToDouble((decimal)value));
					break;
				case "Double":
					Write((byte)SQDataTypeEnum.TDouble);
					Write((double)value);
					break;
				// Raw ticks are written here, without the Defaults.MinDate mapping that
				// WriteDateTimeValue applies.
				case "DateTime":
					Write((byte)SQDataTypeEnum.TDateTime);
					Write(((DateTime)value).Ticks);
					break;
				case "Boolean":
					Write((byte)SQDataTypeEnum.TBoolean);
					Write((bool)value);
					break;
				default:
					throw new Exception(prop.Name+" No Writer defined for Nullable: "+value.GetType().Name );
			}
		}

		/// <summary>
		/// A null list or an empty list writes nothing, not even the tag. Otherwise the layout is
		/// tag, 7-bit count, then the elements, none of which carry a type tag. Only the types
		/// named in each branch are handled; any other value type throws.
		/// </summary>
		private void WriteListField(PropertyDescriptor prop, object value)	{
			if (value == null) return;
			if ((value is IList) || (value is ICollection)) {
				ICollection list;
				if (value is IList)
					list = value as IList;
				else
					list = value as ICollection;
				if ( list.Count > 0 ) {
					if (prop != null) Write(prop.Order);
					WriteCount(list.Count);
					foreach ( var item in list ) {
						// Custom-serializable elements write themselves with no length in front,
						// so the reader must know how far they extend.
						if ( item is ICustomSerializable ) {
							(item as ICustomSerializable).Serialize( this );
						}
						else
						if ( item.GetType().IsValueType ) {
							// An enum element is written as one byte, whatever its underlying
							// type; a value outside 0-255 throws OverflowException. Elements carry
							// no type tag, so the reader must know the element type.
							if ( item.GetType().IsEnum )
								Write(Convert.ToByte(item) );
							else
							switch ( item.GetType().Name ) {
								case "Guid": Write(((Guid)item).ToByteArray()); break;
								case "Byte": Write((byte)item); break;
								case "Int16": Write((Int16)item); break;
								case "UInt16": Write((UInt16)item); break;
								case "Int32": Write((Int32)item); break;
								case "UInt32": Write((UInt32)item); break;
								case "Int64": Write((Int64)item); break;
								case "UInt64": Write((UInt64)item); break;
								case "Decimal": Write(Convert.ToDouble((decimal)item)); break;
								case "Double": Write((double)item); break;
								default: throw new Exception(prop.Name+" No Writer defined for List<ValueType>: "+item.GetType().Name );
							}
						}	else
							if ( item is String )
								Write( item as String );
							else
							if ( item is byte[] )
								WriteLengthPrefixedBytes( item as byte[] );
							else {	// must be an object
								// With prop null, no tag is written, only the element's own
								// payload as WriteClassField lays it out.
								WriteClassField( null, item );
							}
					}
				}
			} else
				throw new Exception("No IList found for : "+prop.Name );
		}

		/// <summary>
		/// ICustomSerializable objects write themselves with no length prefix. Other objects get a
		/// 7-bit byte count first, and an empty payload is just the count 0.
		/// </summary>
		private void WriteClassField(PropertyDescriptor prop, object value)
		{
			if (value == null) return;
			// The tag is written before the payload; nested calls from lists and diffs pass null
			// and get no tag.
			if (prop != null) Write(prop.Order);

			if (value is ICustomSerializable) {
				(value as ICustomSerializable).Serialize(this);
				if ( SelfWritten )
					return;
			} else 
			if ( value is IRawSerializable ) {
				// Raw bytes come from the object itself and get the same 7-bit length prefix as
				// the fallback below.
				Byte[] rawBytes = (value as IRawSerializable).ToBytes();
				WriteCount(rawBytes.Length);
				if ( rawBytes.Length > 0 )
					Write( rawBytes );
			} else
			{
				// Anything that is neither custom nor raw serializable goes through
				// ObjectSerializer.Serialize with false as its second argument.
				Byte[] bytes = ObjectSerializer.Serialize(value, false);
				WriteCount(bytes.Length);
				if ( bytes.Length > 0 )
					Write( bytes );
			}
		}

		/// <summary>
		/// Each element uses the 7-bit encoding rather than a fixed 4 bytes, so {5, 300} becomes
		/// count 02, then 05, then AC 02. A negative element takes five bytes. Unlike scalar
		/// fields, an empty array still writes its tag and count 0; only null is skipped.
		/// </summary>
		private void WriteIntArray(PropertyDescriptor prop, Object value)
		{
			int[] array = (value as int[]);
			if (value == null) return;
			if (prop != null) Write(prop.Order);
			WriteCount( array.Length );
			for ( int i=0; i<array.Length; i++ )
				WriteCount(array[i]);
		}

		/// <summary>
		/// Each element is a length-prefixed string; a null element makes BinaryWriter throw
		/// ArgumentNullException.
		/// </summary>
		private void WriteStringArray(PropertyDescriptor prop, Object value)
		{
			String[] array = (value as String[]);
			if (value == null) return;
			if (prop != null) Write(prop.Order);
			WriteCount( array.Length );
			for ( int i=0; i<array.Length; i++ )
				Write(array[i]);
		}

		/// <summary>
		/// The count is in characters, but the chars are encoded with the writer's encoding (UTF-8
		/// by default), so one char can take 1 to 3 bytes. A reader must read chars, not bytes.
		/// </summary>
		private void WriteCharArray(PropertyDescriptor prop, Object value)
		{
			char[] array = (value as char[]);
			if (value == null) return;
			if (prop != null) Write(prop.Order);
			WriteCount( array.Length );
			if (  array.Length > 0 )
				Write(array);
		}

		/// <summary>
		/// Bytes are copied raw after the 7-bit count; an empty array writes the count 0 and
		/// nothing more.
		/// </summary>
		private void WriteByteArray(PropertyDescriptor prop, Object value)
		{
			byte[] array = (value as byte[]);
			if (value == null) return;
			if (prop != null) Write(prop.Order);
			WriteCount( array.Length );
			if ( array.Length > 0 )
				Write(array);
		}

		/// <summary>
		/// Fixed 2 bytes, little-endian; zero is omitted like every other numeric default.
		/// </summary>
		private void WriteUShortField(PropertyDescriptor prop, Object value)
		{
			UInt16 number = (UInt16) value;
			if (number != 0)
			{
				if (prop != null) Write(prop.Order);
				Write(number);
			}
		}

		private void WriteULongField(PropertyDescriptor prop, Object value)
		{
			UInt64 number = (UInt64) value;
			if (number != 0)
			{
				if (prop != null) Write(prop.Order);
				Write(number);
			}
		}

		private void WriteUIntField(PropertyDescriptor prop, Object value)
		{
			UInt32 number = (UInt32) value;
			if (number != 0)
			{
				if (prop != null) Write(prop.Order);
				Write(number);
			}
		}

		/// <summary>
		/// Null and "" are both omitted, so a reader cannot tell them apart; either one comes back
		/// as the default.
		/// </summary>
		private void WriteStringField(PropertyDescriptor prop, Object value)
		{
			String text = (String) value;
			if (!string.IsNullOrEmpty(text))
			{
				if (prop != null) Write(prop.Order);
				Write(text);
			}
		}

		private void WriteShortField(PropertyDescriptor prop, Object value)
		{
			Int16 number = (Int16) value;
			if (number != 0)
			{
				if (prop != null) Write(prop.Order);
				Write(number);
			}
		}

		private void WriteSByteField(PropertyDescriptor prop, Object value)
		{
			SByte number = (SByte) value;
			if (number != 0)
			{
				if (prop != null) Write(prop.Order);
				Write(number);
			}
		}

		private void WriteLongField(PropertyDescriptor prop, Object value)
		{
			Int64 number = (Int64) value;
			if (number != 0)
			{
				if (prop != null) Write(prop.Order);
				Write(number);
			}
		}

		private void WriteIntField(PropertyDescriptor prop, Object value)
		{
			int number = (int) value;
			if (number != 0)
			{
				if (prop != null) Write(prop.Order);
				Write(number);
			}
		}

		/// <summary>
		/// Guid.Empty is omitted; any other value is its 16 ToByteArray bytes.
		/// </summary>
		private void WriteGuidField(PropertyDescriptor prop, Object value)
		{
			Guid id = (Guid) value;
			if (id != Guid.Empty)
			{
				if (prop != null) Write(prop.Order);
				Write(id.ToByteArray());
			}
		}

		private void WriteDateTimeValue(DateTime value)
		{
			// A value equal to Defaults.MinDate is written as 0, MinValue as Defaults.MinDate.Ticks,
			// and anything else as its ticks. This check comes first, so it wins if the two values
			// coincide.
			if (value == Defaults.MinDate) 	{
				Write((long)0);
				return;
			}
			if (value == DateTime.MinValue) 	{
				Write(Defaults.MinDate.Ticks);
				return;
			}
			Write(value.Ticks);
		}

		/// <summary>
		/// MinValue is skipped before WriteDateTimeValue is reached, so the MinValue branch there
		/// only takes effect for values coming from DiffDateTime.
		/// </summary>
		private void WriteDateTimeField(PropertyDescriptor prop, Object value)
		{
			DateTime date = (DateTime) value;
			if (date != DateTime.MinValue)
			{
				if (prop != null) Write(prop.Order);
				WriteDateTimeValue(date);
			}
		}

		/// <summary>
		/// The float is widened to an 8-byte double, which is exact, so the reader must read a
		/// double.
		/// </summary>
		private void WriteFloatField(PropertyDescriptor prop, Object value)
		{
			float number = (float) value;
			if (number != 0f)
			{
				if (prop != null) Write(prop.Order);
				Write(Convert.ToDouble(number));
			}
		}

		private void WriteDoubleField(PropertyDescriptor prop, Object value)
		{
			double number = (double) value;
			if (number != 0d)
			{
				if (prop != null) Write(prop.Order);
				Write(number);
			}
		}

		/// <summary>
		/// Compared as decimal but stored as double, so precision can drop on the way out.
		/// </summary>
		private void WriteDecimalField(PropertyDescriptor prop, Object value)
		{
			decimal number = (decimal) value;
			if (number != 0m)
			{
				if (prop != null) Write(prop.Order);
				Write(Convert.ToDouble(number));
			}
		}

		/// <summary>
		/// The default is a space, not '\0': ' ' is omitted while '\0' is written. The char takes 1
		/// to 3 bytes under the writer's encoding.
		/// </summary>
		private void WriteCharField(PropertyDescriptor prop, Object value)
		{
			char character = (char) value;
			if (character != ' ')
			{
				if (prop != null) Write(prop.Order);
				Write(character);
			}
		}

		private void WriteByteField(PropertyDescriptor prop, Object value)
		{
			byte number = (byte) value;
			if (number != 0)
			{
				if (prop != null) Write(prop.Order);
				Write(number);
			}
		}

		/// <summary>
		/// Only true is written, as the tag followed by the byte 1; false leaves no trace.
		/// </summary>
		public void WriteBool(PropertyDescriptor prop, Object value)
		{
			bool flag = (bool) value;
			if (flag)
			{
				if (prop != null) Write(prop.Order);
				Write(flag);
			}
		}


		//---------------------------------DIFF Write Section ----------------------------------

		public bool DiffObjects(List<PropertyDescriptor> properties, object data, object original)
		{
			bool isChanged = false;
			if (original == null)
			{
				if (data != null) {
					WriteFields(properties, data);
					isChanged = true;
				}
				return isChanged;
			}

			foreach (PropertyDescriptor prop in properties)
			{
				object value = prop.Getter(data);
				object oldValue = prop.Getter(original);
				// Array diffs cover only byte, char and int. String arrays, which WriteFields
				// accepts, throw here.
				if ( prop.IsArray )
					switch ( prop.DataType ) {
						case SQDataTypeEnum.TByte: DiffByteArray( prop, ref isChanged, (byte[])value, (byte[])oldValue); break;
						case SQDataTypeEnum.TChar: DiffCharArray( prop, ref isChanged, (char[])value, (char[])oldValue); break;
						case SQDataTypeEnum.TInt: DiffIntArray( prop, ref isChanged, (Int32[])value, (Int32[])oldValue); break;
						default: throw new Exception("No Writer defined for Array: "+prop.Name );
					}
				else
				switch ( prop.DataType )
				{
					case SQDataTypeEnum.TBoolean: DiffBool(prop, ref isChanged, (bool)value, (bool)oldValue); break;
					case SQDataTypeEnum.TByte: DiffByte(prop, ref isChanged, (byte)value, (byte)oldValue); break;
					case SQDataTypeEnum.TChar: DiffChar(prop, ref isChanged, (char)value, (char)oldValue); break;
					case SQDataTypeEnum.TDecimal: DiffDecimal(prop, ref isChanged, (decimal)value, (decimal)oldValue); break;
					case SQDataTypeEnum.TDouble: DiffDouble(prop, ref isChanged, (double)value, (double)oldValue); break;
					case SQDataTypeEnum.TFloat: DiffFloat(prop, ref isChanged, (float)value, (float)oldValue); break;
					case SQDataTypeEnum.TGuid: DiffGuid(prop, ref isChanged, (Guid)value, (Guid)oldValue); break;
					case SQDataTypeEnum.TDateTime: DiffDateTime(prop, ref isChanged, (DateTime)value, (DateTime)oldValue); break;
					case SQDataTypeEnum.TInt: DiffInt(prop, ref isChanged, (int)value, (int)oldValue); break;
					case SQDataTypeEnum.TLong: DiffLong(prop, ref isChanged, (long)value, (long)oldValue); break;
					case SQDataTypeEnum.TSByte: DiffSByte(prop, ref isChanged, (sbyte)value, (sbyte)oldValue); break;
					case SQDataTypeEnum.TShort: DiffShort(prop, ref isChanged, (short)value, (short)oldValue); break;
					case SQDataTypeEnum.TString: DiffString(prop, ref isChanged, (string)value, (string)oldValue); break;
					case SQDataTypeEnum.TUInt: DiffUInt(prop, ref isChanged, (uint)value, (uint)oldValue); break;
					case SQDataTypeEnum.TULong: DiffULong(prop, ref isChanged, (ulong)value, (ulong)oldValue); break;
					case SQDataTypeEnum.TUShort: DiffUShort(prop, ref isChanged, (ushort)value, (ushort)oldValue); break;
					case SQDataTypeEnum.TNullable: DiffNullable(prop, ref isChanged, value, oldValue); break;
					case SQDataTypeEnum.XClass: DiffClass(prop, ref isChanged, value, oldValue); break;
					// Lists whose ItemType is a value type or is named "String" are compared
					// position by position. Every other list, including one with a null ItemType,
					// goes to DiffList, which pairs elements by key.
					case SQDataTypeEnum.XList: if ( prop.ItemType != null && ( prop.ItemType.IsValueType || prop.ItemTypeName == "String" ) ) 
									DiffValueList(prop, ref isChanged, value, oldValue);
								else DiffList(prop, ref isChanged, value, oldValue); break;
					default: throw new Exception("No Writer defined for : "+prop.Name );
				}
			}
			return isChanged;
		}

		/// <summary>
		/// Writes one of three records: a whole new list, a delete-all, or a header followed by a
		/// record for each element that was added, removed or changed.
		/// </summary>
		private void DiffList(PropertyDescriptor prop, ref bool changed, object value, object oldValue)
		{
			if ( value == null && oldValue == null)
				return;

			// When filter on Col Write
			if ( prop.IsDeferred) {
				// The HasLoadedOrAssignedValues property is read by reflection. When neither side
				// reports it as set, the method returns before either collection is enumerated.
				bool isLoaded = false;
				if ( value != null)
					isLoaded = (bool)value.GetType().GetProperty("HasLoadedOrAssignedValues").GetValue(value, null);
				bool wasLoaded = false;
				if ( oldValue != null)
					wasLoaded = (bool)oldValue.GetType().GetProperty("HasLoadedOrAssignedValues").GetValue(oldValue, null);
				if (! isLoaded && ! wasLoaded)
					return;
			}

		// Old list missing or empty: the record is tag, 0, 52, then the whole new list in
		// full-write form. Nothing is written if the new list is also empty or EntityBase.AllRemoved
		// returns true for it.
		if ( oldValue == null || ((oldValue as ICollection).Count == 0 ))	{
			if (value == null || ((value as ICollection).Count == 0))
				return;
			if ( EntityBase.AllRemoved( value as ICollection ) )
				return;

			if (prop != null) Write(prop.Order);
			Write((byte)0);
			Write((byte)SQDataTypeEnum.XList);
			WriteListField( null, value );
			changed = true;
			return;
		}
		// The new list is empty but the old one has items: tag, 0, 0 asks the reader to remove
		// every element.
		if ( value == null || ((value as ICollection).Count == 0))	{	// empty = DELETE all
			if (prop != null) Write(prop.Order);
			Write((byte)0);
			Write((byte)0); // DELETE OP
			changed = true;
			return;
		}
			// Records the start so that the header can be patched or truncated away later. The
			// header is tag, the XList byte, then a 4-byte int placeholder for the number of
			// element records.
			long oldPos = BaseStream.Position;
			if (prop != null)
				Write(prop.Order);
			Write((byte)SQDataTypeEnum.XList);
			Write(0);
			bool isChanged = false;
			int nbChanged = 0;
			List<object> remaining = new List<object>();
			// Items that are IChangeTracked and IsSelected are left out. An old item whose key
			// matches one of them then finds no partner and is written as a removal.
			foreach ( var item in value as ICollection )
				if ( ! ( item is IChangeTracked ) ||  ! ( item as IChangeTracked).IsSelected )
					remaining.Add(item);
			// Every old element must be IComparable. The first remaining new element with
			// CompareTo equal to 0 is its partner, and it is taken out of remaining, so duplicate
			// keys pair one to one in order.
			foreach ( var oldItem in oldValue as ICollection ) {
				if ( ! (oldItem  is IComparable ) )
					throw new Exception(prop.Name +" can not Diff List for lack of IComparable (key)...");
				int idx = -1;
				for (int i = 0; i < remaining.Count; i++)
					if ((oldItem as IComparable).CompareTo( remaining[i] )==0) {
						idx = i; break; }
				if ( idx >= 0) {
					object match = remaining[idx];
					remaining.RemoveAt(idx);
					if ( DiffClass(null, ref isChanged, match, oldItem) )
					{
						nbChanged++;
					}
				}	else
				{
					// No partner was found, so DiffClass gets a null value and writes a removal
					// record keyed by the old element.
					if ( DiffClass(null, ref isChanged, null, oldItem) )
						nbChanged++;
				}
			}
			// Whatever is left in remaining had no old counterpart, so each one becomes an
			// addition record.
			foreach ( object added in remaining )
				{
				if ( DiffClass(null, ref isChanged, added, null) )
					nbChanged++;
				}
			if ( nbChanged > 0 )
			{
				// The placeholder sits after the tag and the op byte, so +2 only lands on it if
				// Order is written as a single byte. Without a tag it sits one byte in. When no
				// element changed, the stream is cut back to oldPos, dropping this header and any
				// nested records.
				long savePos = BaseStream.Position;
				if (prop != null)
					BaseStream.Position = oldPos + 2;
				else
					BaseStream.Position = oldPos + 1;
				// The placeholder is a fixed-width int, so overwriting it does not shift the
				// records after it. For example, one changed, one removed and one added element
				// patch it to 3.
				Write(nbChanged);
				changed = true;
				BaseStream.Position = savePos;
			}	else
				BaseStream.SetLength(BaseStream.Position = oldPos);
		}

		/// <summary>
		/// Returns true when it wrote a record. With prop null, as DiffList calls it, no tag is
		/// written and the record starts at its op byte.
		/// </summary>
		private bool DiffClass(PropertyDescriptor prop, ref bool changed, object value, object oldValue)
		{
			// An entity flagged IsRemoved counts as absent, so against an existing
			// original it yields a removal record.
			if ( value is EntityBase && (value as EntityBase).IsRemoved )
				value = null;

			if ( value == null && oldValue == null)
				return false;
			// Addition: tag, 0, the XClass byte, then the new object in WriteClassField form
			// without a tag.
			if ( oldValue == null )	{
				if (prop != null) Write(prop.Order);
				Write((byte)0);
				Write((byte)SQDataTypeEnum.XClass);
				WriteClassField( null, value );
				changed = true;
				return true;
			}
			if ( value == null ) {
				if (prop != null) Write(prop.Order);
				Write((byte)SQDataTypeEnum.XClass);
				// oldValue must implement ILoadable; its descriptor supplies the key fields that
				// identify the removed object.
				WriteFields( (oldValue as ILoadable).GetClassDescriptor().Properties, oldValue, true );
				WriteEndMarker();
				WriteEndMarker();
				// This final 0 stands where a change record has its second XClass byte, which is
				// what marks the record as a removal rather than a change.
				Write((byte)0);
				changed = true;
				return true;
			}
 			// Change layout: tag, 51, old key fields, two end markers, 51, then the nested diff.
 			// If the nested diff reports no change, the stream is cut back over the whole
 			// record.
 			long oldPos = BaseStream.Position;
			if (prop != null)
				Write(prop.Order);
			Write((byte)SQDataTypeEnum.XClass);
			WriteFields( (oldValue as ILoadable).GetClassDescriptor().Properties, oldValue, true );
			WriteEndMarker();
			WriteEndMarker();
			Write((byte)SQDataTypeEnum.XClass);
			// The nested comparison is handed to the descriptor of value through DiffObject. This
			// writer is passed along, so nested records follow the header in the same stream.
			if ( (value as ILoadable).GetClassDescriptor().DiffObject( this, value, oldValue ) )
			{
				changed = true;
				return true;
			}
			// Truncation removes the tag, header and key fields that were written speculatively,
			// so an unchanged object leaves no bytes behind.
			BaseStream.SetLength(BaseStream.Position = oldPos);
			return false;
		}

		/// <summary>
		/// The type is chosen by the runtime type of value, so both sides are expected to box the
		/// same underlying type. The record is tag, then old, then new. Each side is either a 0
		/// byte for null or a type byte followed by the value. For example, null changed to 5 as an
		/// int gives tag, 00, the TInt byte, 05 00 00 00.
		/// </summary>
		private void DiffNullable(PropertyDescriptor prop, ref bool changed, object value, object oldValue)
		{
			if (value == null && oldValue == null)
				return;
			bool isChanged = true;
			if ( value != null && oldValue != null)
			switch ( value.GetType().Name ) {
				case "Guid": if ((Guid)value == (Guid)oldValue) isChanged = false; break;
				case "Byte": if ((byte)value == (byte)oldValue) isChanged = false; break;
				case "SByte": if ((sbyte)value == (sbyte)oldValue) isChanged = false; break;
				case "Int16": if ((Int16)value == (Int16)oldValue) isChanged = false; break;
				case "UInt16": if ((UInt16)value == (UInt16)oldValue) isChanged = false; break;
				case "Int32": if ((Int32)value == (Int32)oldValue) isChanged = false; break;
				case "UInt32": if ((UInt32)value == (UInt32)oldValue) isChanged = false; break;
				case "Int64": if ((Int64)value == (Int64)oldValue) isChanged = false; break;
				case "UInt64": if ((UInt64)value == (UInt64)oldValue) isChanged = false; break;
				case "Decimal": if ((decimal)value == (decimal)oldValue) isChanged = false; break;
				case "Double": if ((double)value == (double)oldValue) isChanged = false; break;
				case "DateTime": if ((DateTime)value == (DateTime)oldValue) isChanged = false; break;
				case "Boolean": if ((bool)value == (bool)oldValue) isChanged = false; break;
				default: throw new Exception(prop.Name+" No Writer defined for Nullable: "+value.GetType().Name );
			}
			if ( ! isChanged ) return;

			if (prop != null)
				Write(prop.Order);
			if (oldValue == null) 	{
				Write((byte)0);
			}	else
				WriteNullableField( null, oldValue );
			if (value == null) 	{
				Write((byte)0);
			}	else
				WriteNullableField( null, value );
			changed = true;
		}

		/// <summary>
		/// Checks only the first values.Length positions; the diff callers compare lengths first
		/// and short-circuit, so oldValues is never shorter than values here.
		/// </summary>
		public static bool ArrayDiffers(int[] values, int[] oldValues)
		{
			for ( int i=0; i<values.Length; i++ )
				if ( values[ i ] != oldValues[ i ] )
					return true;
			return false;
		}

		public static bool ArrayDiffers(byte[] values, byte[] oldValues)
		{
			for ( int i=0; i<values.Length; i++ )
				if ( values[ i ] != oldValues[ i ] )
					return true;
			return false;
		}

		/// <summary>
		/// Uses Equals, so boxed elements are compared by value rather than by reference.
		/// </summary>
		public static bool ListDiffers(IList values, IList oldValues)
		{
			for ( int i=0; i<values.Count; i++ )
				if ( ! values[ i ].Equals( oldValues[ i ] ) )
					return true;
			return false;
		}

		/// <summary>
		/// Record layout is tag, then the old side, then the new side. Each side is a 7-bit count,
		/// or -1 for null (five bytes), followed by the elements. WriteListField writes its own
		/// count again, so the old list [1, 2] of ints gives 02, 02, then two 4-byte ints. An empty
		/// list gives only 00.
		/// </summary>
		private void DiffValueList(PropertyDescriptor prop, ref bool changed, object value, object oldValue)
		{
			IList values = (value as IList);
			IList oldValues = (oldValue as IList);
			if (value == null && oldValue == null)
				return;
			if ( value == null && oldValue != null || value != null && oldValue == null
					|| values.Count != oldValues.Count || ListDiffers(values, oldValues) ) {
				if (prop != null)
					Write(prop.Order);
				if (oldValue == null) 	{	// empty = DELETE all
					WriteCount(-1);
				}	else {
					WriteCount(oldValues.Count );
					if ( oldValues.Count > 0 )
						WriteListField( null, oldValues );
				}
				if (value == null) 	{	// empty = DELETE all
					WriteCount(-1);
				}	else {
					WriteCount(values.Count );
					if ( values.Count > 0 )
						WriteListField( null, values );
				}
				changed = true;
			}
		}

		/// <summary>
		/// Same layout as the byte version. The chars are encoded with the writer's encoding after
		/// a count given in characters.
		/// </summary>
		private void DiffCharArray(PropertyDescriptor prop, ref bool changed, char[] value, char[] oldValue)
		{
			if (value == null && oldValue == null)
				return;
			if ( value == null && oldValue != null || value != null && oldValue == null
					|| value.Length != oldValue.Length || ArrayDiffers(value, oldValue) ) {
				if (prop != null)
					Write(prop.Order);
				if (oldValue == null) 	{	// empty = DELETE all
					WriteCount(-1);
				}	else {
					WriteCount(oldValue.Length);
					if ( oldValue.Length > 0 )
						Write(oldValue);
				}
				if (value == null) 	{	// empty = DELETE all
					WriteCount(-1);
				}	else {
					WriteCount(value.Length);
					if ( value.Length > 0 )
						Write(value);
				}
				changed = true;
			}
		}

		/// <summary>
		/// WriteIntArray with prop null writes its own count and no tag, so each side is a single
		/// count followed by 7-bit elements, with no repeated count as in DiffValueList.
		/// </summary>
		private void DiffIntArray(PropertyDescriptor prop, ref bool changed, int[] value, int[] oldValue)
		{
			if (value == null && oldValue == null)
				return;
			if ( value == null && oldValue != null || value != null && oldValue == null
					|| value.Length != oldValue.Length || ArrayDiffers(value, oldValue) ) {
				if (prop != null)
					Write(prop.Order);
				if (oldValue == null) 	{	// empty = DELETE all
					WriteCount(-1);
				}	else
					WriteIntArray( null, oldValue );
				if (value == null) 	{	// empty = DELETE all
					WriteCount(-1);
				}	else
					WriteIntArray( null, value );
				changed = true;
			}
		}

		public static bool ArrayDiffers(char[] value, char[] oldValue)
		{
			for ( int i=0; i<value.Length; i++ )
				if ( value[ i ] != oldValue[ i ] )
					return true;
			return false;
		}

		/// <summary>
		/// Each side is a 7-bit count, or -1 for null, followed by the raw bytes; a reader tells
		/// null from empty by -1 versus 0.
		/// </summary>
		private void DiffByteArray(PropertyDescriptor prop, ref bool changed, byte[] value, byte[] oldValue)
		{
			if (value == null && oldValue == null)
				return;
			if ( value == null && oldValue != null || value != null && oldValue == null
					|| value.Length != oldValue.Length || ArrayDiffers(value, oldValue) ) {
				if (prop != null)
					Write(prop.Order);
				if (oldValue == null) 	{	// empty = DELETE all
					WriteCount(-1);
				}	else {
					WriteCount(oldValue.Length );
					if ( oldValue.Length > 0 )
						Write(oldValue);
				}
				if (value == null) 	{	// empty = DELETE all
					WriteCount(-1);
				}	else {
					WriteCount(value.Length);
					if ( value.Length > 0 )
						Write(value);
				}
				changed = true;
			}
		}

		/// <summary>
		/// Each scalar diff writes tag, old value and new value in fixed width, little-endian, and
		/// only when they differ.
		/// </summary>
		private void DiffUShort(PropertyDescriptor prop, ref bool changed, ushort value, ushort oldValue)
		{
			if (value != oldValue)
			{
				if (prop != null)
					Write(prop.Order);
				Write(oldValue);
				Write(value);
				changed = true;
			}
		}

		private void DiffULong(PropertyDescriptor prop, ref bool changed, ulong value, ulong oldValue)
		{
			if (value != oldValue)
			{
				if (prop != null)
					Write(prop.Order);
				Write(oldValue);
				Write(value);
				changed = true;
			}
		}

		private void DiffUInt(PropertyDescriptor prop, ref bool changed, uint value, uint oldValue)
		{
			if (value != oldValue)
			{
				if (prop != null)
					Write(prop.Order);
				Write(oldValue);
				Write(value);
				changed = true;
			}
		}

		/// <summary>
		/// Null is treated as "", so a change between null and empty writes nothing. Both sides are
		/// written as length-prefixed strings.
		/// </summary>
		private void DiffString(PropertyDescriptor prop, ref bool changed, String value, String oldValue)
		{
			if ( oldValue == null)
				oldValue = "";
			if ( value == null)
				value = "";
			if (value != oldValue)
			{
				if (prop != null)
					Write(prop.Order);
				Write(oldValue);
				Write(value);
				changed = true;
			}
		}

		private void DiffShort(PropertyDescriptor prop, ref bool changed, Int16 value, Int16 oldValue)
		{
			if (value != oldValue)
			{
				if (prop != null)
					Write(prop.Order);
				Write(oldValue);
				Write(value);
				changed = true;
			}
		}

		private void DiffSByte(PropertyDescriptor prop, ref bool changed, SByte value, SByte oldValue)
		{
			if (value != oldValue)
			{
				if (prop != null)
					Write(prop.Order);
				Write(oldValue);
				Write(value);
				changed = true;
			}
		}

		private void DiffLong(PropertyDescriptor prop, ref bool changed, Int64 value, Int64 oldValue)
		{
			if (value != oldValue)
			{
				if (prop != null)
					Write(prop.Order);
				Write(oldValue);
				Write(value);
				changed = true;
			}
		}

		private void DiffInt(PropertyDescriptor prop, ref bool changed, int value, int oldValue)
		{
			if (value != oldValue)
			{
				if (prop != null)
					Write(prop.Order);
				Write(oldValue);
				Write(value);
				changed = true;
			}
		}

		private void DiffGuid(PropertyDescriptor prop, ref bool changed, Guid value, Guid oldValue)
		{
			if (value != oldValue)
			{
				if (prop != null)
					Write(prop.Order);
				Write(oldValue.ToByteArray());
				Write(value.ToByteArray());
				changed = true;
			}
		}

		/// <summary>
		/// Both sides go through WriteDateTimeValue, so MinValue and Defaults.MinDate are written
		/// under their mapped encodings rather than as plain ticks.
		/// </summary>
		private void DiffDateTime(PropertyDescriptor prop, ref bool changed, DateTime value, DateTime oldValue)
		{
			if (value != oldValue)
			{
				if (prop != null)
					Write(prop.Order);
				WriteDateTimeValue(oldValue);
				WriteDateTimeValue(value);
				changed = true;
			}
		}

		/// <summary>
		/// Compared as float and written as two widened doubles.
		/// </summary>
		private void DiffFloat(PropertyDescriptor prop, ref bool changed, float value, float oldValue)
		{
			if (value != oldValue)
			{
				if (prop != null)
					Write(prop.Order);
				Write(Convert.ToDouble(oldValue));
				Write(Convert.ToDouble(value));
				changed = true;
			}
		}

		private void DiffDouble(PropertyDescriptor prop, ref bool changed, double value, double oldValue)
		{
			if (value != oldValue)
			{
				if (prop != null)
					Write(prop.Order);
				Write(oldValue);
				Write(value);
				changed = true;
			}
		}

		/// <summary>
		/// The comparison is in decimal but the output is in double, so a record can be written
		/// whose two doubles are equal when the decimals differ only beyond double precision.
		/// </summary>
		private void DiffDecimal(PropertyDescriptor prop, ref bool changed, decimal value, decimal oldValue)
		{
			if (value != oldValue)
			{
				if (prop != null)
					Write(prop.Order);
				Write(Convert.ToDouble(oldValue));
				Write(Convert.ToDouble(value));
				changed = true;
			}
		}

		private void DiffChar(PropertyDescriptor prop, ref bool changed, char value, char oldValue)
		{
			if (value != oldValue)
			{
				if (prop != null)
					Write(prop.Order);
				Write(oldValue);
				Write(value);
				changed = true;
			}
		}

		private void DiffByte(PropertyDescriptor prop, ref bool changed, byte value, byte oldValue)
		{
			if (value != oldValue)
			{
				if (prop != null)
					Write(prop.Order);
				Write(oldValue);
				Write(value);
				changed = true;
			}
		}

		/// <summary>
		/// Changes to a property named IsUpdated are never recorded. prop.Name is read before the
		/// null check, so this method needs a non-null prop.
		/// </summary>
		public void DiffBool(PropertyDescriptor prop, ref bool changed, bool value, bool oldValue)
		{
			if (value != oldValue && prop.Name != "IsUpdated" )
			{
				if (prop != null)
					Write(prop.Order);
				Write(oldValue);
				Write(value);
				changed = true;
			}
		}

		/// <summary>
		/// Uses a fixed 4-byte length, not the 7-bit count. Null is written as -1, and an empty
		/// array as 0 with nothing after it.
		/// </summary>
		public void WriteLengthPrefixedBytes(byte[] data)
		{
			if (data == null) {
				Write(-1);
				return;
			}
			Write(data.Length);
			Write(data);
			return;
		}
	}
}
