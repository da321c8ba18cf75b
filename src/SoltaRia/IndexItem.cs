/*
 * Describes an index node by number, id, name, kind, level, parent number and page. Two
 * constructors also register the node with an AccessOptions instance under its number, and one of
 * them finds the parent's number by searching a list ordered by Id.
 */
using System;
using System.Collections.Generic;
using GalriVan;
using QuoteNetDBEntity;
using TData;
using SQZip;

namespace SoltaRia
{
	public class IndexItem : IArchiveSerializer
	{
		public ushort Number;
		private EnumIndexType _kind;
		private Guid _id;
		private string _name;
		private ushort _parentNumber;
		private int _page;
		private byte _level;
		public Guid ParentId;

		/// <summary>
		/// A new Guid is parsed on each read, but the values compare equal every time.
		/// </summary>
		public static Guid RootId => new Guid("00000001-0000-0000-0000-00000000000A");

		public IndexItem()
		{
		}

		public IndexItem(Guid id)
		{
			Id = id;
		}

		public IndexItem(ushort number, Guid id, string name, EnumIndexType kind, byte level, ushort parentNumber, AccessOptions options)
		{
			Number = number;
			Id = id;
			Name = name;
			Kind = kind;
			Level = level;
			ParentNumber = parentNumber;
			// Registration is skipped when options is null, when the kind is the enum default, and
			// for Property entries.
			if (options != null && kind != default(EnumIndexType) && kind != EnumIndexType.Property)
			{
				options.Add(number, name, false);
			}
		}

		public IndexItem(ushort number, Guid id, string name, EnumIndexType kind, byte level, Guid parentId, AccessOptions options, List<IndexItem> items)
		{
			Number = number;
			Id = id;
			Name = name;
			Kind = kind;
			Level = level;
			ParentNumber = 0;
			if (items != null)
			{
				// BinarySearch needs items sorted by Id ascending under this same comparison; when
				// the parent is not found, ParentNumber stays 0.
				int parentIndex = items.BinarySearch(new IndexItem(parentId), Comparer<IndexItem>.Create((a, b) => a.Id.CompareTo(b.Id)));
				if (parentIndex >= 0)
				{
					ParentNumber = items[parentIndex].Number;
				}
			}
			// This overload also skips Value entries, which the number-based constructor would
			// register.
			if (options != null && kind != default(EnumIndexType) && kind != EnumIndexType.Property && kind != EnumIndexType.Value)
			{
				options.Add(number, name, false);
			}
		}

		public IndexItem(IndexItem source, int count)
		{
			// Copies the descriptive fields but not Number or ParentId, and stores count as the
			// Page.
			Kind = source.Kind;
			Level = source.Level;
			Id = source.Id;
			Name = source.Name;
			ParentNumber = source.ParentNumber;
			Page = count;
		}

		[ColumnOrder(Order = 0)]
		public EnumIndexType Kind
		{
			get { return _kind; }
			set { _kind = value; }
		}

		[ColumnOrder(Order = 1)]
		public Guid Id
		{
			get { return _id; }
			set { _id = value; }
		}

		[ColumnOrder(Order = 2)]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		[ColumnOrder(Order = 3)]
		public ushort ParentNumber
		{
			get { return _parentNumber; }
			set { _parentNumber = value; }
		}

		[ColumnOrder(Order = 4)]
		public int Page
		{
			get { return _page; }
			set { _page = value; }
		}

		[ColumnOrder(Order = 5)]
		public byte Level
		{
			get { return _level; }
			set { _level = value; }
		}

		void IArchiveSerializer.Write(ZipWriter writer)
		{
		}

		void IArchiveSerializer.Read(ZipReader reader)
		{
		}
	}
}
