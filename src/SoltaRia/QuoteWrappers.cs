/*
 * Wraps quote database entities so their fields can be read and set under other names. The line
 * and item wrappers also create their first child payment or price item on the first non-empty
 * write. Every wrapper property is marked JsonIgnore, so Json.NET writes only the public Record or
 * section fields. NestedRecord is a plain recursive record carrying the marker attribute.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

using GalriVan;
using QuoteNetDBEntity;

namespace SoltaRia
{
    /// <summary>
    /// Has no members, so it only tags the types it is applied to.
    /// </summary>
    public class MarkerAttribute : Attribute
    {
        public MarkerAttribute() { }
    }

    [MarkerAttribute]
    public class NestedRecord
    {
        public Guid CustomerGUID { get; set; }
        public Guid ParentId { get; set; }
        public Guid OwnerId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// Null unless set. It holds records of the same type, so records can nest to any depth.
        /// </summary>
        public List<NestedRecord> Children { get; set; }
        public Guid ExternalId { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>
    /// The parameterless constructor leaves Record null, and every property below then throws when
    /// used.
    /// </summary>
    public class QuoteLineWrapper
    {
        public Invoice Record;
        public QuoteLineWrapper() { }
        public QuoteLineWrapper(Invoice record)
        {
            Record = record;
        }

        [JsonIgnore]
        public short LineNumber
        {
            get { return Record.Depth; }
        }
        [JsonIgnore]
        public string Label
        {
            // Label maps to Description while Notes maps to Title, so the names don't match the
            // underlying fields.
            get
            {
                return Record.Description;
            }
            set
            {
                Record.Description = value;
            }
        }
        [JsonIgnore]
        public string Notes
        {
            get
            {
                return Record.Title;
            }
            set
            {
                Record.Title = value;
            }
        }
        [JsonIgnore]
        public decimal Amount
        {
            get
            {
                // Reads only the first payment and returns 0 when there is none.
                if (Record.Items == null || Record.Items.Count == 0) return 0;

                return Arrays.GetAt<Payment>(Record.Items, 0).Amount;
            }
            set
            {
                if (Record.Items == null) Record.Items = new List<Payment>();

                // Writing 0 with no payments creates nothing, because reading would return 0
                // anyway. Any other value creates a payment keyed to this record's Depth and Id
                // and to the current sequence.
                if (Record.Items.Count == 0)
                {
                    if (value == 0) return;
                    Payment payment = new Payment();

                    payment.Method = Record.Depth;
                    payment.AccountId = Record.Id;

                    payment.Sequence = AppInfo.CurrentSequence;
                    Record.Items.Add(payment);
                }
                // Only the first payment is ever read or written. Any further payments are left
                // untouched.
                Arrays.GetAt<Payment>(Record.Items, 0).Amount = value;
            }
        }
    }

    /// <summary>
    /// Same pattern as QuoteLineWrapper, over the vendor's first price item instead of the first
    /// payment.
    /// </summary>
    public class QuoteItemWrapper
    {
        public Vendor Record;

        public QuoteItemWrapper() { }
        public QuoteItemWrapper(Vendor record)
        {
            Record = record;
        }

        [JsonIgnore]
        public short Sequence
        {
            get { return Record.Rank; }
        }
        [JsonIgnore]
        public string Label
        {
            get
            {
                return Record.Description;
            }
            set
            {
                Record.Description = value;
            }
        }
        [JsonIgnore]
        public string TextValue
        {
            get
            {
                // The empty string, not null, is returned when there is no price item.
                if (Record.PriceItems == null || Record.PriceItems.Count == 0) return "";

                return Arrays.GetAt<VendorPriceItem>(Record.PriceItems, 0).ItemCode;
            }
            set
            {
                if (Record.PriceItems == null)
                    Record.PriceItems = new List<VendorPriceItem>();

                // The item is created before the value is parsed. An unparsable non-empty string
                // therefore still leaves a price item, with an empty code and a price of 0.
                if (Record.PriceItems.Count == 0)
                {
                    if (string.IsNullOrEmpty(value)) return;
                    VendorPriceItem priceItem = new VendorPriceItem();

                    priceItem.AccountId = Record.AccountId;
                    priceItem.Rank = Record.Rank;

                    priceItem.Sequence = AppInfo.CurrentSequence;
                    Record.PriceItems.Add(priceItem);
                }

                bool err = false;
                decimal result = StringHelper.ToPrice(value, out err);

                // On a parse error, the first item's code and price are cleared rather than left
                // at their old values.
                if (err)
                {
                    Arrays.GetAt<VendorPriceItem>(Record.PriceItems, 0).ItemCode = "";
                    Arrays.GetAt<VendorPriceItem>(Record.PriceItems, 0).Price = 0;
                    return;
                }
                Arrays.GetAt<VendorPriceItem>(Record.PriceItems, 0).ItemCode = value;
                Arrays.GetAt<VendorPriceItem>(Record.PriceItems, 0).Price = result;
            }
        }
    }

    /// <summary>
    /// Each constructor sets only one section and leaves the other null.
    /// </summary>
    public class QuoteRecordWrapper
    {
        public QuoteNote PrimarySection;
        public QuoteNetDBEntity.Product SecondarySection;

        public QuoteRecordWrapper() { }
        public QuoteRecordWrapper(QuoteNote note)
        {
            PrimarySection = note;
        }
        public QuoteRecordWrapper(QuoteNetDBEntity.Product product)
        {
            SecondarySection = product;
        }

    }

}
