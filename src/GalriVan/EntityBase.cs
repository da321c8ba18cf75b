using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GalriVan
{
    /// <summary>
    /// Base of the client copies of database rows: date clean-up for the database's date range,
    /// the change flags the serializer keeps, and a walk over the child entities.
    /// </summary>
    public abstract class EntityBase : GarneVel.IChangeTracked, GarneVel.ILoadable
    {
        public bool IsDeleted { get; set; }
        public bool IsDirty { get; set; }
        public bool IsUpdated { get; set; }
        public bool IsNew { get; set; }
        public bool IsRemoved { get; set; }
        public bool IsSelected { get; set; }

        /// <summary>The bytes this object was read from, kept by the web-service client.</summary>
        public byte[] RawBytes { get; set; }

        /// <summary>A date below the database's range is stored as Defaults.MinDate.</summary>
        public static DateTime NormalizeDate(DateTime value) => value < Defaults.MinDate ? Defaults.MinDate : value;
        public static DateTime NormalizeDateTime(DateTime value) => NormalizeDate(value);
        public static DateTime ValidDate(DateTime value) => NormalizeDate(value);
        public static DateTime ValidateDate(DateTime value) => NormalizeDate(value);

        /// <summary>An unset date reads as Defaults.BaseDate.</summary>
        public static DateTime NullToBaseDate(DateTime value) => value < Defaults.BaseDate ? Defaults.BaseDate : value;

        /// <summary>Returns true when the record holds no data; the base record has none of its own.</summary>
        public virtual bool Validate() => false;

        /// <summary>The binary serializer's descriptor of this entity's class.</summary>
        public GarneVel.ClassDescriptor GetClassDescriptor() => GarneVel.ClassDescriptor.Get(GetType());

        /// <summary>True when a list holds nothing but entities that count as absent.</summary>
        public static bool AllRemoved(ICollection list) => list == null || list.Cast<object>().All(o => o is EntityBase && ((EntityBase)o).IsRemoved);

        /// <summary>
        /// The entities held in this one's [Collection] and [Required] properties, and with
        /// deep set, theirs in turn.
        /// </summary>
        public IEnumerable<EntityBase> GetAllChildren(bool deep)
        {
            foreach (PropertyInfo prop in GetType().GetProperties())
            {
                if (!prop.IsDefined(typeof(CollectionAttribute), true) && !prop.IsDefined(typeof(RequiredAttribute), true))
                    continue;
                object value = prop.GetValue(this, null);
                IEnumerable<EntityBase> children = value is IEnumerable ? ((IEnumerable)value).OfType<EntityBase>() : new[] { value as EntityBase };
                foreach (EntityBase child in children.Where(c => c != null))
                {
                    yield return child;
                    if (deep && prop.IsDefined(typeof(CollectionAttribute), true))
                        foreach (EntityBase grandChild in child.GetAllChildren(true))
                            yield return grandChild;
                }
            }
        }
    }
}
