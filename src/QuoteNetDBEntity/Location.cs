/*
 * Location is a persisted record whose properties carry KC attributes marking the key, columns and
 * child collections. Most string properties pass each assigned value through KC.StringHelper.Left
 * with a matching public static MaxLength field. The constructor gives every child collection an
 * empty list. The JsonIgnore helper properties build views over those collections. DefaultLine and
 * Delivery also add a default child when none is found, so reading them can change the entity.
 * QuoteParty is a plain holder for a party's id, name, label and two node lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KC = GalriVan;
using QND = QuoteNetDBEntity;

namespace QuoteNetDBEntity {
	public class Location : KC.EntityBase {
		/// <summary>
		/// Backing field for Category; the property adds no logic.
		/// </summary>
		private SoltaRia.ExtendedEntry _category;
		/// <summary>
		/// Selects which line DefaultLine returns: the first live line whose Kind equals this
		/// value.
		/// </summary>
		public short Sequence;
		/// <summary>
		/// Channel, Memo and Parties are public fields with no KC attribute, unlike the Column and
		/// Collection properties further down.
		/// </summary>
		public SoltaRia.CatalogNode Channel;
		public string Memo;
		public List<QuoteNetDBEntity.QuoteParty> Parties;
		public SoltaRia.ExtendedEntry Category { get { return _category; } set { _category = value; } }
		[Newtonsoft.Json.JsonIgnore]
		public QND.ChangeOrder DefaultLine {
			get {
				// Lines has a public setter and may be null after construction, so it is rebuilt
				// before the search.
				if (Lines == null) { Lines = new List<ChangeOrder>(); }
				QND.ChangeOrder line = Lines.Where(s => s.Kind == Sequence && !s.IsDeleted).FirstOrDefault();
				if (line == null) {
					line = new QND.ChangeOrder();
					line.Kind = Sequence;
					line.Id = QuoteId;
					line.Level = 1;
					Lines.Add(line);
					// Lines is replaced by a new list sorted by Kind, so a reference taken to the
					// old list before this call sees the added line appended, not sorted.
					Lines = Lines.OrderBy(s => s.Kind).ToList();
				}
				return line;
			}
		}
		[Newtonsoft.Json.JsonIgnore]
		public List<QND.ChangeOrder> ActiveLines {
			get {
				List<QND.ChangeOrder> lines = Lines.Where(s => !s.IsDeleted).ToList();
				// Each read appends a new, unsaved line with Kind 1000 and Level 1 after the live
				// lines, without sorting. Example: two stored lines, one deleted, return two
				// items: the live line, then the Kind 1000 line.
				QND.ChangeOrder newLine = new QND.ChangeOrder();
				newLine.Level = 1;
				newLine.Kind = 1000;
				lines.Add(newLine);
				return lines;
			}
		}
		[Newtonsoft.Json.JsonIgnore]
		public List<SoltaRia.QuoteRecordWrapper> VisibleNotes {
			get {
				List<SoltaRia.QuoteRecordWrapper> wrappers = new List<SoltaRia.QuoteRecordWrapper>();
				if (QuoteNotes != null) {
					foreach (QND.QuoteNote note in QuoteNotes.OrderBy(note => note.Sequence)) { if (!note.IsDeleted) { wrappers.Add(new SoltaRia.QuoteRecordWrapper(note)); } }
				}
				return wrappers;
			}
		}
		/// <summary>
		/// Every collection starts as an empty list, so a new instance has no null collections. The
		/// setters can still assign null later, which is why DefaultLine and Delivery check for it.
		/// </summary>
		public Location() {
			Sections = new List<QND.Reading>();
			Groups = new List<QND.HvacUnit>();
			Discounts = new List<QND.BuildingConnection>();
			Surcharges = new List<QND.BuildingConnection>();
			Notices = new List<QND.Estimate>();
			Taxes = new List<QND.BuildingIndex>();
			Adjustments = new List<QND.QuoteAttachment2>();
			Lines = new List<QND.ChangeOrder>();
			Schedules = new List<QND.Shipment>();
			Deliveries = new List<QND.Note>();
			Documents = new List<QND.CustomerContact>();
			Milestones = new List<QND.Drain>();
			Stages = new List<QND.DrainReading>();
			Approvals = new List<QND.SteamReading>();
			Reviews = new List<QND.WaterRecord>();
			Contacts = new List<QND.Dimension>();
			Emails = new List<QND.DimensionDetail>();
			Calls = new List<QND.QuoteSummary>();
			Meetings = new List<QND.ExtraRemark>();
			Tasks = new List<QND.WashMethod>();
			Products = new List<QND.BuildingFloor>();
			QuoteNotes = new List<QND.QuoteNote>();
			Conditions = new List<QND.Installation>();
		}
		[KC.Key]
		public Guid QuoteId { get; set; }
		[KC.Column]
		public int Version { get; set; }
		[KC.Column]
		public Guid ClientId { get; set; }
		[KC.Column]
		public string Reference {
			get { return _reference; }
			set { _reference = KC.StringHelper.Left(value, Location.ReferenceMaxLength); }
		}
		private string _reference;
		/// <summary>
		/// The MaxLength fields are static and not readonly. Changing one affects later assignments
		/// on every instance, but values already stored stay as they are.
		/// </summary>
		public static int ReferenceMaxLength = 52;
		[KC.Column]
		public string Title {
			get { return _title; }
			set { _title = KC.StringHelper.Left(value, Location.TitleMaxLength); }
		}
		private string _title;
		public static int TitleMaxLength = 10;
		[KC.Column]
		public string Notes {
			get { return _notes; }
			set { _notes = KC.StringHelper.Left(value, Location.NotesMaxLength); }
		}
		private string _notes;
		public static int NotesMaxLength = 4000;
		[KC.Column]
		public string Remarks {
			get { return _remarks; }
			// Remarks takes its limit from SummaryMaxLength, which is shared with the Summary
			// alias below.
			set { _remarks = KC.StringHelper.Left(value, Location.SummaryMaxLength); }
		}
		private string _remarks;
		public static int SummaryMaxLength = 80;
		[KC.Column]
		public byte StatusCode { get; set; }
		[KC.Column]
		public bool IsLocked { get; set; }
		[KC.Column]
		public short Rank { get; set; }
		[KC.Column]
		public bool IsActive { get; set; }
		[KC.Column]
		public string Salutation {
			get { return _salutation; }
			set { _salutation = KC.StringHelper.Left(value, Location.SalutationMaxLength); }
		}
		private string _salutation;
		public static int SalutationMaxLength = 80;
		[KC.Column]
		public string Comment {
			get { return _comment; }
			set { _comment = KC.StringHelper.Left(value, Location.CommentMaxLength); }
		}
		private string _comment;
		public static int CommentMaxLength = 2000;
		[KC.Column]
		public short Position { get; set; }
		[KC.Column]
		public short Depth { get; set; }
		[KC.Column]
		public string Code {
			get { return _code; }
			set { _code = KC.StringHelper.Left(value, Location.CodeMaxLength); }
		}
		private string _code;
		public static int CodeMaxLength = 128;
		/// <summary>
		/// Starts at KC.Defaults.MinDate rather than default(DateTime). Its property appears
		/// further down with the other columns.
		/// </summary>
		private DateTime _createdAt = KC.Defaults.MinDate;
		[KC.Column]
		public bool IsEnabled { get; set; }
		[KC.Column]
		public int Quantity { get; set; }
		[KC.Column]
		public int Total { get; set; }
		[KC.Column]
		public DateTime CreatedAt {
			get { return _createdAt; }
			// Every assignment is passed through KC.EntityBase.NormalizeDate before it is stored.
			set { _createdAt = KC.EntityBase.NormalizeDate(value); }
		}
		/// <summary>
		/// Signature has no KC.Column attribute, and this property does not apply SignatureLength.
		/// </summary>
		public byte[] Signature { get; set; }
		public static int SignatureLength = 8;
		[KC.Column]
		public Guid CreatedBy { get; set; }
		[KC.Column]
		public int Revision { get; set; }
		[KC.Column]
		public bool IsDraft { get; set; }
		[KC.Column]
		public int Length { get; set; }
		[KC.Column]
		public string Unit {
			get { return _unit; }
			set { _unit = KC.StringHelper.Left(value, Location.UnitMaxLength); }
		}
		private string _unit;
		public static int UnitMaxLength = 52;
		[KC.Column]
		public string Description {
			get { return _description; }
			set { _description = KC.StringHelper.Left(value, Location.DescriptionMaxLength); }
		}
		private string _description;
		public static int DescriptionMaxLength = 64;
		[KC.Column]
		public int Level { get; set; }
		[KC.Column]
		public string Prefix {
			get { return _prefix; }
			set { _prefix = KC.StringHelper.Left(value, Location.PrefixMaxLength); }
		}
		private string _prefix;
		public static int PrefixMaxLength = 8;
		[KC.Column]
		public string Suffix {
			get { return _suffix; }
			set { _suffix = KC.StringHelper.Left(value, Location.SuffixMaxLength); }
		}
		private string _suffix;
		public static int SuffixMaxLength = 16;
		[KC.Column]
		public Guid ParentId { get; set; }
		[KC.Column]
		public string City {
			get { return _city; }
			set { _city = KC.StringHelper.Left(value, Location.CityMaxLength); }
		}
		private string _city;
		public static int CityMaxLength = 12;
		[KC.Column]
		public string Street {
			get { return _street; }
			set { _street = KC.StringHelper.Left(value, Location.StreetMaxLength); }
		}
		private string _street;
		public static int StreetMaxLength = 128;
		[KC.Column]
		public string PostalCode {
			get { return _postalCode; }
			set { _postalCode = KC.StringHelper.Left(value, Location.PostalCodeMaxLength); }
		}
		private string _postalCode;
		public static int PostalCodeMaxLength = 16;
		[KC.Column]
		public string Country {
			get { return _country; }
			set { _country = KC.StringHelper.Left(value, Location.CountryMaxLength); }
		}
		private string _country;
		public static int CountryMaxLength = 16;
		[KC.Column]
		public string Phone {
			get { return _phone; }
			set { _phone = KC.StringHelper.Left(value, Location.PhoneMaxLength); }
		}
		private string _phone;
		public static int PhoneMaxLength = 80;
		[KC.Column]
		public string CustomField1 {
			get { return _customField1; }
			set { _customField1 = KC.StringHelper.Left(value, Location.CustomField1MaxLength); }
		}
		private string _customField1;
		public static int CustomField1MaxLength = 80;
		[KC.Column]
		public string CustomField2 {
			get { return _customField2; }
			set { _customField2 = KC.StringHelper.Left(value, Location.CustomField2MaxLength); }
		}
		private string _customField2;
		public static int CustomField2MaxLength = 80;
		[KC.Column]
		public string CustomField3 {
			get { return _customField3; }
			set { _customField3 = KC.StringHelper.Left(value, Location.CustomField3MaxLength); }
		}
		private string _customField3;
		public static int CustomField3MaxLength = 80;
		[KC.Column]
		public string CustomField4 {
			get { return _customField4; }
			set { _customField4 = KC.StringHelper.Left(value, Location.CustomField4MaxLength); }
		}
		private string _customField4;
		public static int CustomField4MaxLength = 80;
		[KC.Column]
		public string CustomField5 {
			get { return _customField5; }
			set { _customField5 = KC.StringHelper.Left(value, Location.CustomField5MaxLength); }
		}
		private string _customField5;
		public static int CustomField5MaxLength = 80;
		[KC.Column]
		public string CustomField6 {
			get { return _customField6; }
			set { _customField6 = KC.StringHelper.Left(value, Location.CustomField6MaxLength); }
		}
		private string _customField6;
		public static int CustomField6MaxLength = 80;
		[KC.Column]
		public string CustomField7 {
			get { return _customField7; }
			set { _customField7 = KC.StringHelper.Left(value, Location.CustomField7MaxLength); }
		}
		private string _customField7;
		public static int CustomField7MaxLength = 80;
		[KC.Column]
		public string CustomField8 {
			get { return _customField8; }
			set { _customField8 = KC.StringHelper.Left(value, Location.CustomField8MaxLength); }
		}
		private string _customField8;
		public static int CustomField8MaxLength = 80;
		[KC.Column]
		public string CustomField9 {
			get { return _customField9; }
			set { _customField9 = KC.StringHelper.Left(value, Location.CustomField9MaxLength); }
		}
		private string _customField9;
		public static int CustomField9MaxLength = 80;
		[KC.Column]
		public string CustomField10 {
			get { return _customField10; }
			set { _customField10 = KC.StringHelper.Left(value, Location.CustomField10MaxLength); }
		}
		private string _customField10;
		public static int CustomField10MaxLength = 80;
		[KC.Column]
		public string Email {
			get { return _email; }
			set { _email = KC.StringHelper.Left(value, Location.EmailMaxLength); }
		}
		private string _email;
		public static int EmailMaxLength = 128;
		[KC.Column]
		public Guid? ApprovedBy { get; set; }
		[KC.Column]
		public string Currency {
			get { return _currency; }
			set { _currency = KC.StringHelper.Left(value, Location.CurrencyMaxLength); }
		}
		private string _currency;
		/// <summary>
		/// Currency is limited to three characters, the smallest limit in this class.
		/// </summary>
		public static int CurrencyMaxLength = 3;
		[KC.Column]
		public byte Priority { get; set; }
		[KC.Column]
		public string Barcode {
			get { return _barcode; }
			set { _barcode = KC.StringHelper.Left(value, Location.BarcodeMaxLength); }
		}
		private string _barcode;
		public static int BarcodeMaxLength = 16;
		[KC.Collection]
		public virtual IList<QND.Reading> Sections { get; set; }
		[KC.Collection]
		public virtual IList<QND.HvacUnit> Groups { get; set; }
		[KC.Collection]
		public virtual IList<QND.BuildingConnection> Discounts { get; set; }
		[KC.Collection]
		public virtual IList<QND.BuildingConnection> Surcharges { get; set; }
		/// <summary>
		/// Header is a single related record with no KC attribute, and it is left out of JSON.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public virtual QND.CaseRecord Header { get; set; }
		[KC.Collection]
		public virtual IList<QND.Estimate> Notices { get; set; }
		[KC.Collection]
		public virtual IList<QND.BuildingIndex> Taxes { get; set; }
		[KC.Collection]
		public virtual IList<QND.QuoteAttachment2> Adjustments { get; set; }
		[KC.Collection]
		public virtual IList<QND.ChangeOrder> Lines { get; set; }
		[KC.Collection]
		public virtual IList<QND.Shipment> Schedules { get; set; }
		[KC.Collection]
		public virtual IList<QND.Note> Deliveries { get; set; }
		[KC.Collection]
		public virtual IList<QND.CustomerContact> Documents { get; set; }
		[KC.Collection]
		public virtual IList<QND.Drain> Milestones { get; set; }
		[KC.Collection]
		public virtual IList<QND.DrainReading> Stages { get; set; }
		[KC.Collection]
		public virtual IList<QND.SteamReading> Approvals { get; set; }
		[KC.Collection]
		public virtual IList<QND.WaterRecord> Reviews { get; set; }
		[KC.Collection]
		public virtual IList<QND.Dimension> Contacts { get; set; }
		[KC.Collection]
		public virtual IList<QND.DimensionDetail> Emails { get; set; }
		[KC.Collection]
		public virtual IList<QND.QuoteSummary> Calls { get; set; }
		[KC.Collection]
		public virtual IList<QND.ExtraRemark> Meetings { get; set; }
		[KC.Collection]
		public virtual IList<QND.WashMethod> Tasks { get; set; }
		[KC.Collection]
		public virtual IList<QND.BuildingFloor> Products { get; set; }
		/// <summary>
		/// DefaultProduct is the only member marked KC.Required. Unlike the collections, the
		/// constructor does not set it.
		/// </summary>
		[KC.Required]
		public virtual QND.BuildingEquipment DefaultProduct { get; set; }
		[KC.Collection]
		public virtual IList<QND.QuoteNote> QuoteNotes { get; set; }
		[KC.Collection]
		public virtual IList<QND.Installation> Conditions { get; set; }
		[Newtonsoft.Json.JsonIgnore]
		public EnumItemType ItemType { get { return (EnumItemType)StatusCode; } set { StatusCode = (byte)value; } }
		[Newtonsoft.Json.JsonIgnore]
		public QND.Note Delivery {
			get {
				if ((Deliveries == null)) { Deliveries = new List<Note>(); }
				// The note copies QuoteId at the moment it is created. If QuoteId is set later,
				// the note keeps the old value.
				if (Deliveries.Count == 0) { QND.Note note = new QND.Note(); note.LocationId = QuoteId; note.Sequence = SoltaRia.AppInfo.DefaultSequence; Deliveries.Add(note); }
				return KC.Arrays.GetAt(Deliveries, 0);
			}
		}
		[Newtonsoft.Json.JsonIgnore]
		public string NormalizedReference { get { return KC.StringHelper.LeftOf(Reference, "@"); } set { if (value != null) { if (value.Contains("@")) { Reference = value.Trim(); } else { Reference = value.Trim() + "@user"; } } } }
		[Newtonsoft.Json.JsonIgnore]
		public string Summary { get { return Remarks; } set { Remarks = value; } }
	}
	/// <summary>
	/// Plain data holder with public fields and no validation.
	/// </summary>
	public class QuoteParty {
		public Guid PartyId;
		public string Name;
		public string Label;
		public List<SoltaRia.CatalogNode> Contacts;
		public List<SoltaRia.CatalogNode> Options;
		/// <summary>
		/// The parameterless constructor leaves every field at its default, so Contacts and Options
		/// are null until assigned.
		/// </summary>
		public QuoteParty() { }
		/// <summary>
		/// Sets only the id, name and label; Contacts and Options remain null.
		/// </summary>
		public QuoteParty(Guid partyId, string name, string label) { this.PartyId = partyId; this.Name = name; this.Label = label; }
	}
}
