/*
 * Two stored entity classes built on GalriVan.EntityBase, whose Key and Column attributes mark the
 * persisted fields. QuoteAttachment2 copies identity and type data from a SoltaRia.MediaItem, and
 * its constructor decides whether the binary content comes with it. Invoice holds text fields and
 * a list of Payment items under a CaseRecord parent. Every string property passes its value
 * through StringHelper.Left with a static per-field limit, and every CreatedAt setter calls
 * EntityBase.NormalizeDate. Parent and MediaType are marked JsonIgnore, so Json.NET leaves them
 * out.
 */
#pragma warning disable CS1591,CS0108,CS0114
namespace QuoteNetDBEntity
{ 
    public class QuoteAttachment2 : GalriVan.EntityBase
    {
        public QuoteAttachment2() { }
        /// <summary>
        /// Checks run in a fixed order: archived media takes precedence over modified media, and
        /// skipContent is only consulted when the media is neither archived nor modified.
        /// </summary>
        public QuoteAttachment2(System.Guid id, SoltaRia.MediaItem media, bool skipContent)
        {
             Id = id;
             MediaId = media.MediaId;
             MediaType = media.MediaType;
             Extension = media.Extension;

             IsArchived = false;
            // Archived media always copies both byte arrays, even when skipContent is true, and
            // returns before IsModified can be set.
            if (media.IsArchived == true)
            {
                IsArchived = true;
                Content = media.MediaData;
                Thumbnail = media.Content;
                return;
            }
            // Modified media that is not archived only sets IsModified and leaves Content and
            // Thumbnail null.
            if (media.IsModified == true)
            {
                 IsModified = true;
                return; 
            }
            // Here Thumbnail is filled from media.Content and Content from media.MediaData. For
            // example, with neither flag set and skipContent true, both arrays stay null.
            if (skipContent == false) { Content = media.MediaData; Thumbnail = media.Content; }
        }
        private byte[] _content ;
        public byte[] Content 
        {
            get { return _content; } 
            set  {  _content = value;  } 
        }
        public bool IsArchived { get; set; }
        public bool IsModified { get; set; }
        private byte[] _thumbnail ;
        public byte[] Thumbnail 
        {
            get { return _thumbnail; } 
            set  {  _thumbnail = value;  } 
        }
        
		/// <summary>
		/// Id and MediaId together form the key, so the same MediaId may appear under different
		/// Ids.
		/// </summary>
		[GalriVan.Key]
		public System.Guid Id {get;set;}
		
		[GalriVan.Key]
		public System.Guid MediaId {get;set;}
		
        /// <summary>
        /// This limit is a static, non-const field, so changing it at runtime changes the
        /// truncation used by every later assignment in all instances.
        /// </summary>
        public static int ExtensionMaxLength = 10;
        private string _extension;
		[GalriVan.Column]
        public string Extension 
        {
            get { return _extension; } 
            set { _extension = GalriVan.StringHelper.Left( value , ExtensionMaxLength); } 
        }

		[GalriVan.Column]
		public byte MediaTypeCode {get;set;}
		
        public static int MimeTypeMaxLength = 64;
        private string _mimeType;
		[GalriVan.Column]
        public string MimeType 
        {
            get { return _mimeType; } 
            set { _mimeType = GalriVan.StringHelper.Left( value , MimeTypeMaxLength); } 
        }

		[GalriVan.Column]
		public int DisplayOrder {get;set;}
		
		[GalriVan.Column]
		public int Revision {get;set;}
		
        /// <summary>
        /// The field initializer assigns DefaultDate directly and does not go through
        /// NormalizeDate; only values assigned through the setter are normalised.
        /// </summary>
        private System.DateTime _createdAt = GalriVan.Defaults.DefaultDate;
		[GalriVan.Column]
        public System.DateTime CreatedAt 
        {
            get { return _createdAt; } 
            set { _createdAt = GalriVan.EntityBase.NormalizeDate(value); } 
        }

        public static int ChecksumLength = 8;
		public byte[] Checksum {get;set;}
		
		[GalriVan.Column]
		public System.Guid OwnerId {get;set;}
		
		[GalriVan.Column]
		public short Flags {get;set;}
		
		[GalriVan.Column]
		public byte Status {get;set;}
		
		[Newtonsoft.Json.JsonIgnore]
        public virtual Location Parent {get;set;} 
        
        /// <summary>
        /// MediaType is a view over MediaTypeCode and is not a column itself, so only the byte is
        /// stored and serialized. Each enum value must fit in 0 to 255 to survive the cast.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public EnumMediaType MediaType
        {
            get { return ((EnumMediaType)this.MediaTypeCode); } 
            set { MediaTypeCode = ((byte)value); }
        }
    }
}
namespace QuoteNetDBEntity
{ 
    public class Invoice : GalriVan.EntityBase
    {
        /// <summary>
        /// Items starts as an empty list, so callers can add payments without checking for null.
        /// </summary>
        public Invoice()
        {
            this.Items  = new System.Collections.Generic.List<Payment>();
        }
		
		[GalriVan.Key]
		public System.Guid Id {get;set;}
		
		/// <summary>
		/// Id and Depth together form the key, so one Id can occur once per Depth.
		/// </summary>
		[GalriVan.Key]
		public short Depth {get;set;}
		
        /// <summary>
        /// This limit of 32 is separate from QuoteAttachment2's MimeType limit of 64, because
        /// static fields belong to their own class.
        /// </summary>
        public static int MimeTypeMaxLength = 32;
        private string _mimeType;
		[GalriVan.Column]
        public string MimeType 
        {
            get { return _mimeType; } 
            set { _mimeType = GalriVan.StringHelper.Left( value , MimeTypeMaxLength); } 
        }

        public static int TitleMaxLength = 50;
        private string _title;
		[GalriVan.Column]
        public string Title 
        {
            get { return _title; } 
            set { _title = GalriVan.StringHelper.Left( value , TitleMaxLength); } 
        }

        public static int DescriptionMaxLength = 50;
        private string _description;
		[GalriVan.Column]
        public string Description 
        {
            get { return _description; } 
            set { _description = GalriVan.StringHelper.Left( value , DescriptionMaxLength); } 
        }

        public static int CodeMaxLength = 25;
        private string _code;
		[GalriVan.Column]
        public string Code 
        {
            get { return _code; } 
            set { _code = GalriVan.StringHelper.Left( value , CodeMaxLength); } 
        }

        public static int CategoryMaxLength = 15;
        private string _category;
		[GalriVan.Column]
        public string Category 
        {
            get { return _category; } 
            set { _category = GalriVan.StringHelper.Left( value , CategoryMaxLength); } 
        }

        public static int PostalCodeMaxLength = 20;
        private string _postalCode;
		[GalriVan.Column]
        public string PostalCode 
        {
            get { return _postalCode; } 
            set { _postalCode = GalriVan.StringHelper.Left( value , PostalCodeMaxLength); } 
        }

        public static int AuthorMaxLength = 32;
        private string _author;
		[GalriVan.Column]
        public string Author 
        {
            get { return _author; } 
            set { _author = GalriVan.StringHelper.Left( value , AuthorMaxLength); } 
        }

        public static int RegionMaxLength = 25;
        private string _region;
		[GalriVan.Column]
        public string Region 
        {
            get { return _region; } 
            set { _region = GalriVan.StringHelper.Left( value , RegionMaxLength); } 
        }

        public static int LocationMaxLength = 64;
        private string _location;
		[GalriVan.Column]
        public string Location 
        {
            get { return _location; } 
            set { _location = GalriVan.StringHelper.Left( value , LocationMaxLength); } 
        }

        private System.DateTime _createdAt = GalriVan.Defaults.DefaultDate;
		[GalriVan.Column]
        public System.DateTime CreatedAt 
        {
            get { return _createdAt; } 
            set { _createdAt = GalriVan.EntityBase.NormalizeDate(value); } 
        }

        public static int ChecksumLength = 8;
		public byte[] Checksum {get;set;}
		
		[GalriVan.Column]
		public System.Guid OwnerId {get;set;}
		
		[Newtonsoft.Json.JsonIgnore]
        public virtual CaseRecord Parent {get;set;} 
        
		/// <summary>
		/// Unlike the scalar fields, Items carries the Collection attribute rather than Column. The
		/// list it holds is replaceable because the property has a public setter.
		/// </summary>
		[GalriVan.Collection]
		public virtual System.Collections.Generic.IList<Payment> Items {get;set;}
		
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
#pragma warning restore CS1591,CS0108,CS0114
