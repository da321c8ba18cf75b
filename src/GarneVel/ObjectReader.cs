/*
 * Rebuilds object state from a binary stream of property records, each starting with an order byte
 * and ended as a run by 0xFF. ReadProperties writes each value straight into a target, walking
 * descriptors sorted by Order and handing back any order it does not own, so the base-class list
 * can continue from the same position. CompareProperties reads two values per record, as loaded
 * and as edited, and checks the loaded one against what the target holds now; it then applies the
 * edit or appends a conflict message. For entity lists it also adds or removes rows through a data
 * context found by reflection, with method names chosen when DataContext is set. Both paths end by
 * clearing or stamping change-tracking flags when tracking is on.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using GalriVan;
namespace GarneVel
{
    /// <summary>
    /// Extends BinaryReader, so every primitive read uses its little-endian layout and UTF-8 text
    /// decoding on the stream given to the constructor. One instance owns the stream position
    /// shared by all nested reads, which wrap it in CustomObjectReader or pass its BaseStream on.
    /// </summary>
    public class ObjectReader : BinaryReader
    {
        /// <summary>
        /// Written into a property named UpdatedBy by SetUpdateStamp; it stays at its default when
        /// the one-argument constructor is used.
        /// </summary>
        public Guid UserId;
        /// <summary>
        /// When true, ReadProperties skips its change-tracking step, and the flag is passed down to
        /// nested class and list reads.
        /// </summary>
        public bool IgnoreTracking;
        /// <summary>
        /// Looked at only inside the tracking step of ReadProperties: true clears IsUpdated on the
        /// target instead of stamping it. CompareProperties does not consult it.
        /// </summary>
        public bool DiscardChanges;
        /// <summary>
        /// Context whose tables receive inserts and removals during CompareProperties; while it is
        /// null the context helpers do nothing.
        /// </summary>
        private object dataContext;
        private string dataContextBaseName;
        /// <summary>
        /// Method names looked up by reflection on each context table; they stay null until
        /// DataContext is assigned.
        /// </summary>
        private string insertMethodName;
        private string removeMethodName;
        /// <summary>
        /// True when the context derives from a class named DbContext. It decides whether a deleted
        /// list item is also taken out of the in-memory list, and whether a list is copied before
        /// its rows are removed.
        /// </summary>
        private bool isDbContext;


        /// <summary>
        /// Not assigned in this class; Read hands it to ParameterSet.Apply after all properties are
        /// read, and only when it has been set.
        /// </summary>
        public List<ParameterSet> ParamSets;

        //'--- Requires that object passed in is of equal type(class) as the object serialized (so serialize then deserialize into same object type!)
        public static void Read(byte[] data, ClassDescriptor classDescriptor, object target, bool ignoreTracking)
        {
            // Wraps the bytes in a MemoryStream, which supports seeking, so the stream overload
            // takes its direct path instead of copying again.
            Read(new MemoryStream(data), classDescriptor, target, ignoreTracking);
        }

        /// <summary>
        /// Fills target in two passes over one stream: the descriptor's own properties, then its
        /// base class's properties.
        /// </summary>
        public static void Read(Stream stream, ClassDescriptor classDescriptor, object target, bool ignoreTracking = false)
        {
            // ReadProperties steps the position back one byte and compares Position with Length,
            // both of which need a seekable stream. A non-seekable stream is first read whole into
            // a byte array and replayed through the byte overload.
            if (!stream.CanSeek)
            {
                Read(StreamUtils.ReadFully(stream, 4096), classDescriptor, target, ignoreTracking);
                return;
            }
            // A fresh reader per call, so UserId stays at its default and DiscardChanges stays
            // false on this path.
            ObjectReader reader = new ObjectReader(stream);
            reader.IgnoreTracking = ignoreTracking;

            // Example: derived Orders 1 and 2, base Orders 10 and 11, stream 1, 2, 10, 11, FF.
            // This call reads 1 and 2, meets 10, rewinds and returns without its tracking step.
            // The base-class call then reads 10 and 11, stops at FF and runs tracking against the
            // base-class list, which is where SetUpdateStamp looks for UpdatedBy and UpdateTag.
            reader.ReadProperties(classDescriptor.Properties, target);
            // A descriptor with no base class makes this a single pass.
            if (classDescriptor.BaseClass != null)
            {
                reader.ReadProperties(classDescriptor.BaseClass.Properties, target);
            }

            // Parameter sets are applied last, after every property setter has run on target.
            if (reader.ParamSets != null)
            {
                ParameterSet.Apply("SQParams Create ", reader.BaseStream, reader.ParamSets, target);
            }

        }

        /// <summary>
        /// Reads the shared flag from ClassDescriptor on every access, so a change to it takes
        /// effect even during a read already in progress.
        /// </summary>
        public static bool IsTrackingEnabled
        {
            get
            {
                return ClassDescriptor.IsTrackingEnabled;
            }
        }

        //'--- Set context object for Property Update! (if of type DbContext you use Add/Remove isntead of InsertOnSubmit/DeleteOnSubmit)
        public object DataContext
        {
            get { return this.dataContext; }
            set
            {
                // The setter also derives the insert and remove method names used by
                // InsertIntoContext and DeleteFromContext, so the context should be assigned
                // before any comparison that is meant to update it.
                this.dataContext = value;

                // The inheritance chain is searched for a class named DbContext, at any depth
                // below it.
                Type baseType = dataContext.GetType().BaseType;
                // Matching is by simple type name only, and the search starts at the base type, so
                // the context object's own class is not tested.
                while (baseType != null && baseType.Name != "DbContext")
                {
                    baseType = baseType.BaseType;
                }
                this.dataContextBaseName = baseType != null ? baseType.Name : "";

                // Example: a context deriving from DbContext gets Add and Remove, and any other
                // context gets InsertOnSubmit and DeleteOnSubmit. The chosen pair must exist as
                // public methods on each table the comparison touches, since GetMethod is called
                // by name.
                if (this.dataContextBaseName == "DbContext")
                {
                    this.insertMethodName = "Add";
                    this.removeMethodName = "Remove";
                    this.isDbContext = true;
                }
                else
                {
                    this.insertMethodName = "InsertOnSubmit";
                    this.removeMethodName = "DeleteOnSubmit";
                    this.isDbContext = false;
                }
            }
        }

        public ObjectReader(Stream stream) : base(stream)
        {

        }

        /// <summary>
        /// Use this constructor when tracked targets should be stamped with a user, since UserId is
        /// the value SetUpdateStamp writes into UpdatedBy.
        /// </summary>
        public ObjectReader(Stream stream, Guid userId) : base(stream)
        {
            this.UserId = userId;
        }

        /// <summary>
        /// Built anew on every access from the current BaseStream and ParamSets by
        /// ParameterSet.GetList.
        /// </summary>
        public List<ParameterSet> ParamSetList
        {
            get
            {
                return ParameterSet.GetList(this.BaseStream, this.ParamSets);
            }
        }

        /// <summary>
        /// Narrows the stream's long position to int with an unchecked cast, so positions past
        /// int.MaxValue do not come out correctly.
        /// </summary>
        public int Position
        {
            get { return (int) this.BaseStream.Position; }
        }

        /// <summary>
        /// Counts use BinaryReader's 7-bit form: seven value bits per byte, with the high bit set
        /// while more bytes follow. Example: 300 is stored as 0xAC 0x02. A value of -1 takes five
        /// bytes, which is how CompareProperties can receive its -1 marker for null.
        /// </summary>
        public int ReadCount()
        {
            return this.Read7BitEncodedInt();
        }

        /// <summary>
        /// Unlike counts, this length is a fixed four-byte Int32.
        /// </summary>
        public byte[] ReadByteArray()
        {
            int length = this.ReadInt32();

            // A negative length stands for a null array, and zero yields an empty array from
            // ReadBytes.
            if (length < 0)
            {
                return null;
            }
            return this.ReadBytes(length);
        }

        /// <summary>
        /// Records must arrive in ascending Order and the list must be sorted by Order, because the
        /// index below only moves forward. isNested is not read in this method.
        /// </summary>
        public void ReadProperties(List<PropertyDescriptor> properties, object target, bool isNested = false)
        {
            int index = -1; // starting position for note property dictionary, should always be sorted by order

            PropertyDescriptor property = null;

            // The loop also ends when the stream runs out, and the tracking step below still runs
            // in that case.
            while (BaseStream.Position < BaseStream.Length)
            {
                byte opcode = ReadByte();

                // 0xFF closes the record run and is consumed, so the next reader starts after it.
                if (BaseStream.Position == BaseStream.Length || opcode == 0xFF)
                {
                    break;
                }

                // Advances past descriptors whose Order is below the opcode. Example: with Orders
                // 1, 3 and 5, opcode 3 moves the index from -1 to 1; a later opcode 4 lands on
                // Order 5.
                for (index += 1; index < properties.Count && properties[index].Order < opcode; index++)
                {

                }

                // Continuing that example, opcode 4 finds Order 5, so the record belongs to
                // someone else. The byte is pushed back and the method returns without the
                // tracking step, leaving the record for the next ReadProperties call. The same
                // happens when the index runs past the end of the list.
                if (index == properties.Count || properties[index].Order != opcode)
                {
                    BaseStream.Position = BaseStream.Position - 1;
                    return;
                }

                property = properties[index];

                object value;

                // Array records carry a 7-bit count before the elements. Only byte, char, int and
                // string elements are handled; any other array type throws.
                if (property.IsArray)
                {

                    switch (property.DataType)
                    {
                        case SQDataTypeEnum.TByte:
                        {
                            int length = ReadCount();
                            if (length == 0)
                            {
                                value = new byte[] {};
                            }
                            else
                            {
                                value = ReadBytes(length);
                            }
                            break;
                        }
                        case SQDataTypeEnum.TChar:
                        {
                            int length = ReadCount();
                            if (length == 0)
                            {
                                value = new char[] {};
                            }
                            else
                            {
                                // ReadChars takes a count of characters, not bytes, and decodes as
                                // many UTF-8 bytes as those characters need.
                                value = ReadChars(length);
                            }
                            break;
                        }
                        case SQDataTypeEnum.TInt:
                        {
                            int length = ReadCount();
                            if (length == 0)
                            {
                                value = new int[] {};
                            }
                            else
                            {
                                // Int array elements are 7-bit encoded, not fixed four-byte
                                // values; see ReadIntArray.
                                value = ReadIntArray(length);
                            }
                            break;
                        }
                        case SQDataTypeEnum.TString:
                        {
                            int length = ReadCount();
                            if (length == 0)
                            {
                                value = new string[] {};
                            }
                            else
                            {
                                value = ReadStringArray(length);
                            }
                            break;
                        }
                        default:
                            throw new Exception("No Reader defined for Array: " + property.Name);
                    }

                }
                else
                {
                    // Scalar records hold a single value whose encoding follows the descriptor's
                    // DataType, not the CLR type of the property.
                    switch (property.DataType)
                    {
                        case SQDataTypeEnum.TBoolean:
                            value = ReadBoolean();
                            break;
                        case SQDataTypeEnum.TByte:
                            value = ReadByte();
                            break;
                        case SQDataTypeEnum.TChar:
                            value = ReadChar();
                            break;
                        case SQDataTypeEnum.TDecimal:
                            // Decimals travel as doubles, so a decimal read here holds no more
                            // precision than a double carried. Convert.ToDecimal keeps at most 15
                            // significant digits.
                            value = Convert.ToDecimal(ReadDouble());
                            break;
                        case SQDataTypeEnum.TDouble:
                            value = ReadDouble();
                            break;
                        case SQDataTypeEnum.TFloat:
                            // Floats are also stored as eight-byte doubles and are narrowed after
                            // reading.
                            value = (float) ReadDouble();
                            break;
                        case SQDataTypeEnum.TGuid:
                            // Sixteen raw bytes, in the byte order the Guid(byte[]) constructor
                            // expects.
                            value = new Guid(ReadBytes(16));
                            break;
                        case SQDataTypeEnum.TDateTime:
                            // The Int64 is a tick count, and the resulting DateTime has Kind
                            // Unspecified whatever Kind it had when written.
                            value = new DateTime(ReadInt64());
                            break;
                        case SQDataTypeEnum.TInt:
                            value = ReadInt32();
                            break;
                        case SQDataTypeEnum.TLong:
                            value = ReadInt64();
                            break;
                        case SQDataTypeEnum.TSByte:
                            value = ReadSByte();
                            break;
                        case SQDataTypeEnum.TShort:
                            value = ReadInt16();
                            break;
                        case SQDataTypeEnum.TString:
                            // BinaryReader strings are prefixed with their UTF-8 byte length in
                            // 7-bit form; this call cannot return null.
                            value = ReadString();
                            break;
                        case SQDataTypeEnum.TUInt:
                            value = ReadUInt32();
                            break;
                        case SQDataTypeEnum.TULong:
                            value = ReadUInt64();
                            break;
                        case SQDataTypeEnum.TUShort:
                            value = ReadUInt16();
                            break;
                        case SQDataTypeEnum.TNullable:
                            // Nullable records carry their own type tag byte; see ReadNullable.
                            value = ReadNullable();
                            break;
                        case SQDataTypeEnum.XClass:
                            // Nested objects and lists are read from the same stream at the
                            // current position, and IgnoreTracking is passed down so nested
                            // targets follow the same tracking choice.
                            value = ReadClass(property, IgnoreTracking);
                            break;
                        case SQDataTypeEnum.XList:
                            value = ReadList(property, IgnoreTracking);
                            break;
                        default:
                            throw new Exception("No Reader defined for : " + property.Name);
                    }
                }

                // The value arrives boxed, so the descriptor's setter must accept that boxed type,
                // for example an int for TInt.
                property.Setter(target, value);
            }

            // Tracking runs only after a run ends at 0xFF or at the end of the stream, not after
            // an early return for a record this list does not own.
            if (target is IChangeTracked && !IgnoreTracking)
            {
                // With tracking switched off globally, the target is still marked not updated, so
                // a read leaves no stale IsUpdated flag behind.
                if (IsTrackingEnabled)
                {
                    IChangeTracked tracked = (target as IChangeTracked);

                    // DiscardChanges takes precedence over stamping: the target is marked
                    // unchanged even when it is new.
                    if (DiscardChanges)
                    {
                        tracked.IsUpdated = false;
                    }
                    else if (tracked.IsUpdated || tracked.IsNew)
                    {
                        // Only targets already flagged as updated or new receive UpdatedBy and
                        // UpdateTag values.
                        SetUpdateStamp(properties, target);
                    }
                }
                else
                {
                    (target as IChangeTracked).IsUpdated = false;
                }
            }
        }

        /// <summary>
        /// Each element is a 7-bit value, so small numbers take one byte. Example: elements 5 and
        /// 300 take three bytes in all.
        /// </summary>
        private int[] ReadIntArray(int count)
        {
            int[] result = new int[count];

            for (int i = 0; i < count; i++)
            {
                result[i] = ReadCount();
            }
            return result;
        }

        /// <summary>
        /// Each element is a length-prefixed string; callers handle a count of zero themselves.
        /// </summary>
        private string[] ReadStringArray(int count)
        {
            string[] result = new string[count];

            for (int i = 0; i < count; i++)
            {
                result[i] = ReadString();
            }
            return result;
        }

        /// <summary>
        /// Matches properties by exact name, so a list without UpdatedBy or UpdateTag is left
        /// unchanged. UpdateTag receives the UTC time at the moment of this call.
        /// </summary>
        private void SetUpdateStamp(List<PropertyDescriptor> properties, object target)
        {
            if (IsTrackingEnabled)
            {
                for (int i = 0; i < properties.Count; i++)
                {
                    if (properties[i].Name == "UpdatedBy")
                    {
                        properties[i].Setter(target, UserId);
                    }
                    else if (properties[i].Name == "UpdateTag")
                    {
                        properties[i].Setter(target, DateTime.UtcNow);
                    }
                }
            }
        }

        /// <summary>
        /// Reads a 7-bit item count, then that many items into the list the descriptor creates.
        /// Each item takes one of three forms: an object that reads itself, a primitive-like value,
        /// or a length-prefixed nested object.
        /// </summary>
        private object ReadList(PropertyDescriptor property, bool ignoreTracking)
        {
            var count = ReadCount();

            // The created object must implement IList, since items are added through that
            // interface.
            object list = property.CreateList(count);

            var items = list as System.Collections.IList;

            for (int i = 0; i < count; i++)
            {
                object item = null;

                // A fresh item is created only for reference types other than string and byte[],
                // so the ICustomSerializable test below has something to check; value types and
                // those two types skip creation.
                if (!property.ItemType.IsValueType && property.ItemTypeName != "String" && property.ItemTypeName != "Byte[]")
                {
                    item = property.CreateItem();
                }

                // A custom item reads itself from the shared stream through a CustomObjectReader
                // wrapper with no length prefix, so it must consume exactly its own bytes.
                if (item is ICustomSerializable)
                {
                    (item as ICustomSerializable).Deserialize(new CustomObjectReader(this));

                    items.Add(item);
                }
                else if (property.ItemType.IsValueType || property.ItemTypeName == "String" || property.ItemTypeName == "Byte[]")
                {
                    if (property.ItemType.IsEnum)
                    {
                        // Enum items are read as a single byte and turned into the item type. An
                        // enum value above 255 cannot travel in this form.
                        items.Add(Enum.ToObject(property.ItemType, ReadByte()));
                    }
                    else
                    {
                        // Other value items are chosen by simple type name. Boolean, Char, SByte,
                        // Single, DateTime and any other type not listed throw.
                        switch (property.ItemType.Name)
                        {
                            case "Guid":
                            {
                                items.Add(new Guid(ReadBytes(16)));
                                break;
                            }
                            case "Byte":
                            {
                                items.Add(ReadByte());
                                break;
                            }
                            case "Int16":
                            {
                                items.Add(ReadInt16());
                                break;
                            }
                            case "UInt16":
                            {
                                items.Add(ReadUInt16());
                                break;
                            }
                            case "Int32":
                            {
                                items.Add(ReadInt32());
                                break;
                            }
                            case "UInt32":
                            {
                                items.Add(ReadUInt32());
                                break;
                            }
                            case "Int64":
                            {
                                items.Add(ReadInt64());
                                break;
                            }
                            case "UInt64":
                            {
                                items.Add(ReadUInt64());
                                break;
                            }
                            case "Decimal":
                            {
                                // Decimal items use the same double-based form as decimal
                                // properties.
                                items.Add(Convert.ToDecimal(ReadDouble()));
                                break;
                            }
                            case "Double":
                            {
                                items.Add(ReadDouble());
                                break;
                            }
                            case "String":
                            {
                                items.Add(ReadString());
                                break;
                            }
                            case "Byte[]":
                            {
                                // Byte arrays inside a list use a four-byte Int32 length, and a
                                // negative length adds a null entry.
                                items.Add(ReadByteArray());
                                break;
                            }
                            default:
                            {
                                throw new Exception(property.Name + " No Writer defined for List<ValueType>: " + property.ItemType.Name);
                            }
                        }
                    }
                }
                else
                {
                    // Other objects are length-prefixed, and the item created above is not used in
                    // this branch. A size of zero adds nothing, so the list can end up shorter
                    // than the count read at the start.
                    var size = ReadCount();
                    if (size > 0)
                    {
                        var bytes = ReadBytes(size);

                        // List items go to ObjectDeserializer with the flag set to true, the same
                        // value CompareProperties passes for new list items; ReadClass passes
                        // false.
                        item = ObjectDeserializer.Deserialize(property, bytes, true, ignoreTracking);

                        items.Add(item);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Produces the value of a class-typed property. The instance comes from the descriptor,
        /// and one of three formats then fills it or replaces it.
        /// </summary>
        private object ReadClass(PropertyDescriptor property, bool ignoreTracking)
        {
            var result = property.Create();

            // A custom object reads itself directly from the shared stream, without a size prefix.
            if (result is ICustomSerializable)
            {
                (result as ICustomSerializable).Deserialize(new CustomObjectReader(this));
            }
            else if (result is IRawSerializable)
            {
                // Raw objects get a size-prefixed block. A size of zero leaves the fresh instance
                // unfilled rather than returning null.
                var size = ReadCount();

                if (size > 0)
                {
                    var bytes = ReadBytes(size);
                    (result as IRawSerializable).FromBytes(bytes);
                }
            }
            else
            {
                // Otherwise the block is handed to ObjectDeserializer, and its result replaces the
                // created instance; with size zero the created instance is returned.
                var size = ReadCount();

                if (size > 0)
                {
                    var bytes = ReadBytes(size);

                    result = ObjectDeserializer.Deserialize(property, bytes, false, ignoreTracking);
                }
            }

            return result;
        }

        /// <summary>
        /// Fills a given instance by reading straight from the stream, with no size prefix.
        /// CompareProperties uses it for the saved copies of nested objects and list items.
        /// </summary>
        private object ReadClass(object instance, bool ignoreTracking)
        {
            if (instance is ICustomSerializable)
            {
                (instance as ICustomSerializable).Deserialize(new CustomObjectReader(this));
            }
            else
            {
                // The deserializer takes BaseStream itself and continues from the current
                // position. Its result, which may be a different object, is returned.
                instance = ObjectDeserializer.Deserialize(instance, this.BaseStream, ignoreTracking);
            }

            return instance;
        }


        /// <summary>
        /// A leading tag byte names the wrapped type. None means null and is followed by no value.
        /// </summary>
        private object ReadNullable()
        {
            // Boxing a nullable that has a value yields the plain boxed value, so callers and
            // NullablesDiffer see an Int32 rather than a Nullable wrapper.
            SQDataTypeEnum tag = (SQDataTypeEnum) ReadByte();

            switch (tag)
            {
                case SQDataTypeEnum.None:
                    return null;
                case SQDataTypeEnum.TGuid:
                    return (Guid?) (new Guid(ReadBytes(16)));
                case SQDataTypeEnum.TByte:
                    return (byte?) (ReadByte());
                case SQDataTypeEnum.TSByte:
                    return (sbyte?) (ReadSByte());
                case SQDataTypeEnum.TShort:
                    return (short?) (ReadInt16());
                case SQDataTypeEnum.TInt:
                    return (int?) (ReadInt32());
                case SQDataTypeEnum.TLong:
                    return (long?) (ReadInt64());
                case SQDataTypeEnum.TUShort:
                    return (ushort?) (ReadUInt16());
                case SQDataTypeEnum.TUInt:
                    return (uint?) (ReadUInt32());
                case SQDataTypeEnum.TULong:
                    return (ulong?) (ReadUInt64());
                case SQDataTypeEnum.TDecimal:
                    return (decimal?) (Convert.ToDecimal(ReadDouble()));
                case SQDataTypeEnum.TDouble:
                    // Doubles are returned as a boxed double, the same shape the nullable casts in
                    // the other cases box to.
                    return ReadDouble();
                case SQDataTypeEnum.TDateTime:
                    return (DateTime?) new DateTime(this.ReadInt64());
                case SQDataTypeEnum.TBoolean:
                    return (bool?) ReadBoolean();
                default:
                    // Char, Single and any other tag not listed throw here.
                    throw new Exception("There is no Nullable Reader defined for type: " + tag.ToString());
            }
        }

        /// <summary>
        /// Merges edits into a target that may have changed since the edits were made. Each record
        /// holds the property's order byte, the value as first loaded and the value after editing.
        /// When the loaded value matches what target holds now, the edited value is set; otherwise
        /// a message is added to mismatchMessage and the property is left alone. Nested objects and
        /// entity lists are merged item by item, recursing through each class descriptor's
        /// CompareObject.
        /// </summary>
        public void CompareProperties(List<PropertyDescriptor> properties, object target, ref string mismatchMessage)
        {
            // Set by any record read before 0xFF, so an empty run leaves the update stamp alone.
            bool isUpdated = false;

            while (BaseStream.Position < BaseStream.Length)
            {
                byte opcode = ReadByte();

                // 255 ends the run for this object and leaves the stream at whatever follows, for
                // the caller to read.
                if (opcode == 255) break;

                isUpdated = true;

                PropertyDescriptor property = new PropertyDescriptor(opcode);

                // Finds the descriptor through a probe built from the order byte. BinarySearch
                // needs the list sorted by the same comparison the descriptors use; unlike
                // ReadProperties, records may arrive in any order.
                int index = properties.BinarySearch(property);

                if (index >= 0)
                {
                    property = properties[index];
                }

                // On a miss, the probe itself is tested. A record without a matching descriptor
                // cannot be skipped, because its value length depends on the descriptor, so the
                // read stops with an exception.
                if (property == null || !property.IsResolved)
                {
                    throw new Exception("Could not find Property Dictionary for Order (potential Stream misalignment!): " + opcode.ToString());
                }

                // The current value is taken before any bytes of the record are read, and it is
                // used only for comparison. The getter must return the type the cases below cast
                // to, for example a boxed int for TInt, or the unboxing cast throws.
                object currentValue = property.Getter(target);
                object originalValue = null;
                object newValue = null;
                string mismatch = null;

                // Array records carry two counts and two element runs, loaded then edited. A count
                // of -1 means null, 0 means empty, and any other count is followed by that many
                // elements. Only byte, char and int arrays are compared here.
                if (property.IsArray)
                {
                    switch (property.DataType)
                    {
                        case SQDataTypeEnum.TByte:
                        {
                            var count = ReadCount();
                            if (count == -1)
                            {
                                if (currentValue != null)
                                {
                                    mismatch = MismatchMessage(property);
                                }
                            }
                            else if (count == 0)
                            {
                                // An empty loaded array matches only a current array that exists
                                // and has no elements; a current null counts as changed.
                                if (currentValue == null || ((byte[]) currentValue).Length != 0)
                                {
                                    mismatch = MismatchMessage(property);
                                }
                            }
                            else
                            {
                                var original = ReadBytes(count);
                                // The length test comes before ArrayDiffers, so the element
                                // comparison only sees arrays of equal length.
                                if (currentValue == null || ((byte[]) currentValue).Length != original.Length || ArrayComparer.ArrayDiffers((byte[]) currentValue, original))
                                {
                                    mismatch = MismatchMessage(property);
                                }
                            }
                            // The edited value is read even after a mismatch, so the stream stays
                            // aligned for the next record.
                            count = ReadCount();
                            if (count == -1)
                            {
                                newValue = null;
                            }
                            else if (count == 0)
                            {
                                newValue = new byte[] {};
                            }
                            else
                            {
                                newValue = ReadBytes(count);
                            }
                            break;
                        }
                        case SQDataTypeEnum.TChar:
                        {
                            var count = ReadCount();
                            if (count == -1)
                            {
                                if (currentValue != null)
                                {
                                    mismatch = MismatchMessage(property);
                                }
                            }
                            else if (count == 0)
                            {
                                if (currentValue == null || (currentValue as char[]).Length != 0)
                                {
                                    mismatch = MismatchMessage(property);
                                }
                            }
                            else
                            {
                                var original = ReadChars(count);
                                if (currentValue == null || ((char[]) currentValue).Length != original.Length || ArrayComparer.ArrayDiffers((char[]) currentValue, original))
                                {
                                    mismatch = MismatchMessage(property);
                                }
                            }
                            count = ReadCount();
                            if (count == -1)
                            {
                                newValue = null;
                            }
                            else if (count == 0)
                            {
                                newValue = new char[] {};
                            }
                            else
                            {
                                newValue = ReadChars(count);
                            }
                            break;
                        }
                        case SQDataTypeEnum.TInt:
                        {
                            var count = ReadCount();
                            if (count == -1)
                            {
                                if (currentValue != null)
                                {
                                    mismatch = MismatchMessage(property);
                                }
                            }
                            else if (count == 0)
                            {
                                if (currentValue == null || (currentValue as int[]).Length != 0)
                                {
                                    mismatch = MismatchMessage(property);
                                }
                            }
                            else
                            {
                                // Int arrays use the 7-bit element form in both halves of the
                                // record.
                                var original = ReadIntArray(count);
                                if (currentValue == null || ((int[]) currentValue).Length != original.Length || ArrayComparer.ArrayDiffers((int[]) currentValue, original))
                                {
                                    mismatch = MismatchMessage(property);
                                }
                            }
                            count = ReadCount();
                            if (count == -1)
                            {
                                newValue = null;
                            }
                            else if (count == 0)
                            {
                                newValue = new int[] {};
                            }
                            else
                            {
                                newValue = ReadIntArray(count);
                            }
                            break;
                        }
                        default:
                        {
                            throw new Exception("No Reader defined for Array: " + property.Name);
                        }
                    }
                }
                else
                {

                    switch (property.DataType)
                    {
                        case SQDataTypeEnum.TBoolean:
                        {
                            // Scalar cases follow one pattern: read the loaded value, compare it
                            // with the unboxed current value, then read the edited value whether
                            // or not they matched.
                            originalValue = ReadBoolean();
                            if ((bool)currentValue != (bool) originalValue)
                            {
                                mismatch = MismatchMessage(property);
                            }
                            newValue = ReadBoolean();
                            break;
                        }
                        case SQDataTypeEnum.TByte:
                        {
                            originalValue = ReadByte();
                            if ((byte)currentValue != (byte)originalValue)
                            {
                                mismatch = MismatchMessage(property);
                            }
                            newValue = ReadByte();
                            break;
                        }
                        case SQDataTypeEnum.TChar:
                        {
                            originalValue = ReadChar();
                            if ((char)currentValue != (char) originalValue)
                            {
                                mismatch = MismatchMessage(property);
                            }
                            newValue = ReadChar();
                            break;
                        }
                        case SQDataTypeEnum.TDecimal:
                        {
                            // Decimals are compared after the double round trip. Example: a
                            // current 0.1m against a stored double 0.1 converts back to 0.1m and
                            // matches.
                            originalValue = Convert.ToDecimal(ReadDouble());
                            if ((decimal)currentValue != (decimal) originalValue)
                            {
                                mismatch = MismatchMessage(property);
                            }
                            newValue = Convert.ToDecimal(ReadDouble());
                            break;
                        }
                        case SQDataTypeEnum.TDouble:
                        {
                            originalValue = ReadDouble();
                            if ((double)currentValue != (double) originalValue)
                            {
                                mismatch = MismatchMessage(property);
                            }
                            newValue = ReadDouble();
                            break;
                        }
                        case SQDataTypeEnum.TFloat:
                        {
                            // Floats are compared after narrowing the stored double, so a value
                            // that survived the round trip compares equal.
                            originalValue = (float) ReadDouble();
                            if ((float)currentValue != (float)originalValue)
                            {
                                mismatch = MismatchMessage(property);
                            }
                            newValue = (float) ReadDouble();
                            break;
                        }
                        case SQDataTypeEnum.TGuid:
                        {
                            originalValue = new Guid(ReadBytes(16));
                            if ((Guid)currentValue != (Guid)originalValue)
                            {
                                mismatch = MismatchMessage(property);
                            }
                            newValue = new Guid(ReadBytes(16));
                            break;
                        }
                        case SQDataTypeEnum.TDateTime:
                        {
                            originalValue = new DateTime(ReadInt64());
                            // The writer swaps Defaults.MinDate and DateTime.MinValue, so both
                            // count as the same date here.
                            if (EntityBase.NormalizeDate((DateTime)currentValue) != EntityBase.NormalizeDate((DateTime)originalValue))
                            {
                                mismatch = MismatchMessage(property);
                            }
                            newValue = new DateTime(ReadInt64());
                            break;
                        }
                        case SQDataTypeEnum.TInt:
                        {
                            originalValue = ReadInt32();
                            if ((int)currentValue != (int)originalValue)
                            {
                                mismatch = MismatchMessage(property);
                            }
                            newValue = ReadInt32();
                            break;
                        }
                        case SQDataTypeEnum.TLong:
                        {
                            originalValue = ReadInt64();
                            if ((long)currentValue != (long)originalValue)
                            {
                                mismatch = MismatchMessage(property);
                            }
                            newValue = ReadInt64();
                            break;
                        }
                        case SQDataTypeEnum.TSByte:
                        {
                            originalValue = ReadSByte();
                            if ((sbyte)currentValue != (sbyte)originalValue)
                            {
                                mismatch = MismatchMessage(property);
                            }
                            newValue = ReadSByte();
                            break;
                        }
                        case SQDataTypeEnum.TShort:
                        {
                            originalValue = ReadInt16();
                            if ((short)currentValue != (short)originalValue)
                            {
                                mismatch = MismatchMessage(property);
                            }
                            newValue = ReadInt16();
                            break;
                        }
                        case SQDataTypeEnum.TString:
                        {
                            // Null and empty text count as the same value, so a current null
                            // against a saved empty string is not a mismatch.
                            string savedText = ReadString() ?? "";
                            string currentText = (string)currentValue ?? "";

                            if (currentText != savedText)
                            {
                                mismatch = MismatchMessage(property);
                            }
                            newValue = ReadString();
                            break;
                        }
                        case SQDataTypeEnum.TUInt:
                        {
                            originalValue = ReadUInt32();
                            if ((uint)currentValue != (uint)originalValue)
                            {
                                mismatch = MismatchMessage(property);
                            }
                            newValue = ReadUInt32();
                            break;
                        }
                        case SQDataTypeEnum.TULong:
                        {
                            originalValue = ReadUInt64();
                            if ((ulong)currentValue != (ulong)originalValue)
                            {
                                mismatch = MismatchMessage(property);
                            }
                            newValue = ReadUInt64();
                            break;
                        }
                        case SQDataTypeEnum.TUShort:
                        {
                            originalValue = ReadUInt16();
                            if ((ushort)currentValue != (ushort)originalValue)
                            {
                                mismatch = MismatchMessage(property);
                            }
                            newValue = ReadUInt16();
                            break;
                        }
                        case SQDataTypeEnum.TNullable:
                        {
                            // Nullable values go through NullablesDiffer, which treats two nulls
                            // as equal and compares present values by their underlying type.
                            originalValue = ReadNullable();
                            if (NullablesDiffer(originalValue, currentValue))
                            {
                                mismatch = MismatchMessage(property);
                            }
                            newValue = ReadNullable();
                            break;
                        }
                        case SQDataTypeEnum.XClass:
                        {
                            // The state byte tells whether the loaded copy existed; zero means it
                            // was null and no loaded copy follows.
                            var state = (SQDataTypeEnum) ReadByte();
                            if (state == 0) //--- is null! then we remove the nested object if it exists
                            {
                                originalValue = null;

                                //--- nested object exists but isn't saved (was saved null, but is aow removed) thus shouldn't exist, we call it mismatch but paradoxal
                                if (currentValue != null)
                                {
                                    // A nested object that was null when loaded but exists now
                                    // conflicts with the edit.
                                    mismatch = FormatMessage("[Value mismatch] The data group " + property.Name + " was created before you saved (verify and redo).");
                                }
                            }
                            else
                            {
                                // The loaded copy is identified by its bare key fields, closed by
                                // two end markers.
                                originalValue = ReadClass(property.Create(), IgnoreTracking);
                            }

                            // A second byte tells whether the edited value exists. Zero means the
                            // edit removed the nested object, and when there is no mismatch the
                            // setter below clears it.
                            if (ReadByte() == 0)
                            {
                                newValue = null;
                            }
                            else if (state == 0)
                            {
                                //'--- nested object doesn't exist, but exists now, then just set to target value
                                newValue = ReadClass(property, IgnoreTracking);

                                // A nested object that is new in the edit is flagged as updated,
                                // so tracking treats it as changed.
                                if (IsTrackingEnabled && newValue is EntityBase)
                                {
                                    (newValue as EntityBase).IsUpdated = true;
                                }
                            }
                            else
                            {
                                // Here the loaded copy existed and the edit kept it: either the
                                // current object has since vanished, or the edited records are
                                // merged into it.
                                if (currentValue == null)
                                {
                                    newValue = null;
                                    mismatch = FormatMessage("[Value mismatch] The data group " + property.Name + " was removed before you saved (verify and redo).");

                                    string ignored = "";

                                    // The edited records are still compared into a throwaway
                                    // instance with their messages discarded, only so the stream
                                    // moves past them.
                                    var created = property.Create();
                                    (created as ILoadable).GetClassDescriptor().CompareObject(this, created, ref ignored);
                                }
                                else
                                {
                                    (currentValue as ILoadable).GetClassDescriptor().CompareObject(this, currentValue, ref mismatchMessage);
                                    // Skips the setter: the current nested object was updated in
                                    // place by the recursive compare, and any conflicts went
                                    // straight into mismatchMessage.
                                    continue;
                                }
                            }
                            break;
                        }
                        case SQDataTypeEnum.XList:
                        {
                            // Lists of value items and strings are compared whole, like arrays: a
                            // -1, 0 or positive count for the loaded list, then the same for the
                            // edited list.
                            if (property.ItemType != null)
                            {
                                if (property.ItemType.IsValueType || property.ItemTypeName == "String")
                                {

                                    var count = ReadCount();
                                    if (count == -1)
                                    {
                                        if (currentValue != null)
                                        {
                                            mismatch = MismatchMessage(property);
                                        }
                                    }
                                    else if (count == 0)
                                    {
                                        if (currentValue == null || (currentValue as System.Collections.IList).Count != 0)
                                        {
                                            mismatch = MismatchMessage(property);
                                        }
                                    }
                                    else
                                    {
                                        // After a positive count, ReadList reads a count of its
                                        // own, so the stream holds the count twice before the
                                        // items. The count read above only chooses between null,
                                        // empty and present.
                                        var original = ReadList(property, IgnoreTracking) as System.Collections.IList;
                                        if (currentValue == null || (currentValue as System.Collections.IList).Count != original.Count || ArrayComparer.ListDiffers((currentValue as System.Collections.IList), original))
                                        {
                                            mismatch = MismatchMessage(property);
                                        }
                                    }
                                    count = ReadCount();
                                    if (count == -1)
                                    {
                                        newValue = null;
                                    }
                                    else if (count == 0)
                                    {
                                        newValue = property.CreateList(0) as System.Collections.IList;
                                    }
                                    else
                                    {
                                        newValue = ReadList(property, IgnoreTracking);
                                    }
                                    break;
                                }
                            }

                            // Entity lists begin with a byte telling whether the loaded list
                            // existed. The edited list follows as one whole list when the loaded
                            // one was null, and as per-item records otherwise.
                            var listState = ReadByte();
                            bool change = false;
                            if (listState == 0) //--- is null!
                            {
                                // change lets the setter run for this property even without a
                                // conflict, since the whole list is replaced rather than merged.
                                change = true;
                                // Zero means the edited list is null too. With tracking on, the
                                // current rows are removed from the context before the property is
                                // cleared.
                                if (ReadByte() == 0)
                                {
                                    //--- this is a special case, if we are running insertonsubmit due to updates of already existing records
                                    //--- we need to remove the records from recordset, otherwise the database might try 'save' the empty records
                                    if (IsTrackingEnabled)
                                    {
                                        DeleteFromContext(property, currentValue as System.Collections.IList);

                                        if (newValue != null)
                                        {
                                            foreach (var element in newValue as System.Collections.IList)
                                            {
                                                if (element is EntityBase)
                                                {
                                                    (element as EntityBase).IsRemoved = true;
                                                }
                                            }
                                        }
                                    }

                                    newValue = null;
                                }
                                else
                                {
                                    // The edited list arrives in ReadList's format and becomes the
                                    // new value; a current list that already has rows conflicts
                                    // with it.
                                    newValue = ReadList(property, IgnoreTracking) as System.Collections.IList;

                                    //--- but table doesn't exist, we call it mismatch!
                                    if (currentValue != null && (currentValue as System.Collections.IList).Count > 0)
                                    {
                                        mismatch = FormatMessage("[Value mismatch] The data list " + property.Name + " was created before you saved (verify and redo).");
                                    }

                                    //--- this is a special case, if we are running insertonsubmit due to updates of already existing records
                                    //--- we need to add the records to recordset, otherwise the database might try 'save' the empty records
                                    if (IsTrackingEnabled)
                                    {
                                        // With tracking on, every new row is registered with the
                                        // context and flagged as updated.
                                        InsertIntoContext(property, newValue as System.Collections.IList);

                                        foreach (var element in newValue as System.Collections.IList)
                                        {
                                            if (element is EntityBase)
                                            {
                                                (element as EntityBase).IsUpdated = true;
                                            }
                                        }
                                    }

                                }

                            }
                            else
                            {
                                // The item count here is a fixed four-byte Int32, unlike the 7-bit
                                // counts used elsewhere.
                                var itemCount = ReadInt32();

                                var currentList = currentValue as System.Collections.IList;

                                // If the current list is gone the conflict is recorded, but the
                                // item records are still read so the stream stays aligned.
                                if (currentValue == null)
                                {
                                    newValue = null;
                                    mismatch = FormatMessage("[Value mismatch] The data list " + property.Name + " was removed before you saved (verify and redo).");
                                }

                                for (int n = 0; n < itemCount; n++)
                                {
                                    string itemMismatch = "";

                                    // Each item record starts with a state byte. Zero means the
                                    // item did not exist in the loaded list; otherwise a saved
                                    // copy follows and is read inline.
                                    var itemState = (SQDataTypeEnum) ReadByte();
                                    if (itemState == 0)//--- is null!
                                    {
                                        originalValue = null;
                                    }
                                    else
                                    {
                                        var newItem = property.CreateItem();
                                        originalValue = ReadClass(newItem, IgnoreTracking);
                                    }

                                    //--- see if already in list
                                    int foundIndex = -1;
                                    if (currentList != null && originalValue != null)
                                    {
                                        object found = null;
                                        for (int j = 0; j < currentList.Count; j++)
                                        {
                                            // Matching uses IComparable.CompareTo on the current
                                            // items, so list items must implement it. The first
                                            // current item that compares equal to the saved copy
                                            // is the one merged.
                                            if ((currentList[j] as System.IComparable).CompareTo(originalValue) == 0)
                                            {
                                                found = currentList[j];
                                                foundIndex = j;
                                                break;
                                            }
                                        }
                                        // From here on, originalValue is the matching current item
                                        // rather than the saved copy, or null when nothing
                                        // matched.
                                        originalValue = found;
                                    }
                                    else
                                    {
                                        originalValue = null;
                                    }

                                    // A saved item with no current match was removed in the
                                    // meantime. The conflict is noted, and a blank item takes its
                                    // place so that its edited records can still be read past.
                                    bool itemRemoved = false;
                                    //--- already in list if '0 is missing, then saved idx item doesn't exist anymore, we call it mismatch
                                    if (originalValue == null && itemState != 0)
                                    {
                                        itemMismatch = FormatMessage("[Value mismatch] The data group " + property.Name + " was removed before you saved (verify and redo).");

                                        originalValue = property.CreateItem();
                                        itemRemoved = true;
                                    }

                                    // A zero byte means the edit deleted this item.
                                    if (ReadByte() == 0)
                                    {
                                        if (foundIndex >= 0)
                                        {
                                            if (IsTrackingEnabled)
                                            {
                                                // With tracking on, the matched row is removed from
                                                // the context and flagged as removed.
                                                DeleteFromContext(property, currentList[foundIndex]);

                                                if (originalValue is EntityBase)
                                                {
                                                    (originalValue as EntityBase).IsRemoved = true;
                                                }
                                            }

                                            // Only when the context is not a DbContext is the row
                                            // also taken out of the in-memory list here.
                                            if (!isDbContext)
                                            {
                                                currentList.RemoveAt(foundIndex);
                                            }
                                        }
                                        newValue = null;
                                    }
                                    else
                                    {
                                        // New items arrive as a 7-bit size and that many bytes,
                                        // and are deserialized as a list item.
                                        if (itemState == 0)
                                        {
                                            // The item was new in the saved copy. It is only added
                                            // if no current item compares equal, which keeps it
                                            // from being added twice, and if the current list still
                                            // exists.
                                            newValue = ObjectDeserializer.Deserialize(property, ReadBytes(ReadCount()), true, IgnoreTracking);

                                            //--- added list if '0 is missing
                                            object existing = null;
                                            for (int j = 0; currentList != null && j < currentList.Count; j++)
                                            {
                                                if ((currentList[j] as System.IComparable).CompareTo(newValue) == 0)
                                                {
                                                    existing = currentList[j];
                                                    break;
                                                }
                                            }

                                            //--- was already added => source is invalid
                                            if (existing != null)
                                            {
                                                itemMismatch = FormatMessage("[Value mismatch] The data group " + property.Name + " was already added before you saved (verify and redo).");
                                            }
                                            else if (currentList != null)
                                            {
                                                // With tracking on, the new row also goes into the
                                                // context and is flagged as updated before it joins
                                                // the list.
                                                if (IsTrackingEnabled)
                                                {
                                                    InsertIntoContext(property, newValue);

                                                    if (newValue is EntityBase)
                                                    {
                                                        (newValue as EntityBase).IsUpdated = true;
                                                    }
                                                }

                                                currentList.Add(newValue);
                                            }
                                        }
                                        else
                                        {
                                            // For an existing item, its edited records are merged
                                            // into the matched current item. For a removed item
                                            // they go into the blank one, and its messages are
                                            // dropped because the removal was already reported.
                                            if (itemRemoved)
                                            {
                                                var ignored = "";
                                                (originalValue as ILoadable).GetClassDescriptor().CompareObject(this, originalValue, ref ignored);
                                            }
                                            else
                                            {
                                                (originalValue as ILoadable).GetClassDescriptor().CompareObject(this, originalValue, ref itemMismatch);
                                            }

                                        }
                                    }

                                    // Item messages are joined onto the property's message with
                                    // new lines.
                                    if (itemMismatch != "")
                                    {
                                        if (string.IsNullOrEmpty(mismatch))
                                        {
                                            mismatch = itemMismatch;
                                        }
                                        else
                                        {
                                            mismatch = mismatch + Environment.NewLine + itemMismatch;
                                        }
                                    }

                                }
                            }

                            // With a conflict, or when the whole list was replaced, the shared
                            // code below records the message or sets newValue. Otherwise the
                            // current list was edited in place, and the setter is skipped.
                            if (!string.IsNullOrEmpty(mismatch) || change)
                            {
                                break;
                            }
                            continue;
                        }
                        default:
                        {
                            throw new Exception("No Reader defined for : " + property.Name);
                        }
                    }
                }

                // Any non-null mismatch blocks the setter. That includes the empty string
                // MismatchMessage returns for ignored fields, which adds no wording but still
                // keeps the property as it is.
                if (mismatch != null)
                {
                    if (string.IsNullOrEmpty(mismatchMessage))
                    {
                        mismatchMessage = mismatch;
                    }
                    else
                    {
                        mismatchMessage = mismatchMessage + Environment.NewLine + mismatch;
                    }
                }
                else
                {
                    // Reached when no mismatch, empty or not, was recorded for this record.
                    property.Setter(target, newValue);
                }
            }

            // Stamping needs tracking on, at least one record read, and a target already flagged
            // as updated or new. DiscardChanges is not consulted here.
            if (IsTrackingEnabled & isUpdated && target is IChangeTracked)
            {
                IChangeTracked tracked = target as IChangeTracked;

                if (tracked.IsUpdated || tracked.IsNew)
                {
                    SetUpdateStamp(properties, target);
                }
            }

        }

        /// <summary>
        /// Looks up a context property with the same name as the list property and calls the insert
        /// method on the table it returns. Example: a list property named Lines uses the context's
        /// Lines table. A context without such a property is left untouched.
        /// </summary>
        private void InsertIntoContext(PropertyDescriptor property, object value)
        {
            if (dataContext != null)
            {
                var contextProperty = dataContext.GetType().GetProperty(property.Name);
                if (contextProperty != null)
                {
                    var table = contextProperty.GetValue(dataContext, null);

                    // The method name was fixed when DataContext was set, and each call passes one
                    // item.
                    var method = table.GetType().GetMethod(insertMethodName);
                    method.Invoke(table, new object[] { value });
                }
            }
        }

        /// <summary>
        /// List form: resolves the table and method once, then inserts each item in enumeration
        /// order.
        /// </summary>
        private void InsertIntoContext(PropertyDescriptor property, System.Collections.IList values)
        {
            if (dataContext != null)
            {
                var contextProperty = dataContext.GetType().GetProperty(property.Name);
                if (contextProperty != null)
                {
                    var table = contextProperty.GetValue(dataContext, null);

                    var method = table.GetType().GetMethod(insertMethodName);

                    foreach (var item in values)
                    {
                        method.Invoke(table, new object[] { item });
                    }
                }
            }
        }

        /// <summary>
        /// Removes every item of a list from the context table that has the same name as the
        /// property.
        /// </summary>
        private void DeleteFromContext(PropertyDescriptor property, System.Collections.IList items)
        {
            // A list that is null holds nothing to remove.
            if (dataContext != null && items != null)
            {
                var contextProperty = dataContext.GetType().GetProperty(property.Name);
                if (contextProperty != null)
                {
                    var table = contextProperty.GetValue(dataContext, null);
                    var method = table.GetType().GetMethod(removeMethodName);
                    if (isDbContext)
                    {
                        // For a DbContext the items are first copied into a separate list, so if a
                        // Remove call changes the source list, the loop still visits each original
                        // item.
                        var copy = new List<object>();
                        foreach (var item in items)
                        {
                            copy.Add(item);
                        }
                        foreach (var item in copy)
                        {
                            method.Invoke(table, new object[] { item });
                        }
                    }
                    else
                    {
                        foreach (var item in items)
                        {
                            method.Invoke(table, new object[] { item });
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Removes one row from the table named like the property, using the remove method chosen
        /// when DataContext was set.
        /// </summary>
        private void DeleteFromContext(PropertyDescriptor property, object item)
        {
            if (dataContext != null)
            {
                var contextProperty = dataContext.GetType().GetProperty(property.Name);
                if (contextProperty != null)
                {
                    var table = contextProperty.GetValue(dataContext, null);
                    var method = table.GetType().GetMethod(removeMethodName);

                    method.Invoke(table, new object[] { item });

                }
            }
        }

        /// <summary>
        /// Returns true when exactly one side is null and false when both are. Otherwise it
        /// compares the values cast to the loaded value's runtime type, so both sides must share
        /// that type.
        /// </summary>
        private static bool NullablesDiffer(object original, object current)
        {
            if ((original == null && current != null) || (original != null && current == null))
            {
                return true;
            }

            if (original == null)
            {
                return false;
            }

            // Switching on the type name works because boxed nullables are plain boxed values.
            // Single, Char and any other type not listed reach the exception below.
            switch (original.GetType().Name)
            {
                case "Guid":
                    if ((Guid)original != (Guid)current)
                    {
                        return true;
                    }
                    return false;
                case "Byte":
                    if ((byte)original != (byte)current)
                    {
                        return true;
                    }
                    return false;
                case "SByte":
                    if ((sbyte)original != (sbyte)current)
                    {
                        return true;
                    }
                    return false;
                case "Int16":
                    if ((short)original != (short)current)
                    {
                        return true;
                    }
                    return false;
                case "UInt16":
                    if ((ushort)original != (ushort)current)
                    {
                        return true;
                    }
                    return false;
                case "Int32":
                    if ((int)original != (int)current)
                    {
                        return true;
                    }
                    return false;
                case "UInt32":
                    if ((uint)original != (uint)current)
                    {
                        return true;
                    }
                    return false;
                case "Int64":
                    if ((long)original != (long)current)
                    {
                        return true;
                    }
                    return false;
                case "UInt64":
                    if ((ulong)original != (ulong)current)
                    {
                        return true;
                    }
                    return false;
                case "Decimal":
                    if ((decimal)original != (decimal)current)
                    {
                        return true;
                    }
                    return false;
                case "Double":
                    if ((double)original != (double)current)
                    {
                        return true;
                    }
                    return false;
                // DateTime values are compared by ticks here, without the date normalizing used
                // for plain DateTime fields.
                case "DateTime":
                    if ((DateTime)original != (DateTime)current)
                    {
                        return true;
                    }
                    return false;
                case "Boolean":
                    if ((bool)original != (bool)current)
                    {
                        return true;
                    }
                    return false;
            }

            throw new Exception("No UnEqual test defined for Nullable: " + original.GetType().Name);
        }

        /// <summary>
        /// Returns the conflict text for a field, or an empty string for fields whose changes are
        /// not reported. CompareProperties treats that empty string as a mismatch that adds no
        /// wording.
        /// </summary>
        private string MismatchMessage(PropertyDescriptor property)
        {
            if (property.Name.StartsWith("Is"))
            {
                if (property.Name == "IsUpdated")
                {
                    return "";//--- system property can be ignored
                }
                if (property.Name == "IsNew")
                {
                    return "";//--- system property can be ignored
                }
                if (property.Name == "IsRemoved")
                {
                    return "";//--- system property can be ignored
                }

            }
            // The match is by name alone, so a property with one of these names is silenced in any
            // class being compared.
            if (property.Name == "Properties" || property.Name == "Values" || property.Name == "Category" || property.Name == "Brand" || property.Name == "SubCategories")
            {
                return "";//--- the properties property in ProductReassign is set after value properties are set (value properties causes ProductId to change)
            }

            return FormatMessage("[Value mismatch] The field " + property.Name + " was changed before you saved (verify and redo).");
        }

        /// <summary>
        /// Returns the text unchanged; every conflict message in this class passes through here.
        /// </summary>
        private string FormatMessage(string message)
        {
            return message;
        }
    }
}
