/*
 * Holds one company record's database columns, its related collections and the access rules for
 * them, and builds WPF list entries from its documents. DetermineAuthorization works out how the
 * current user, read from SoltaRia.AppInfo, relates to an item. GetAccessMode turns that relation
 * into an edit mode. The three document list getters run that pair on every read, flag each
 * document, and return freshly built, sorted ListBoxItem lists. String columns pass through
 * StringHelper.Left with limits kept in shared static fields. Enum-typed properties are views over
 * byte or short code columns, so only the codes carry the data.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml.XPath;
using System.ComponentModel;
using Newtonsoft.Json;
using System.Windows.Media.Animation;
using QuoteNetDBEntity;
using GalriVan;
namespace QuoteNetDBEntity
{
    /// <summary>
    /// Derives from EntityBase, which supplies NormalizeDate for CreatedDate. Its static members
    /// depend on SoltaRia.AppInfo being set up before any access rule or document list is read.
    /// </summary>
    public class ItemDetailEntity : EntityBase
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Decides the edit mode in two stages. When the user's own authorization is the enum's
        /// zero value, only OwnCompany gets EditPublic and every other input gets NoEdits, so
        /// GetAccessModeCore is not consulted. Otherwise the core result is taken, and
        /// RestrictPublicEdits then downgrades EditPublic to EditPrivate. For example, Supervisor
        /// with RestrictPublicEdits true ends as EditPrivate. The securityLevel argument does not
        /// affect the result.
        /// </summary>
        public static EnumAccessMode GetAccessMode(EnumAuthorization authorization, int securityLevel)
        {
            if (SoltaRia.AppInfo.UserAuthorization == 0)
            {
                if (authorization == EnumAuthorization.OwnCompany)
                    return EnumAccessMode.EditPublic;
                else
                    return EnumAccessMode.NoEdits;
            }
            EnumAccessMode accessMode = GetAccessModeCore(authorization);
            if (SoltaRia.AppInfo.RestrictPublicEdits == true && accessMode == EnumAccessMode.EditPublic)
                accessMode = EnumAccessMode.EditPrivate;
            return accessMode;
        }
        /// <summary>
        /// The checks run in a fixed order, and the first match wins. Supervisor and Admin always
        /// give EditPublic. OwnCompany gives EditPublic only to a PowerUser and
        /// CompanyEditor_OwnPerson to anyone else. Restricted gives EditPrivate to Admin or
        /// PowerUser users and NoEdits otherwise. For any other authorization, Admin or PowerUser
        /// users get EditPrivate on Private and EditPublic on the rest, and everyone else gets
        /// NoEdits.
        /// </summary>
        private static EnumAccessMode GetAccessModeCore(EnumAuthorization authorization)
        {
            // See if the worker has Supervisor rights
            if (authorization == EnumAuthorization.Supervisor)
                return EnumAccessMode.EditPublic;

            if (authorization == EnumAuthorization.Admin)
                return EnumAccessMode.EditPublic;

            // See if the worker has any kind of right to see or "own" the item
            if (authorization == EnumAuthorization.OwnCompany)
            {
                // Here the item's relation is OwnCompany, but the user's own role decides between
                // full public editing and editing limited to the company's own person.
                if (SoltaRia.AppInfo.UserAuthorization == EnumAuthorization.PowerUser)
                    return EnumAccessMode.EditPublic;
                else
                    return EnumAccessMode.CompanyEditor_OwnPerson;
            }

            // See if the user has Admin or Power user rights to force edits on records
            if (authorization == EnumAuthorization.Restricted)
            {
                if (SoltaRia.AppInfo.UserAuthorization == EnumAuthorization.Admin || SoltaRia.AppInfo.UserAuthorization == EnumAuthorization.PowerUser)
                    return EnumAccessMode.EditPrivate;
                else
                    return EnumAccessMode.NoEdits;                
            }

            // The user has no specific privileges for this record, Are they Admin or power Use?
            if (SoltaRia.AppInfo.UserAuthorization == EnumAuthorization.Admin || SoltaRia.AppInfo.UserAuthorization == EnumAuthorization.PowerUser)
            {
                // Yes the above user is Admin or Power user. Can they edit this record? 
                if (authorization == EnumAuthorization.Private)
                    return EnumAccessMode.EditPrivate;
                else
                    return EnumAccessMode.EditPublic;
            }
            else
                return EnumAccessMode.NoEdits;
        }
        /// <summary>
        /// Classifies the current user against one item, using the first rule that matches. A
        /// supervisor always gets Supervisor. A company match maps User and PowerUser to OwnCompany
        /// and passes any other role through unchanged. An owner match passes the user's role
        /// through. Otherwise the item's SecurityLevel picks Private for the default group and
        /// Restricted for anything else. The item must not be null.
        /// </summary>
        public static EnumAuthorization DetermineAuthorization(ItemDetailEntity item)
        {
            if (SoltaRia.AppInfo.IsSupervisor)
                return EnumAuthorization.Supervisor;

            // See if this work is from the same company.
            if (SoltaRia.AppInfo.IsCurrentUser(item.CompanyId))
            {
                // Only User and PowerUser are folded into OwnCompany. An Admin from the same
                // company keeps Admin, and so gets EditPublic in GetAccessModeCore.
                if (SoltaRia.AppInfo.UserAuthorization == EnumAuthorization.PowerUser || SoltaRia.AppInfo.UserAuthorization == EnumAuthorization.User)
                    return EnumAuthorization.OwnCompany;
                else
                    return SoltaRia.AppInfo.UserAuthorization;
            }

            // See if the item is owned by this user
            else if (SoltaRia.AppInfo.IsCurrentUser(item.OwnerId))
                return SoltaRia.AppInfo.UserAuthorization;

            // If not, is the author whoever the default manager is or the Admin/Power user
            else if (IsDefaultGroup(item.SecurityLevel))
                return EnumAuthorization.Private;
            else
                return EnumAuthorization.Restricted;
        }
        /// <summary>
        /// Accepts exactly two levels, the default and the one above it. With DefaultSecurityLevel
        /// 5, levels 5 and 6 return true and 4 or 7 return false.
        /// </summary>
        public static bool IsDefaultGroup(int level)
        {
            if (level == SoltaRia.AppInfo.DefaultSecurityLevel || level == SoltaRia.AppInfo.DefaultSecurityLevel+1)
                return true;
            else
                return false;
        }
        /// <summary>
        /// These limits are public, mutable and static. Changing one alters what every later set of
        /// that property keeps, on every instance.
        /// </summary>
        public static int NameMaxLength = 50;
        public static int ShortNameMaxLength = 10;
        public static int SalutationMaxLength = 10;
        public static int NotesMaxLength = 4000;
        public static int EmailMaxLength = 128;
        public static int AddressLine1MaxLength = 50;
        public static int AddressLine2MaxLength = 50;
        public static int CityMaxLength = 25;
        public static int StateMaxLength = 15;
        public static int ZipMaxLength = 20;
        public static int CountryMaxLength = 32;
        public static int ProvinceMaxLength = 32;
        public static int PhoneMaxLength = 25;
        public static int AlternatePhoneMaxLength = 25;
        public static int FaxNumberMaxLength = 25;
        public static int WebsiteMaxLength = 64;
        public static int InternalNotesMaxLength = 512;
        public static int RowVersionLength = 8;

        [JsonIgnore]
        public QuoteItem2 CompanyDetails { get { if (CompanyDetail == null) { CompanyDetail = new QuoteItem2(); CompanyDetail.Id = this.CompanyId; } return CompanyDetail; } }
        [JsonIgnore]
        public Friendship PrimaryContact
        {
            // Reading this getter can change Contacts. A null list is replaced with an empty one,
            // and an empty list gets a placeholder Friendship added. The placeholder is keyed to
            // CompanyId, with LineNumber set to DefaultSecurityLevel. The getter then returns the
            // first contact.
            get
            {
                if (Contacts == null)
                    Contacts = new List<Friendship>();
                if (Contacts.Count == 0)
                {
                    Friendship contact = new Friendship();
                    contact.QuoteId = this.CompanyId;
                    contact.LineNumber = SoltaRia.AppInfo.DefaultSecurityLevel;
                    Contacts.Add(contact);
                }
                return Arrays.GetAt(Contacts, 0);
            }
        }
        [JsonIgnore]
        public string ContactName
        {
            // Unlike PrimaryContact, the getter never creates anything and returns an empty string
            // when Contacts is null or empty. Setting the value goes through PrimaryContact, so a
            // write on an empty record adds the placeholder contact first.
            get
            {
                if (Arrays.IsNullOrEmpty(Contacts))
                    return "";
                else
                    return Arrays.GetAt(Contacts, 0).Description;
            }
            set
            {
                this.PrimaryContact.Description = value;
            }
        }
        [JsonIgnore]
        public string MailingLabel { get { return this.FormatMailingAddress(""); } }
        /// <summary>
        /// Builds CRLF-separated lines. The name always comes first, then an optional Attn line and
        /// AddressLine1 with no emptiness check. AddressLine2 follows when not blank, then a "City
        /// State Zip" line when City is not empty, then the country. The country line is left out
        /// when empty or exactly "USA" or "U.S.A." (case-sensitive), so "usa" or "United States"
        /// still print.
        /// </summary>
        public string FormatMailingAddress(string attention)
        {
            string label = this.Name + "\r\n";
            if (!StringHelper.IsEmptyString(attention))
                label += "Attn: " + attention + "\r\n";
            label += this.AddressLine1;
            if (!String.IsNullOrWhiteSpace(this.AddressLine2))
                label += "\r\n" + this.AddressLine2;
            // State and Zip only appear when City is present. A null State or Zip concatenates as
            // an empty string, leaving double spaces.
            if (!StringHelper.IsEmptyString(this.City))
                label += "\r\n" + this.City + " " + this.State + " " + this.Zip;
            if (!StringHelper.IsEmptyString(this.Country) && this.Country != "USA" && this.Country != "U.S.A.")
                label += "\r\n" + this.Country;
            return label;
        }

        /// <summary>
        /// Starts the four collections as empty lists so the list getters and PrimaryContact have
        /// something to work with. CompanyDetail and OwnerAccount start as null.
        /// </summary>
        public ItemDetailEntity()
        {
            this.LinkedRecords = new List<PriceRule>();
            this.Contacts = new List<Friendship>();
            this.Documents = new List<PersonEntity>();
            this.Memos = new List<AssemblyItem>();
        }

        [Key]
        public Guid CompanyId { get; set; }
        [Column]
        public Int32 SecurityLevel { get; set; }
        [Column]
        public Byte CompanyTypeCode { get; set; }
        [Column]
        public Int32 DisplayOrder { get; set; }


        private string _name;
        [Column]
        public String Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Each string setter keeps whatever StringHelper.Left returns for its limit. A
                // value read back may therefore be shorter than the one assigned, for example a
                // 60-character name with the limit at 50.
                _name = StringHelper.Left(value, ItemDetailEntity.NameMaxLength);
            }
        }

        private string _shortName;
        [Column]
        public String ShortName
        {
            get
            {
                return _shortName;
            }
            set
            {
                _shortName = StringHelper.Left(value, ItemDetailEntity.ShortNameMaxLength);
            }
        }


        [Column]
        public Guid ReferenceId { get; set; }
        [Column]
        public Byte DoNotPublishCode { get; set; }

        private string _salutation;
        [Column]
        public String Salutation
        {
            get
            {
                return _salutation;
            }
            set
            {
                _salutation = StringHelper.Left(value, ItemDetailEntity.SalutationMaxLength);
            }
        }

        private string _notes;
        [Column]
        public String Notes
        {
            get
            {
                return _notes;
            }
            set
            {
                _notes = StringHelper.Left(value, ItemDetailEntity.NotesMaxLength);
            }
        }


        [Column]
        public Guid OwnerId { get; set; }

        private string _email;
        [Column]
        public String Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = StringHelper.Left(value, ItemDetailEntity.EmailMaxLength);
            }
        }

        private string _addressLine1;
        [Column]
        public String AddressLine1
        {
            get
            {
                return _addressLine1;
            }
            set
            {
                _addressLine1 = StringHelper.Left(value, ItemDetailEntity.AddressLine1MaxLength);
            }
        }

        private string _addressLine2;
        [Column]
        public String AddressLine2
        {
            get
            {
                return _addressLine2;
            }
            set
            {
                _addressLine2 = StringHelper.Left(value, ItemDetailEntity.AddressLine2MaxLength);
            }
        }

        private string _city;
        [Column]
        public String City
        {
            get
            {
                return _city;
            }
            set
            {
                _city = StringHelper.Left(value, ItemDetailEntity.CityMaxLength);
            }
        }

        private string _state;
        [Column]
        public String State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = StringHelper.Left(value, ItemDetailEntity.StateMaxLength);
            }
        }

        private string _zip;
        [Column]
        public String Zip
        {
            get
            {
                return _zip;
            }
            set
            {
                _zip = StringHelper.Left(value, ItemDetailEntity.ZipMaxLength);
            }
        }

        private string _country;
        [Column]
        public String Country
        {
            get
            {
                return _country;
            }
            set
            {
                _country = StringHelper.Left(value, ItemDetailEntity.CountryMaxLength);
            }
        }

        private string _province;
        [Column]
        public String Province
        {
            get
            {
                return _province;
            }
            set
            {
                _province = StringHelper.Left(value, ItemDetailEntity.ProvinceMaxLength);
            }
        }

        private string _phone;
        [Column]
        public String Phone
        {
            get
            {
                return _phone;
            }
            set
            {
                _phone = StringHelper.Left(value, ItemDetailEntity.PhoneMaxLength);
            }
        }

        private string _alternatePhone;
        [Column]
        public String AlternatePhone
        {
            get
            {
                return _alternatePhone;
            }
            set
            {
                _alternatePhone = StringHelper.Left(value, ItemDetailEntity.AlternatePhoneMaxLength);
            }
        }

        private string _faxNumber;
        [Column]
        public String FaxNumber
        {
            get
            {
                return _faxNumber;
            }
            set
            {
                _faxNumber = StringHelper.Left(value, ItemDetailEntity.FaxNumberMaxLength);
            }
        }

        private string _website;
        [Column]
        public String Website
        {
            get
            {
                return _website;
            }
            set
            {
                _website = StringHelper.Left(value, ItemDetailEntity.WebsiteMaxLength);
            }
        }

        private string _internalNotes;
        [Column]
        public String InternalNotes
        {
            get
            {
                return _internalNotes;
            }
            set
            {
                _internalNotes = StringHelper.Left(value, ItemDetailEntity.InternalNotesMaxLength);
            }
        }

        [Column]
        public Int16 FormatCodeValue { get; set; }

        /// <summary>
        /// Starts at Defaults.DefaultDate rather than DateTime.MinValue, and every assignment is
        /// passed through NormalizeDate before being stored.
        /// </summary>
        private DateTime _createdDate = Defaults.DefaultDate;
        [Column]
        public DateTime CreatedDate
        {
            get
            {
                return _createdDate;
            }
            set
            {
                _createdDate = NormalizeDate(value);
            }
        }

        /// <summary>
        /// Unlike the neighbouring database fields, this one carries no Column attribute.
        /// </summary>
        public Byte[] RowVersion { get; set; }

        [Column]
        public Guid CreatedBy { get; set; }
        [Column]
        public Byte CompanySubTypeCode { get; set; }

        [Required]
        public virtual QuoteItem2 CompanyDetail { get; set; }
        /// <summary>
        /// These navigation collections are virtual and created by the constructor. The list
        /// getters and PrimaryContact tolerate them being set back to null.
        /// </summary>
        [Collection]
        public virtual IList<PriceRule> LinkedRecords { get; set; }
        [Collection]
        public virtual IList<Friendship> Contacts { get; set; }
        [Required]
        public virtual CaseRecord OwnerAccount { get; set; }
        [Collection]
        public virtual IList<PersonEntity> Documents { get; set; }
        [Collection]
        public virtual IList<AssemblyItem> Memos { get; set; }

        /// <summary>
        /// Stored as a column but excluded from JSON by JsonIgnore, so serialized copies do not
        /// carry the status.
        /// </summary>
        [JsonIgnore]
        [Column]
        public Int32 RecordStatus { get; set; }
        /// <summary>
        /// A plain cast view over CompanyTypeCode. Only the byte is stored or serialized, and any
        /// byte value reads back as an enum value even if it is not defined.
        /// </summary>
        [JsonIgnore]
        public EnumCompanyType CompanyType
        {
            get
            {
                return (EnumCompanyType)this.CompanyTypeCode;
            }
            set
            {
                this.CompanyTypeCode = (Byte)value;
            }
        }
        [JsonIgnore]
        public EnumCompanySubType CompanySubType
        {
            get
            {
                return (EnumCompanySubType)this.CompanySubTypeCode;
            }
            set
            {
                this.CompanySubTypeCode = (Byte)value;
            }
        }
        [JsonIgnore]
        public EnumFormatCode FormatCode { get { return (EnumFormatCode)(byte)this.FormatCodeValue; } set { this.FormatCodeValue = (byte)value; } }
        [JsonIgnore]
        public EnumDoNotPublishState DoNotPublishState { get { return (EnumDoNotPublishState)this.DoNotPublishCode; } set { this.DoNotPublishCode = (byte)value; } }
        [JsonIgnore]
        public string FormattedPhone
        {
            // Formats only exact ten-character values. "5551234567" becomes "(555) 123-4567",
            // while any other length, including values that already contain punctuation, is
            // returned as stored. An empty phone gives an empty string.
            get
            {
                if (StringHelper.IsEmptyString(this.Phone))
                    return "";
                else
                {
                    string phone = this.Phone;
                    if (phone.Length == 10)
                        phone = "(" + phone.Substring(0, 3) + ") " + phone.Substring(3, 3) + "-" + phone.Substring(6, 4);
                    return phone;
                }
            }
        }
        [JsonIgnore]
        public List<System.Windows.Controls.ListBoxItem> DocumentListItems
        {
            // Every read recomputes the access mode and rewrites IsExported on every document,
            // including deleted ones, so merely reading the property changes the documents' state.
            // It then returns new ListBoxItem controls for each non-deleted document, with
            // featured ones in bold.
            get
            {
                EnumAccessMode accessMode = EnumAccessMode.NoEdits;
                accessMode = GetAccessMode(DetermineAuthorization(this), 0);
                List<System.Windows.Controls.ListBoxItem> items = new List<System.Windows.Controls.ListBoxItem>();
                if (this.Documents != null)
                {
                    foreach (PersonEntity document in this.Documents)
                    {
                        // A document is flagged as exported when three things hold: it is at
                        // revision 0, the user lacks EditPublic, and the document's QuoteId is not
                        // the current UserId. Every other document is cleared back to false.
                        if (document.Revision == 0 && accessMode != EnumAccessMode.EditPublic && document.QuoteId != SoltaRia.AppInfo.UserId)
                            document.IsExported = true;
                        else
                            document.IsExported = false;
                        if (!document.IsDeleted)
                        {
                            System.Windows.Controls.ListBoxItem item = new System.Windows.Controls.ListBoxItem();
                            item.Content = document;
                            if (document.FirstLine != null && document.FirstLine.IsFeatured == true)
                                item.FontWeight = System.Windows.FontWeights.Bold;
                            items.Add(item);
                        }
                    }
                    // The order comes from PersonListBoxItemComparer, applied after filtering, so
                    // the list order does not reflect the order of Documents.
                    items.Sort(new PersonListBoxItemComparer());
                }
                // A null Documents gives an empty list rather than null.
                return items;
            }
        }
        [JsonIgnore]
        public List<System.Windows.Controls.ListBoxItem> FeaturedDocumentItems
        {
            // Flags documents the same way as DocumentListItems, but keeps only non-deleted
            // documents whose FirstLine exists and is featured. No bold styling is applied here.
            get
            {
                EnumAccessMode accessMode = EnumAccessMode.NoEdits;
                accessMode = GetAccessMode(DetermineAuthorization(this), 0);
                List<System.Windows.Controls.ListBoxItem> items = new List<System.Windows.Controls.ListBoxItem>();
                if (this.Documents != null)
                {
                    foreach (PersonEntity document in this.Documents)
                    {
                        if (document.Revision == 0 && accessMode != EnumAccessMode.EditPublic && document.QuoteId != SoltaRia.AppInfo.UserId)
                            document.IsExported = true;
                        else
                            document.IsExported = false;
                        // FirstLine is null-checked before IsFeatured is read, so documents
                        // without a first line are skipped instead of throwing.
                        if (!document.IsDeleted && document.FirstLine != null && document.FirstLine.IsFeatured == true)
                        {
                            System.Windows.Controls.ListBoxItem item = new System.Windows.Controls.ListBoxItem();
                            item.Content = document;
                            items.Add(item);
                        }
                    }
                    items.Sort(new PersonListBoxItemComparer());
                }
                return items;
            }
        }
        [JsonIgnore]
        public List<System.Windows.Controls.ListBoxItem> OtherDocumentItems
        {
            // Flags documents the same way, and holds the non-deleted documents the featured list
            // leaves out: those with no FirstLine or with IsFeatured false.
            get
            {
                EnumAccessMode accessMode = EnumAccessMode.NoEdits;
                accessMode = GetAccessMode(DetermineAuthorization(this), 0);
                List<System.Windows.Controls.ListBoxItem> items = new List<System.Windows.Controls.ListBoxItem>();
                if (this.Documents != null)
                {
                    foreach (PersonEntity document in this.Documents)
                    {
                        if (document.Revision == 0 && accessMode != EnumAccessMode.EditPublic && document.QuoteId != SoltaRia.AppInfo.UserId)
                            document.IsExported = true;
                        else
                            document.IsExported = false;
                        if (!document.IsDeleted)
                        {
                            if (document.FirstLine == null || document.FirstLine.IsFeatured == false)
                            {
                                System.Windows.Controls.ListBoxItem item = new System.Windows.Controls.ListBoxItem();
                                item.Content = document;
                                items.Add(item);
                            }
                        }
                    }
                    items.Sort(new PersonListBoxItemComparer());
                }
                return items;
            }
        }
        /// <summary>
        /// Returns the stored name unchanged, so an unnamed record gives null here.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }
} // End the namespace
