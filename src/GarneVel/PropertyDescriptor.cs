using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace GarneVel
{
	/// <summary>
	/// One serialized property: its Order (the one-byte field tag), its data type and the
	/// delegates that get and set it. Descriptors compare by Order, so a sorted list can be
	/// searched with a probe built from an Order alone.
	/// </summary>
	public class PropertyDescriptor : IComparable<PropertyDescriptor>
	{
		public byte Order;
		public string Name;
		public SQDataTypeEnum DataType;
		/// <summary>True for byte[], char[], int[] and string[]; DataType then names the element type.</summary>
		public bool IsArray;
		/// <summary>Written alone when only the keys identifying an object are wanted.</summary>
		public bool IsKey;
		/// <summary>The object being written is itself the value of this property.</summary>
		public bool IsSelf;
		/// <summary>A deferred-loading collection (it has HasLoadedOrAssignedValues); an unloaded one is not diffed.</summary>
		public bool IsDeferred;
		public Type PropertyType;
		public Type ItemType;
		public string ItemTypeName;
		public Func<object, object> Getter;
		public Action<object, object> Setter;

		/// <summary>A probe for a search by Order; it is bound to no property.</summary>
		public PropertyDescriptor(byte order)
		{
			Order = order;
		}

		public PropertyDescriptor(PropertyInfo info, byte order, bool isKey, SQDataTypeEnum dataType = SQDataTypeEnum.None)
		{
			Order = order;
			Name = info.Name;
			IsKey = isKey;
			PropertyType = info.PropertyType;
			Getter = target => info.GetValue(target, null);
			Type enumType = PropertyType.IsEnum ? PropertyType : null;
			if (info.CanWrite)
				Setter = (target, value) => info.SetValue(target, value != null && enumType != null ? Enum.ToObject(enumType, value) : value, null);
			IsDeferred = PropertyType.GetProperty("HasLoadedOrAssignedValues") != null;
			if (PropertyType != typeof(string) && PropertyType != typeof(byte[]))
				ItemType = GetItemType(PropertyType);
			if (ItemType != null)
				ItemTypeName = ItemType.Name;
			DataType = dataType != SQDataTypeEnum.None ? dataType : TypeOf(PropertyType);
		}

		/// <summary>True when bound to a property, false for a probe.</summary>
		public bool IsResolved { get { return Getter != null; } }

		private SQDataTypeEnum TypeOf(Type type)
		{
			if (Nullable.GetUnderlyingType(type) != null)
				return SQDataTypeEnum.TNullable;
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				SQDataTypeEnum element = SimpleTypeOf(type.GetElementType());
				if (element == SQDataTypeEnum.TByte || element == SQDataTypeEnum.TChar || element == SQDataTypeEnum.TInt || element == SQDataTypeEnum.TString)
				{
					IsArray = true;
					return element;
				}
			}
			SQDataTypeEnum simple = SimpleTypeOf(type);
			if (simple != SQDataTypeEnum.None)
				return simple;
			return ItemType != null ? SQDataTypeEnum.XList : SQDataTypeEnum.XClass;
		}

		private static SQDataTypeEnum SimpleTypeOf(Type type)
		{
			// An enum travels as its underlying number.
			if (type.IsEnum)
				type = Enum.GetUnderlyingType(type);
			if (type == typeof(Guid))
				return SQDataTypeEnum.TGuid;
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean: return SQDataTypeEnum.TBoolean;
				case TypeCode.Byte: return SQDataTypeEnum.TByte;
				case TypeCode.Char: return SQDataTypeEnum.TChar;
				case TypeCode.Decimal: return SQDataTypeEnum.TDecimal;
				case TypeCode.Double: return SQDataTypeEnum.TDouble;
				case TypeCode.Single: return SQDataTypeEnum.TFloat;
				case TypeCode.Int32: return SQDataTypeEnum.TInt;
				case TypeCode.Int64: return SQDataTypeEnum.TLong;
				case TypeCode.SByte: return SQDataTypeEnum.TSByte;
				case TypeCode.Int16: return SQDataTypeEnum.TShort;
				case TypeCode.String: return SQDataTypeEnum.TString;
				case TypeCode.UInt32: return SQDataTypeEnum.TUInt;
				case TypeCode.UInt64: return SQDataTypeEnum.TULong;
				case TypeCode.UInt16: return SQDataTypeEnum.TUShort;
				case TypeCode.DateTime: return SQDataTypeEnum.TDateTime;
			}
			return SQDataTypeEnum.None;
		}

		/// <summary>The T of a generic collection type, or null when the type is not one.</summary>
		private static Type GetItemType(Type type)
		{
			if (!typeof(IEnumerable).IsAssignableFrom(type) || type.IsArray)
				return null;
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
				return type.GetGenericArguments()[0];
			foreach (Type face in type.GetInterfaces())
				if (face.IsGenericType && face.GetGenericTypeDefinition() == typeof(IEnumerable<>))
					return face.GetGenericArguments()[0];
			return null;
		}

		public object Create()
		{
			return Activator.CreateInstance(PropertyType);
		}

		public object CreateItem()
		{
			return Activator.CreateInstance(ItemType);
		}

		/// <summary>An interface or abstract collection type is filled with a List of the item type.</summary>
		public object CreateList(int count)
		{
			if (PropertyType.IsInterface || PropertyType.IsAbstract)
				return Activator.CreateInstance(typeof(List<>).MakeGenericType(ItemType), count);
			return Activator.CreateInstance(PropertyType);
		}

		public int CompareTo(PropertyDescriptor other)
		{
			return Order.CompareTo(other.Order);
		}
	}
}
