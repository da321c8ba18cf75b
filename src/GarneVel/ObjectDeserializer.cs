using System.Collections.Generic;
using System.IO;

namespace GarneVel
{
	/// <summary>Reads nested objects and list elements for ObjectReader.</summary>
	public static class ObjectDeserializer
	{
		/// <summary>
		/// A new instance of the property's type (or of its item type for a list element) filled
		/// from a block holding one whole record.
		/// </summary>
		public static object Deserialize(PropertyDescriptor property, byte[] data, bool isItem, bool ignoreTracking)
		{
			object target = isItem ? property.CreateItem() : property.Create();
			ObjectReader.Read(data, ClassDescriptor.Get(target.GetType()), target, ignoreTracking);
			return target;
		}

		/// <summary>
		/// Fills target from the shared stream: its own fields up to an end marker, then its
		/// base-class fields up to a second one, as ArrayComparer writes the key block of a diff.
		/// </summary>
		public static object Deserialize(object target, Stream stream, bool ignoreTracking)
		{
			ClassDescriptor descriptor = ClassDescriptor.Get(target.GetType());
			ObjectReader reader = new ObjectReader(stream);
			reader.IgnoreTracking = ignoreTracking;
			reader.ReadProperties(descriptor.Properties, target, true);
			reader.ReadProperties(descriptor.BaseClass != null ? descriptor.BaseClass.Properties : new List<PropertyDescriptor>(), target, true);
			return target;
		}
	}
}
