/*
 * Holds a case entity keyed by ExternalId that owns many child collections. Read-only views filter
 * out soft-deleted children. PrimaryHeader and PrimaryDetail create their first Quote5 and
 * QuoteItem3 on first read, so reading them changes Details. WarrantyData and LogoData replace
 * media by soft-deleting the current match and appending a new MediaAttachment through AddMedia,
 * which stamps it with ExternalId and BatchData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SoltaRia;
using GalriVan;

namespace QuoteNetDBEntity
{
    public class CaseRecord : EntityBase
    {
        /// <summary>
        /// Creates all eleven list collections up front. Summary is left null. The setters are
        /// public, so later code may still assign null, which is why the getters below check.
        /// </summary>
        public CaseRecord()
        {
            Annotations = new List<Location>();
            Attachments = new List<Quote>();
            Comments = new List<Customer>();
            Dependencies = new List<Vendor>();
            Links = new List<Product>();
            Occurrences = new List<Invoice>();
            MediaItems = new List<MediaAttachment>();
            Segments = new List<Customer2>();
            Details = new List<Quote5>();
            Tags = new List<Quote3>();
            Shares = new List<Report>();
        }

        /// <summary>
        /// This value is copied into the auto-created header, the auto-created item and each new
        /// media attachment. Guid is a value type, so children created before a later change keep
        /// the old value.
        /// </summary>
        [Key]
        public Guid ExternalId { get; set; }
        [Column]
        public Int32 Revision { get; set; }

        private string _code;
        [Column]
        public string Code
        {
            get { return _code; }
            set { _code = StringHelper.Truncate(value, CodeMaxLength); }
        }

        public static int CodeMaxLength = 10;

        private System.DateTime _createdAt = Defaults.MinDate;
        [Column]
        public System.DateTime CreatedAt
        {
            get { return _createdAt; }
            set { _createdAt = EntityBase.NormalizeDate(value); }
        }
        private System.DateTime _updatedAt = Defaults.MinDate;
        [Column]
        public System.DateTime UpdatedAt
        {
            get { return _updatedAt; }
            set { _updatedAt = EntityBase.NormalizeDate(value); }
        }
        [Column]
        public byte Status { get; set; }

        [Column]
        public Int32 Sequence { get; set; }
        private string _name;
        [Column]
        public string Name
        {
            get { return _name; }
            set { _name = StringHelper.Truncate(value, NameMaxLength); }
        }
        public static int NameMaxLength = 50;
        private string _bitness;
        [Column]
        public string Bitness { get { return _bitness; } set { _bitness = StringHelper.Truncate(value, BitnessMaxLength); } }
        public static int BitnessMaxLength = 2;
        [Column]
        public Int32 Position { get; set; }
        private string _macAddresses;
        [Column]
        public string MacAddresses { get { return _macAddresses; } set { _macAddresses = StringHelper.Truncate(value, MacAddressesMaxLength); } }
        public static int MacAddressesMaxLength = 2000;
        private System.DateTime _recordedAt = Defaults.MinDate;
        [Column]
        public System.DateTime RecordedAt
        {
            get { return _recordedAt; }
            set { _recordedAt = EntityBase.NormalizeDate(value); }
        }
        public Byte[] Payload { get; set; }
        public static int PayloadMaxLength = 8;

        [Column]
        public Guid ReferenceId { get; set; }
        /// <summary>
        /// Kept out of JSON so serializing a case does not follow the reference back to its owner.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public virtual ItemDetailEntity Owner { get; set; }

        [Collection]
        public virtual IList<Location> Annotations { get; set; }

        [Collection]
        public virtual IList<Quote> Attachments { get; set; }

        [Collection]
        public virtual IList<Customer> Comments { get; set; }

        [Collection]
        public virtual IList<Vendor> Dependencies { get; set; }

        [Collection]
        public virtual IList<Product> Links { get; set; }

        [Collection]
        public virtual IList<Invoice> Occurrences { get; set; }

        [Collection]
        public virtual IList<MediaAttachment> MediaItems { get; set; }

        [Collection]
        public virtual IList<Customer2> Segments { get; set; }

        [Collection]
        public virtual IList<Quote5> Details { get; set; }

        [Collection]
        public virtual IList<Quote3> Tags { get; set; }

        /// <summary>
        /// Marked required, but the constructor does not create it, unlike the collections.
        /// </summary>
        [Required]
        public virtual PartSpec Summary { get; set; }


        [Collection]
        public virtual IList<Report> Shares { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public String Description { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public String BatchData { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public List<QuoteLineWrapper> VisibleFiles
        {
            // Builds a new list on each read, so adding to or removing from the result leaves
            // Occurrences unchanged. OrderBy is stable, so invoices with equal LineNumber keep
            // their order in Occurrences.
            get
            {
                List<QuoteLineWrapper> result = new List<QuoteLineWrapper>();
                if (Occurrences != null)
                {
                    foreach (var o in Occurrences)
                    {
                        if (!o.IsDeleted) result.Add(new QuoteLineWrapper(o));
                    }
                }
                return result.OrderBy(f => f.LineNumber).ToList();
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public List<QuoteItemWrapper> VisibleRecords
        {
            // Same filtering as VisibleFiles, over Dependencies, ordered by Sequence.
            get
            {
                List<QuoteItemWrapper> result = new List<QuoteItemWrapper>();
                if (Dependencies != null)
                {
                    foreach (var o in Dependencies)
                    {
                        if (!o.IsDeleted) result.Add(new QuoteItemWrapper(o));
                    }
                }
                return result.OrderBy(d => d.Sequence).ToList();
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public List<QuoteRecordWrapper> VisibleLinks
        {
            // Unlike the two views above, this one is not sorted and keeps the order of Links.
            get
            {
                List<QuoteRecordWrapper> result = new List<QuoteRecordWrapper>();
                if (Links != null)
                {
                    foreach (var o in Links)
                    {
                        if (!o.IsDeleted) result.Add(new QuoteRecordWrapper(o));
                    }
                }
                return result;
            }
        }
        [JsonIgnore]
        public QuoteItem3 PrimaryDetail
        {
            // Reading PrimaryHeader first guarantees a header exists. If it has no items, one is
            // seeded with ExternalId and the current AppInfo sequence and owner. For example, on a
            // fresh case the first read leaves one Quote5 holding one QuoteItem3, and later reads
            // add nothing because both counts are 1. The second PrimaryHeader call returns the
            // same header, since Details is no longer empty.
            get
            {
                var header = PrimaryHeader;
                if (header.Items == null) header.Items = new List<QuoteItem3>();
                if (header.Items.Count == 0)
                {
                    QuoteItem3 item = new QuoteItem3();
                    item.Id = ExternalId; item.Sequence = AppInfo.CurrentSequence;
                    item.ProductId = AppInfo.CurrentOwnerId;
                    header.Items.Add(item);
                }
                return GalriVan.Arrays.GetAt(PrimaryHeader.Items, itemIndex);
            }
        }
        /// <summary>
        /// Selects which item PrimaryDetail returns. Only an empty item list triggers seeding, so a
        /// value above 0 needs items added beforehand.
        /// </summary>
        public Int32 itemIndex;

        //一对一
        [JsonIgnore]
        public Quote5 PrimaryHeader
        {
            // A getter with side effects: reading it on an empty or null Details adds a header
            // with Version 5 and Revision set to AppInfo.CurrentSequence.
            get
            {
                if (Details == null) Details = new List<Quote5>();
                if (Details.Count == 0)
                {
                    var header = new Quote5();
                    header.Id = ExternalId; header.Revision = AppInfo.CurrentSequence;
                    header.Version = 5;
                    Details.Add(header);
                }
                return GalriVan.Arrays.GetAt(Details, 0);
            }
        }

        [JsonIgnore]
        public Byte[] WarrantyData
        {
            // Returns the Preview of the first non-deleted Warranty attachment. AddMedia stores
            // warranty bytes in Preview, not Content.
            get
            {
                if (MediaItems != null)
                {
                    var attachment = MediaItems.Where(m => !m.IsDeleted && m.MediaType == EnumMediaType.Warranty).FirstOrDefault();
                    if (attachment != null) return attachment.Preview;
                }
                return null;
            }
            // Only the first live Warranty attachment is soft-deleted, not removed from the list.
            // Assigning null clears the value without adding a replacement. Assigning bytes
            // appends a new attachment.
            set
            {
                if (MediaItems != null)
                {
                    var attachment = MediaItems.Where(m => !m.IsDeleted && m.MediaType == EnumMediaType.Warranty).FirstOrDefault();
                    if (attachment != null) attachment.IsDeleted = true;
                }
                if (value != null) this.AddMedia(value, EnumMediaType.Warranty);
            }
        }
        [JsonIgnore]
        public Byte[] LogoData
        {
            // Reads Content, where AddMedia puts every media type other than Warranty.
            get
            {
                if (MediaItems != null)
                {
                    return MediaItems.Where(m => !m.IsDeleted && m.MediaType == EnumMediaType.Logo).Select(m => m.Content).FirstOrDefault();
                }
                return null;
            }
            set
            {
                if (MediaItems != null)
                {
                    var attachment = MediaItems.Where(m => !m.IsDeleted && m.MediaType == EnumMediaType.Logo).FirstOrDefault();
                    if (attachment != null) attachment.IsDeleted = true;
                }
                if (value != null) this.AddMedia(value, EnumMediaType.Logo);
            }
        }
        /// <summary>
        /// Every call gets a fresh MediaId. Width receives the checksum cast to int, and Height
        /// receives the byte count. For example, 300 bytes gives Height 300. The data argument must
        /// be non-null, since both Compute and data.Length use it; both callers check. BatchData is
        /// copied as it stands at call time.
        /// </summary>
        private void AddMedia(Byte[] data, EnumMediaType mediaType)
        {
            var attachment = new MediaAttachment();
            attachment.MediaId = Guid.NewGuid();
            attachment.MediaType = mediaType;
            if (mediaType == EnumMediaType.Warranty)
            {
                attachment.Preview = data;
            }
            else
            {
                attachment.Content = data;
            }
            //计算校验和
            attachment.Width = (int)SQZip.ChecksumCalculator.Compute(data, 0);
            attachment.Id = this.ExternalId;
            attachment.Height = data.Length;
            attachment.BatchData = this.BatchData;
            if (MediaItems == null) MediaItems = new List<MediaAttachment>();
            MediaItems.Add(attachment);
        }

    }
}
