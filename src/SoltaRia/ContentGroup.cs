/*
 * Groups a list of ItemRecord values under an id and revision number, with a raw Payload byte
 * array alongside.
 */
using System;
using System.Collections.Generic;
using TData;

namespace SoltaRia
{
	public class ContentGroup
	{
		private List<ItemRecord> _items;
		public byte[] Payload;
		public Guid Id;
		public int Revision;

		public ContentGroup()
		{
		}

		public ContentGroup(Guid id, int revision)
		{
			Id = id;
			Revision = revision;
			// The parameterless constructor leaves Items null, so only this constructor guarantees
			// a list to add to.
			Items = new List<ItemRecord>();
		}

		[ColumnOrder(Order = 0)]
		public List<ItemRecord> Items
		{
			get { return _items; }
			set { _items = value; }
		}
	}
}
