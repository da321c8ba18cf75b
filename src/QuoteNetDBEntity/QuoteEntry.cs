/*
 * A database row, keyed by Quantity and MfrCatSeq, that keeps a pipe-separated item list in
 * SerializedItems and, on first use, parses it into parallel arrays of names, simplified names,
 * weights and two flag bytes. Filtering is global: the static FilterText, FilterFlagsA,
 * FilterFlagsB and IncludeZeroQuantity are shared by every instance, and each change bumps a
 * shared version counter. RowNumber compares that counter with its own cached version and reruns
 * LoadMatches only when they differ. With no active filter it falls back to DefaultRowNumber.
 * LoadMatches can also fill the Result lists with the matching items.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using GalriVan;
using SoltaRia;
namespace QuoteNetDBEntity
{
	public class QuoteEntry:EntityBase
	{
		#region Regular properties 
		[KeyAttribute] public int Quantity {get;set;} //Mrk
		[KeyAttribute] public short MfrCatSeq {get;set;} //MfrCatSeq (dbitem)
		[ColumnAttribute] public short MrkMfrSeq {get;set;} //MrkMfrSeq
		[ColumnAttribute] public short MrkCatSeqMain {get;set;} //MrkCatSeq (Main) 1..3
		[ColumnAttribute] public short MrkCatSeqExtra1 {get;set;}
		[ColumnAttribute] public short MrkCatSeqExtra2 {get;set;}
		[ColumnAttribute] public short MrkCatSeqExtra3 {get;set;}
		[ColumnAttribute] public short MrkCatSeqExtra4 {get;set;}
		[ColumnAttribute] public short MrkCatSeqExtra5 {get;set;}
		[ColumnAttribute] public short MrkCatSeqExtra6 {get;set;}
		[ColumnAttribute] public short MrkCatSeqExtra7 {get;set;}
		[ColumnAttribute] public short MrkCatSeqExtra8 {get;set;}
		[ColumnAttribute] public short MrkCatSeqExtra9 {get;set;}
		[ColumnAttribute] public short MrkCatSeqExtra10 {get;set;}
		#endregion
		#region Used by the database properties
		/// <summary>
		/// The setter stores the value after StringHelper.Truncate with TagsMaxLength, so reading
		/// it back may give a shorter string than was assigned. Changing TagsMaxLength later does
		/// not touch a value already stored.
		/// </summary>
		[ColumnAttribute] public string Tags
		{
			get
			{
				return _tags;
			}
			set
			{
				_tags = StringHelper.Truncate(value, TagsMaxLength);
			}
		}

		[ColumnAttribute] public short DefaultRowNumber {get;set;}
		[ColumnAttribute] public string SerializedItems {get;set;}

		public byte[] Payload
		{
			get;
			set;
		}
		#endregion Used by the database properties

		#region Non-Database properties
		/// <summary>
		/// EnsureParsed fills this from the serialized text after the prefix is removed.
		/// LoadMatches uses it as a quick whole-entry test before it checks single names.
		/// </summary>
		public string NormalizedText;
		bool _parsed = false;
		bool _hasExtendedFormat = false;
		byte[] _flagsA = null;
		byte[] _flagsB = null;
		/// <summary>
		/// Stays null unless at least one parsed weight is above zero, and readers turn null into a
		/// weight of 0.
		/// </summary>
		int[] _weights =null;
		string[] _names = null;
		string[] _normalizedNames = null;
		private object _parseLock = new object();
		public bool IsVisible=true;		
		public bool IsSelected=true;		
		public int CachedRowNumber=-1;		
		public int CachedRowVersion=-1;
		internal List<string> ResultNames;
		internal List<double> ResultWeights;
		internal List<ClientFlagsA> ResultFlagsA;
		internal List<ClientFlagsB> ResultFlagsB;
		internal List<bool> ResultAvailable;
		internal List<int> ResultPositions;
		void EnsureParsed()
		{
			if(_parsed){ return ; }
			lock(_parseLock){
				if(_parsed) { return ; }
				var serialized=SerializedItems;
				if(serialized.StartsWith("$1$_")){serialized=serialized.Substring(4); _hasExtendedFormat=true;}
				List<string> nameList = new List<string>(),normalizedList =new List<string>();
				var flagsABuffer=new List<byte>();
				var flagsBBuffer=new List<byte>();
				List<int> weightList= new List<int>();
				bool hasWeights = false;
				byte ServiceFlags = 0x0;
				byte ClientFlags = 0x0;
				foreach(string 	token in serialized.Split(new char[]{'|'},StringSplitOptions.RemoveEmptyEntries)){
					int weight=0;
					string name;
					string normalized;
					if(_hasExtendedFormat){
						// Subtracting 48, the character code of '0', turns a digit character into
						// its value, so '3' becomes 3.
						ServiceFlags=(byte)(System.Convert.ToByte(token[0])-48);
						ClientFlags=(byte)(System.Convert.ToByte(token[1])-48);
						name=token.Substring(2);
						int separator=name.IndexOf("@@");
						// A separator at position 0 is not split, so "@@7" stays as the name with
						// weight 0. Weight text that does not parse also leaves the weight at 0.
						if(separator>0){
							int.TryParse(name.Substring(separator+2),out weight);
							if(weight>0){
								hasWeights=true;
							}
							name=name.Substring(0,separator);
						}
					}else{
						name=token;
					}
					nameList.Add(name);
					normalized=StringHelper.Simplify(name, false);
					if(normalized==name){
						normalizedList.Add(name);
					}else{
						normalizedList.Add(normalized);
					}
					weightList.Add(weight);
					flagsABuffer.Add(ServiceFlags);
					flagsBBuffer.Add(ClientFlags);
				}
				if(hasWeights){
					_weights=weightList.ToArray();
				}else{
					_weights=null;
				}
				NormalizedText = StringHelper.SimplifyForSearch(serialized);
				_names=nameList.ToArray();
				_normalizedNames=normalizedList.ToArray();
				_flagsA=flagsABuffer.ToArray();
				_flagsB=flagsBBuffer.ToArray();
				_parsed = true;
			}

		}
		public QuoteEntry(){
			// Children starts as an empty list so callers can add to it without a null check.
			Children = new List<BuildingEquipment>();
		}
		/// <summary>
		/// Changing any of these static filters increments _filterVersion, which makes every
		/// instance's RowNumber recompute on its next read. Assigning the same value again leaves
		/// the caches valid.
		/// </summary>
		public static bool IncludeZeroQuantity{
			set{
				if(value!=_includeZeroQuantity){
					_filterVersion++;
					_includeZeroQuantity=value;
				}
			}
			get{
				return _includeZeroQuantity;
			}
		}

		/// <summary>
		/// The comparison is by array reference, so assigning a new array with the same contents
		/// still invalidates the cached row numbers.
		/// </summary>
		public static ClientFlagsA[] FilterFlagsA{
			set{
				if(value!=_filterFlagsA){
					_filterVersion++;
					_filterFlagsA=value;
				}
			}
			get{
				return _filterFlagsA;
			}
		}
		
		public static ClientFlagsB[] FilterFlagsB{
			set{
				if(value!=_filterFlagsB){
					_filterVersion++;
					_filterFlagsB=value;
				}
			}
			get{
				return _filterFlagsB;
			}
		}
		/// <summary>
		/// The stored value is the simplified form from StringHelper.SimplifyForSearch, and
		/// LoadMatches searches for that form inside the simplified names.
		/// </summary>
		public static string FilterText{
			set{
				if(value!=_filterText){
					_filterVersion++;
					_filterText=StringHelper.SimplifyForSearch(value);
				}
			}
			get{
				return _filterText;
			}
		}
		/// <summary>
		/// Setting IncludeZeroQuantity alone counts as an active filter, even with no text or
		/// flags.
		/// </summary>
		public static bool HasFilter{
			get{
				if(string.IsNullOrEmpty(FilterText)
				&& Arrays.IsNullOrEmpty(FilterFlagsA)
				&& Arrays.IsNullOrEmpty(FilterFlagsB)
				&& !IncludeZeroQuantity
				){
				return false;
				}
				return true;
			}
		}
		[JsonIgnore]
		public int RowNumber{get{
			if(CachedRowVersion!=_filterVersion){
				if(HasFilter){
					CachedRowNumber=LoadMatches();
				}else{
					CachedRowNumber=-1;
				}
				CachedRowVersion=_filterVersion;
			}
			StatusTracker.Tick();
			if(CachedRowNumber<0){
				return DefaultRowNumber;
			}else{
				return CachedRowNumber;
			}
		}}
		/// <summary>
		/// Counts the items that pass every active filter: the simplified name contains FilterText
		/// (ordinal), the entry passes the quantity rule, and the item's flags match at least one
		/// element of each nonempty flag filter. With collect, each passing item is also appended
		/// to the Result lists along with its 1-based position. With no filter it returns -1 and,
		/// when collecting, lists every item.
		/// </summary>
		public int LoadMatches(bool collect=false){
			if(!HasFilter){
				if(collect){
					EnsureParsed();
					ResultNames=new List<string>(); ResultPositions=new List<int>(); ResultWeights=new List<double>(); ResultFlagsA=new List<ClientFlagsA>(); ResultFlagsB=new List<ClientFlagsB>(); ResultAvailable=new List<bool>();
					for(int i=0;i<_names.Length;i++){
						ResultNames.Add(_names[i]);
						ResultWeights.Add(_weights==null?0:_weights[i]);
						ResultFlagsA.Add((ClientFlagsA)_flagsA[i]);
						ResultFlagsB.Add((ClientFlagsB)_flagsB[i]);
						ResultAvailable.Add(Quantity!=0);
						ResultPositions.Add(i+1);
					}
				}
				return -1;
			}
			bool hasText = !string.IsNullOrEmpty(FilterText);
			EnsureParsed();
			// With collect, the Result lists are emptied before the early return below.
			if(collect){
				ResultNames=new List<string>(); ResultPositions=new List<int>(); ResultWeights=new List<double>(); ResultFlagsA=new List<ClientFlagsA>(); ResultFlagsB=new List<ClientFlagsB>(); ResultAvailable=new List<bool>();
			}
			// If the text is absent from the whole entry, no single name can contain it, so the
			// per-item loop is skipped.
			if( hasText
			&& NormalizedText.IndexOf(FilterText,StringComparison.Ordinal)<0
			) {
				return 0;
			}
			int count=0;
			EnsureParsed();
			for(int i=0;i<_normalizedNames.Length;i++) {
				if( !hasText
				|| _normalizedNames[i].IndexOf(FilterText,StringComparison.Ordinal)>=0
				){
					// When IncludeZeroQuantity is true, items of an entry whose Quantity is 0 are
					// not counted. When it is false, Quantity is not checked.
					if(!IncludeZeroQuantity || Quantity!=0){
						if(
						Arrays.IsNullOrEmpty(FilterFlagsA)
						|| MatchesAny((ClientFlagsA)_flagsA[i],FilterFlagsA)
						){
							if(
							Arrays.IsNullOrEmpty(FilterFlagsB) 
							|| MatchesAny((ClientFlagsB)_flagsB[i],FilterFlagsB)
						){
						count++;
						if(collect){
							ResultNames.Add(_names[i]);
							ResultWeights.Add(_weights==null?0:_weights[i]);
							ResultFlagsA.Add((ClientFlagsA)_flagsA[i]);
							ResultFlagsB.Add((ClientFlagsB)_flagsB[i]);
							ResultAvailable.Add(Quantity!=0);
							ResultPositions.Add(i+1);
						}
						}
						}
					}
				}
			}
			return count;
		}
		/// <summary>
		/// HasFlag is true only when every bit of f is set in flags. Each filter element is
		/// therefore an all-bits requirement, and the elements are alternatives to one another.
		/// </summary>
		private bool MatchesAny(ClientFlagsA flags,ClientFlagsA[] filter){
			foreach(ClientFlagsA f in filter){
				if(flags.HasFlag(f)) { return true;}
			}
			return false;
		}
		private bool MatchesAny(ClientFlagsB flags,ClientFlagsB[] filter){
			foreach(ClientFlagsB f in filter){
				if(flags.HasFlag(f)) { return true;}
			}
			return false;
		}
	
		/// <summary>
		/// Appends the name of the category keyed by categorySeq, joining with " + " after any
		/// existing text, so adding "A" and then "B" gives "A + B". A key that is not in the
		/// dictionary adds nothing.
		/// </summary>
		void AppendCategoryName(Dictionary<int,CategoryItem> categories, StringBuilder text, short categorySeq){
			CategoryItem category;
			if(categories.TryGetValue(categorySeq,out category)){
				if(text.Length>0){
					text.Append(" + ");
				}
				text.Append(category.Name);
			}
		}
		#endregion
		#region Nav and Database Properties
		[CollectionAttribute] public virtual IList<BuildingEquipment> Children{get;set;	}
		#endregion Nav and Database Properties

		private static string _filterText = "";
		private static bool _includeZeroQuantity = false;
		private static ClientFlagsA[] _filterFlagsA = null;
		private static ClientFlagsB[] _filterFlagsB = null;
		/// <summary>
		/// Shared by all instances and compared with each instance's CachedRowVersion, which starts
		/// at -1 so the first RowNumber read evaluates.
		/// </summary>
		private static int _filterVersion = 0;
		private string _tags;
		public static int TagsMaxLength = 10;
		public static int EntryPayloadMaxLength = 8;
		/// <summary>
		/// Includes only the main category sequence and the first three extra ones.
		/// </summary>
		public override string ToString(){
			return "Mrk "+Quantity+" MfrCatSeq (dbitem) "+MfrCatSeq+" MrkMfrSeq "+MrkMfrSeq+" Tags "+Tags+" MrkCatSeq Main 1..3 "+MrkCatSeqMain+" "+MrkCatSeqExtra1+" "+MrkCatSeqExtra2+" "+MrkCatSeqExtra3;
		}
	}
}
