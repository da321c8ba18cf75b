/*
 * Pairs an identifier with a name, label and owner id; the Id property and the Identifier field
 * read and write the same value.
 */
using System;
using SQZip;
using TData;

namespace SoltaRia
{
	public class KeyedName : IComparable<KeyedName>
	{
		public Guid Identifier;
		private string _name;
		private string _label;
		private Guid _ownerId;

		public KeyedName()
		{
		}

		public KeyedName(Guid id)
		{
			Identifier = id;
		}

		public KeyedName(Guid id, Guid ownerId, string name, string label)
		{
			Identifier = id;
			OwnerId = ownerId;
			Name = name;
			Label = label;
		}

		[ColumnOrder(Order = 0)]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		[ColumnOrder(Order = 1)]
		public string Label
		{
			get { return _label; }
			set { _label = value; }
		}

		[ColumnOrder(Order = 2)]
		public Guid OwnerId
		{
			get { return _ownerId; }
			set { _ownerId = value; }
		}

		public Guid Id
		{
			get { return Identifier; }
			set { Identifier = value; }
		}

		int IComparable<KeyedName>.CompareTo(KeyedName other)
		{
			// Orders by Identifier first and breaks ties with the culture-sensitive comparison of
			// Name, so two entries sharing an id sort "Alpha" before "Beta".
			int result = Identifier.CompareTo(other.Identifier);
			if (result == 0)
			{
				result = Name.CompareTo(other.Name);
			}
			return result;
		}
	}
}
