using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalriVan;

namespace GarneVel
{
	/// <summary>
	/// The serialized properties of one class, sorted by Order, and the descriptor of its base
	/// class, whose fields follow the class's own in a record.
	/// Field rule: a class with [TData.ColumnOrder] properties serializes those, with the
	/// attribute's Order and IsKey. An entity (no ColumnOrder) serializes its [Key], [Column],
	/// [Collection] (list) and [Required] (nested object) properties, numbered in declaration
	/// order after the fields the class inherits; EntityBase adds the tracking flags IsUpdated, IsNew and IsRemoved as
	/// base fields numbered from TrackingOrder, above any entity field. A class with neither
	/// serializes all its public properties with both accessors (as the JSON resolver does),
	/// numbered the same way.
	/// </summary>
	public class ClassDescriptor
	{
		/// <summary>When set, readers stamp UpdatedBy/UpdateTag and keep the change flags.</summary>
		public static bool IsTrackingEnabled;

		public static readonly string[] TrackingFields = { "IsUpdated", "IsNew", "IsRemoved" };
		public const byte TrackingOrder = 250;

		private static readonly Dictionary<Type, ClassDescriptor> descriptors = new Dictionary<Type, ClassDescriptor>();

		public Type Type;
		public List<PropertyDescriptor> Properties = new List<PropertyDescriptor>();
		public ClassDescriptor BaseClass;

		public static ClassDescriptor Get(Type type)
		{
			lock (descriptors)
			{
				ClassDescriptor result;
				if (!descriptors.TryGetValue(type, out result))
				{
					result = new ClassDescriptor(type);
					descriptors[type] = result;
				}
				return result;
			}
		}

		private ClassDescriptor(Type type)
		{
			Type = type;
			PropertyInfo[] own = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
				.Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
				.OrderBy(p => p.MetadataToken).ToArray();

			// Framework base classes carry no fields of the record. A class's own fields are
			// numbered after those it inherits, so a record never holds two with one number.
			Type baseType = type.BaseType;
			ClassDescriptor parent = baseType != null && baseType != typeof(object) && !(baseType.Namespace ?? "").StartsWith("System") ? Get(baseType) : null;
			byte first = (byte)(parent == null ? 0 : parent.AllProperties.Count(p => p.Order < TrackingOrder));

			if (own.Any(p => p.IsDefined(typeof(TData.ColumnOrderAttribute), true)))
			{
				foreach (PropertyInfo p in own)
				{
					var column = (TData.ColumnOrderAttribute)Attribute.GetCustomAttribute(p, typeof(TData.ColumnOrderAttribute), true);
					if (column != null)
						Properties.Add(new PropertyDescriptor(p, (byte)column.Order, column.IsKey));
				}
			}
			else if (type == typeof(EntityBase))
			{
				for (int i = 0; i < TrackingFields.Length; i++)
					Properties.Add(new PropertyDescriptor(type.GetProperty(TrackingFields[i]), (byte)(TrackingOrder + i), false));
			}
			else if (typeof(EntityBase).IsAssignableFrom(type))
			{
				byte order = first;
				foreach (PropertyInfo p in own)
				{
					if (p.IsDefined(typeof(CollectionAttribute), true))
						Properties.Add(new PropertyDescriptor(p, order++, false, SQDataTypeEnum.XList));
					else if (p.IsDefined(typeof(RequiredAttribute), true))
						Properties.Add(new PropertyDescriptor(p, order++, false, SQDataTypeEnum.XClass));
					else if (p.IsDefined(typeof(KeyAttribute), true) || p.IsDefined(typeof(ColumnAttribute), true))
						Properties.Add(new PropertyDescriptor(p, order++, p.IsDefined(typeof(KeyAttribute), true)));
				}
			}
			else
			{
				byte order = first;
				foreach (PropertyInfo p in own.Where(p => p.CanWrite))
					Properties.Add(new PropertyDescriptor(p, order++, false));
			}
			Properties.Sort();
			if (parent != null)
				BaseClass = parent.Properties.Count > 0 ? parent : parent.BaseClass;
		}

		/// <summary>The class's own properties followed by those of its base classes.</summary>
		public List<PropertyDescriptor> AllProperties
		{
			get
			{
				List<PropertyDescriptor> all = new List<PropertyDescriptor>(Properties);
				if (BaseClass != null)
					all.AddRange(BaseClass.AllProperties);
				all.Sort();
				return all;
			}
		}

		/// <summary>
		/// Writes the change from oldValue to value, closed by an end marker; writes nothing and
		/// returns false when no field changed.
		/// </summary>
		public bool DiffObject(ArrayComparer writer, object value, object oldValue)
		{
			bool changed = writer.DiffObjects(AllProperties, value, oldValue);
			if (changed)
				writer.WriteEndMarker();
			return changed;
		}

		/// <summary>Merges a change written by DiffObject into target, adding any conflicts to mismatch.</summary>
		public void CompareObject(ObjectReader reader, object target, ref string mismatch)
		{
			reader.CompareProperties(AllProperties, target, ref mismatch);
		}
	}
}
