/*
 * Represents one node of an index tree, built from an IndexItem, another entry or loose fields,
 * with a page count clamped to ushort.MaxValue. DisplayName and EffectivePage prefer a positive
 * ResolvedPage over the stored Page. BuildPaths walks SubCategory children recursively, and two
 * orderings exist: by Id through IComparable and by trimmed sort text of Name through IComparer.
 */
using System;
using System.Collections.Generic;
using GalriVan;
using QuoteNetDBEntity;
using TData;

namespace SoltaRia
{
	public class IndexEntry : IComparable<IndexEntry>, IComparer<IndexEntry>
	{
		private Guid _id;
		public List<IndexEntry> LinkedEntries;
		private string _name;
		private EnumIndexType _kind;
		private List<IndexEntry> _children;
		private ushort _page;
		private byte _level;
		private List<ushort> _pageNumbers;
		public int ResolvedPage;
		public bool IsLinked;
		public IndexEntry Parent;
		public ushort SortOrder;

		public IndexEntry() {}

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
		public EnumIndexType Kind
		{
			get { return _kind; }
			set { _kind = value; }
		}

		[ColumnOrder(Order = 4)]
		public List<IndexEntry> Children
		{
			get { return _children; }
			set { _children = value; }
		}

		[ColumnOrder(Order = 5)]
		public ushort Page
		{
			get { return _page; }
			set { _page = value; }
		}

		[ColumnOrder(Order = 6)]
		public byte Level
		{
			get { return _level; }
			set { _level = value; }
		}

		[ColumnOrder(Order = 7)]
		public List<ushort> PageNumbers
		{
			get { return _pageNumbers; }
			set { _pageNumbers = value; }
		}

		public int FirstLetterIndex
		{
			get
			{
				if (Name == null || string.IsNullOrEmpty(Name))
				{
					return 0;
				}
				// Letters map case-insensitively to 1..26, so "apple" gives 1 and "Zinc" gives 26;
				// names that are empty or start with a digit or a letter outside A-Z give 0.
				char letter = char.ToUpper(Name[0]);
				if (letter >= 'A' && letter <= 'Z')
				{
					return 1 + (letter - 65);
				}
				return 0;
			}
		}

		public IndexEntry(IndexItem item)
		{
			Id = item.Id;
			Name = item.Name;
			Kind = item.Kind;
			Level = item.Level;
			Children = new List<IndexEntry>();
		}

		public IndexEntry(Guid id, string name, EnumIndexType kind, byte level, IndexEntry parent)
		{
			Id = id;
			Name = name;
			Kind = kind;
			Level = level;
			IsLinked = true;
			Parent = parent;
		}

		public IndexEntry(Guid id, string name, EnumIndexType kind, byte level)
		{
			Id = id;
			Name = name;
			Kind = kind;
			Level = level;
			IsLinked = true;
		}

		public IndexEntry(Guid id)
		{
			Id = id;
		}

		public IndexEntry(string name)
		{
			Name = name;
		}

		public IndexEntry(IndexItem item, int index, int count)
			: this(item)
		{
			SortOrder = (ushort)(index + 1);
			// Counts past 65535 are clamped so the cast cannot wrap: 70000 is stored as 65535,
			// which DisplayName then shows as ">65535".
			if (count > ushort.MaxValue)
			{
				Page = ushort.MaxValue;
				return;
			}
			Page = (ushort)count;
		}

		public IndexEntry(IndexEntry source)
		{
			// Copies name, id, level, kind and page but starts an empty child list; ResolvedPage,
			// Parent, SortOrder and IsLinked keep their defaults.
			Name = source.Name;
			Id = source.Id;
			Level = source.Level;
			Kind = source.Kind;
			Page = source.Page;
			Children = new List<IndexEntry>();
		}

		public IndexEntry(IndexEntry entry, int count)
			: this(entry)
		{
			if (count > ushort.MaxValue)
			{
				Page = ushort.MaxValue;
				return;
			}
			Page = (ushort)count;
		}

		public string DisplayName
		{
			get
			{
				// A zero Page gives the bare name; otherwise a count in parentheses is added,
				// taken from ResolvedPage when it is positive.
				if (Page == 0)
				{
					return Name;
				}
				if (ResolvedPage > 0)
				{
					return Name + " (" + ResolvedPage + ")";
				}
				if (Page == ushort.MaxValue)
				{
					return Name + " (>" + Page + ")";
				}
				return Name + " (" + Page + ")";
			}
		}

		public int EffectivePage
		{
			get
			{
				if (ResolvedPage > 0)
				{
					return ResolvedPage;
				}
				return Page;
			}
		}

		/// <summary>
		/// Category nodes contribute an empty path and pass child paths through unprefixed, while
		/// other kinds prefix them with their own Name; only SubCategory children are followed. For
		/// "Tools" with a childless SubCategory child "Saws" and separator "/", the result is
		/// "Tools", then "Tools/Saws".
		/// </summary>
		public List<string> BuildPaths(string separator)
		{
			List<string> list = new List<string>();
			if (Kind == EnumIndexType.Category)
			{
				list.Add("");
			}
			else
			{
				list.Add(Name);
			}
			if (CollectionHelper.IsNullOrEmpty(Children))
			{
				return list;
			}
			foreach (IndexEntry child in Children)
			{
				if (child.Kind != EnumIndexType.SubCategory)
				{
					continue;
				}
				foreach (string path in child.BuildPaths(separator))
				{
					if (Kind == EnumIndexType.Category)
					{
						list.Add(path);
					}
					else
					{
						list.Add(Name + separator + path);
					}
				}
			}
			return list;
		}

		public bool IsExpanded { get; set; }

		int IComparable<IndexEntry>.CompareTo(IndexEntry other)
		{
			// These explicit implementations are reached only through the interfaces; List.Sort()
			// with no argument uses this Id order, while passing an entry as the comparer sorts by
			// name.
			return Id.CompareTo(other.Id);
		}

		int IComparer<IndexEntry>.Compare(IndexEntry x, IndexEntry y)
		{
			return SortHelper.ToSortText(x.Name).Trim().CompareTo(SortHelper.ToSortText(y.Name).Trim());
		}
	}
}
