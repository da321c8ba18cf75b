/*
 * Holds one quote record: persisted columns, text setters that run each value through
 * StringHelper.Truncate with a static per-field limit, and date setters that run through
 * EntityBase.NormalizeDate. Six boolean properties are kept as single letters inside the Flags
 * string, read by HasFlag and written by SetFlag. Priority falls back to the owning QuoteGroup
 * when none is set locally. Instances are ordered by Id alone.
 */
using System;
using System.Linq;

using System.Windows;
using GalriVan;
using Newtonsoft.Json;

namespace QuoteNetDBEntity
{
   public class Quote4 : EntityBase, IComparable<Quote4>, IComparable
   {
      private int _priority;
      private string _title;
      private string _text;
      private string _flags;
      private string _alias;
      private string _code;
      private string _languageCode;
      private string _name;
      private string _slug;

      /// <summary>
      /// Flags is lowercased before the search, so an upper-case letter also counts as set; callers
      /// pass lower-case letters. A null Flags means no flag is set.
      /// </summary>
      private bool HasFlag(string flag)
      {
         if (Flags == null) return false;
         return Flags.ToLower().Contains(flag);
      }

      //----------------------------

      private void SetFlag(string flag, bool isSet)
      {
         // Turns null into an empty string so the append below works; clearing a flag on a null
         // Flags therefore also stores "".
         if (Flags == null) Flags = "";
         if (isSet)
         {
            // The check keeps a letter from being added twice. The append goes through the Flags
            // setter and its FlagsMaxLength limit of 10, which the six letters used here fit
            // within.
            if (!Flags.ToLower().Contains(flag)) Flags += flag;
         }
         else
         {
            // Removes both cases of the letter: clearing "l" from "xLr" gives "xr".
            Flags = Flags.Replace(flag, "").Replace(flag.ToUpper(), "");
         }
      }

      //----------------------------

      [JsonIgnore()]
      public bool IsListed
      {
         get
         {
            // The letter is inverted here: "l" marks a quote as not listed, so a null or empty
            // Flags reads as listed.
            return !HasFlag("l");
         }
         set
         {
            // Setting IsListed to true removes "l"; setting it to false adds it.
            SetFlag("l", !value);
         }
      }

      //--------

      [JsonIgnore()]
      public bool IsExcluded
      {
         get
         {
            return HasFlag("x");
         }
         set
         {
            SetFlag("x", value);
         }
      }

      //--------

      [JsonIgnore()]
      public bool IsRestricted
      {
         get
         {
            return HasFlag("r");
         }
         set
         {
            SetFlag("r", value);
         }
      }

      //--------

      [JsonIgnore()]
      public bool IsCompact
      {
         get
         {
            return HasFlag("c");
         }
         set
         {
            SetFlag("c", value);
         }
      }

      //--------

      [JsonIgnore()]
      public bool IsNoIndex
      {
         get
         {
            return HasFlag("n");
         }
         set
         {
            SetFlag("n", value);
         }
      }

      //--------

      [JsonIgnore()]
      public bool IsMarked
      {
         get
         {
            return HasFlag("m");
         }
         set
         {
            SetFlag("m", value);
         }
      }

      // ----------------------------------------------------------------------------

      [JsonIgnore()]
      public int Priority
      {
         get
         {
            // Only a positive stored value counts. With _priority 0 and a Parent whose Priority is
            // 5, this returns 5; with no Parent it returns 0.
            if (_priority > 0) return _priority;
            if (Parent != null) return Parent.Priority;
            return 0;
         }
         set
         {
            _priority = value;
         }
      }

      // ----------------------------------------------------------------------------

      private DateTime _createdOn = Defaults.MinDate;
      /// <summary>
      /// These initial values are assigned directly and do not pass through NormalizeDate, unlike
      /// values set through the properties.
      /// </summary>
      private DateTime _modifiedOn = Defaults.MinDate;

      // ----------------------------------------------------------------------------

      int IComparable<Quote4>.CompareTo(Quote4 other)
      {
         // Compares only the Guid Id, so two quotes with the same Id compare as equal whatever
         // their other fields hold.
         return Id.CompareTo(other.Id);
      }

      /// <summary>
      /// The non-generic form casts the argument with as and hands it to the generic comparison
      /// above.
      /// </summary>
      int IComparable.CompareTo(object other) => ((IComparable<Quote4>)this).CompareTo(other as Quote4);

      //-------------------------------------------------------

      public static int TitleMaxLength = 500;
      /// <summary>
      /// These limits are mutable statics shared by every instance; a setter reads the limit at the
      /// moment of assignment, so changing one affects only later assignments.
      /// </summary>
      public static int TextMaxLength = 2000;
      public static int SignatureMaxLength = 8;
      public static int CodeMaxLength = 10;
      public static int AliasMaxLength = 10;
      public static int LanguageCodeMaxLength = 2;
      public static int NameMaxLength = 32;
      public static int SlugMaxLength = 32;

      public static int FlagsMaxLength = 10;

      // ----------------------------------------------------------------------------
      // ----------------------------------------------------------------------------

      [KeyAttribute()]
      public Guid Id { get; set; }

      //-------

      [KeyAttribute()]
      public int Sequence { get; set; }

      //-------

      [ColumnAttribute()]
      public bool IsActive { get; set; }

      //-------

      [ColumnAttribute()]
      public string Title
      {
         get
         {
            return _title;
         }
         set
         {
            // The value is passed to StringHelper.Truncate with TitleMaxLength when it is set, so
            // the getter returns whatever that call produced.
            _title = StringHelper.Truncate(value, TitleMaxLength);
         }
      }

      //-------

      [ColumnAttribute()]
      public string Text
      {
         get
         {
            return _text;
         }
         set
         {
            _text = StringHelper.Truncate(value, TextMaxLength);
         }
      }

      //-------

      [ColumnAttribute()]
      public DateTime CreatedOn
      {
         get
         {
            return _createdOn;
         }
         set
         {
            // Every assignment, including one made while loading, passes through NormalizeDate
            // before it is stored.
            _createdOn = EntityBase.NormalizeDate(value);
         }
      }

      //-------

      public byte[] Signature { get; set; }

      //-------

      [ColumnAttribute()]
      public Guid ReferenceId { get; set; }

      //-------

      [ColumnAttribute()]
      public bool IsPublished { get; set; }

      //-------

      [ColumnAttribute()]
      public string Code
      {
         get
         {
            return _code;
         }
         set
         {
            _code = StringHelper.Truncate(value, CodeMaxLength);
         }
      }

      //-------

      [ColumnAttribute()]
      public string Alias
      {
         get
         {
            return _alias;
         }
         set
         {
            _alias = StringHelper.Truncate(value, AliasMaxLength);
         }
      }

      //-------

      [ColumnAttribute()]
      public string LanguageCode
      {
         get
         {
            return _languageCode;
         }
         set
         {
            _languageCode = StringHelper.Truncate(value, LanguageCodeMaxLength);
         }
      }

      //-------

      [ColumnAttribute()]
      public string Name
      {
         get
         {
            return _name;
         }
         set
         {
            _name = StringHelper.Truncate(value, NameMaxLength);
         }
      }

      //-------

      [ColumnAttribute()]
      public string Slug
      {
         get
         {
            return _slug;
         }
         set
         {
            _slug = StringHelper.Truncate(value, SlugMaxLength);
         }
      }

      //-------

      [ColumnAttribute()]
      public DateTime ModifiedOn
      {
         get
         {
            return _modifiedOn;
         }
         set
         {
            _modifiedOn = EntityBase.NormalizeDate(value);
         }
      }

      //-------

      [ColumnAttribute()]
      public byte Status { get; set; }

      //-------

      [ColumnAttribute()]
      public string Flags
      {
         get
         {
            return _flags;
         }
         set
         {
            // All flag changes end here, including those made by SetFlag, so the FlagsMaxLength
            // limit covers every write to the flag letters.
            _flags = StringHelper.Truncate(value, FlagsMaxLength);
         }
      }

      //-------

      [JsonIgnore()]
      public virtual QuoteGroup Parent { get; set; }

      //-------
   }
}
