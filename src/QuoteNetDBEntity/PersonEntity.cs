/*
 * Holds one person row as a database entity. Properties marked Column map to storage, with QuoteId
 * marked Key, and each text setter passes its value through StringHelper.Left with a static
 * per-field limit before storing it. Related data hangs off the entity in the Contact reference
 * and the Lines, Persons and Attachments collections. The JsonIgnore members are derived views:
 * MailingLabel builds a multi-line address from the entity's own fields or from Contact, and
 * several properties read or write the first Quote4 in Persons, which PrimaryPerson creates on
 * demand.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using GalriVan;
using SoltaRia;

namespace QuoteNetDBEntity
{
    public class PersonEntity : EntityBase
    {
        /// <summary>
        /// Starts all three collections as empty lists so callers can add to them at once. The
        /// setters can still replace them with null, so PrimaryPerson and FirstLine check for null
        /// again.
        /// </summary>
        public PersonEntity()
        {
            Lines = new System.Collections.Generic.List<PersonLine>();
            Persons = new System.Collections.Generic.List<Quote4>();
            Attachments = new System.Collections.Generic.List<GroupMember>();
        }

        #region Database attributes

		[Key]
        public System.Guid QuoteId { get; set; } 

		[Column]
		public int Revision { get; set; } 

		[Column]
		public System.Guid RelatedId { get; set; } 

		[Column]
		public int SortOrder { get; set; } 

		/// <summary>
		/// The limits are public static mutable fields, not constants. Changing one affects every
		/// instance's later assignments to that property but leaves values already stored as they
		/// are.
		/// </summary>
		public static int FirstNameMaxLength = 20;
        [Column]
        public string FirstName
        {
            get { return _firstName; }
            set
            {
                // The value is stored only after StringHelper.Left has been applied with the
                // limit, so reading the property back can return a different string than the one
                // assigned; the other text properties below follow the same pattern.
                _firstName = StringHelper.Left(value, FirstNameMaxLength);
            }
        }
        private string _firstName;

		public static int TitleMaxLength = 10;
        [Column]
        public string Title
        {
            get { return _title; }
            set
            {
                _title = StringHelper.Left(value, TitleMaxLength);
            }
        }
        private string _title;

		public static int LastNameMaxLength = 30;
        [Column]
        public string LastName
        {
            get { return _lastName; }
            set
            {
                _lastName = StringHelper.Left(value, LastNameMaxLength);
            }
        }
        private string _lastName;

		public static int CompanyMaxLength = 30;
        [Column]
        public string Company
        {
            get { return _company; }
            set
            {
                _company = StringHelper.Left(value, CompanyMaxLength);
            }
        }
        private string _company;

		public static int JobTitleMaxLength = 20;
        [Column]
        public string JobTitle
        {
            get { return _jobTitle; }
            set
            {
                _jobTitle = StringHelper.Left(value, JobTitleMaxLength);
            }
        }
        private string _jobTitle;

		public static int EmailMaxLength = 40;
        [Column]
        public string EmailAddress
        {
            get { return _emailAddress; }
            set
            {
                _emailAddress = StringHelper.Left(value, EmailMaxLength);
            }
        }
        private string _emailAddress;

		public static int ExtensionMaxLength = 6;
        [Column]
        public string Extension
        {
            get { return _extension; }
            set
            {
                _extension = StringHelper.Left(value, ExtensionMaxLength);
            }
        }
        private string _extension;

		[Column]
		public bool IsPrimary { get; set; } 

		public static int NotesMaxLength = 2000;
        [Column]
        public string Notes
        {
            get { return _notes; }
            set
            {
                _notes = StringHelper.Left(value, NotesMaxLength);
            }
        }
        private string _notes;

		public static int PhoneMaxLength = 25;
        [Column]
        public string Phone
        {
            get { return _phone; }
            set
            {
                _phone = StringHelper.Left(value, PhoneMaxLength);
            }
        }
        private string _phone;

		public static int AddressLine1MaxLength = 50;
        [Column]
        public string AddressLine1
        {
            get { return _addressLine1; }
            set
            {
                _addressLine1 = StringHelper.Left(value, AddressLine1MaxLength);
            }
        }
        private string _addressLine1;

		public static int AddressLine2MaxLength = 50;
        [Column]
        public string AddressLine2
        {
            get { return _addressLine2; }
            set
            {
                _addressLine2 = StringHelper.Left(value, AddressLine2MaxLength);
            }
        }
        private string _addressLine2;

		public static int CityMaxLength = 25;
        [Column]
        public string City
        {
            get { return _city; }
            set
            {
                _city = StringHelper.Left(value, CityMaxLength);
            }
        }
        private string _city;

		public static int StateMaxLength = 15;
        [Column]
        public string State
        {
            get { return _state; }
            set
            {
                _state = StringHelper.Left(value, StateMaxLength);
            }
        }
        private string _state;

		public static int ZipCodeMaxLength = 20;
        [Column]
        public string ZipCode
        {
            get { return _zipCode; }
            set
            {
                _zipCode = StringHelper.Left(value, ZipCodeMaxLength);
            }
        }
        private string _zipCode;

		public static int CountryMaxLength = 32;
        [Column]
        public string Country
        {
            get { return _country; }
            set
            {
                _country = StringHelper.Left(value, CountryMaxLength);
            }
        }
        private string _country;

		public static int ContactNameMaxLength = 32;
        [Column]
        public string ContactName
        {
            get { return _contactName; }
            set
            {
                _contactName = StringHelper.Left(value, ContactNameMaxLength);
            }
        }
        private string _contactName;

		public static int AltPhoneMaxLength = 25;
        [Column]
        public string AltPhone
        {
            get { return _altPhone; }
            set
            {
                _altPhone = StringHelper.Left(value, AltPhoneMaxLength);
            }
        }
        private string _altPhone;

		public static int MobilePhoneMaxLength = 25;
        [Column]
        public string MobilePhone
        {
            get { return _mobilePhone; }
            set
            {
                _mobilePhone = StringHelper.Left(value, MobilePhoneMaxLength);
            }
        }
        private string _mobilePhone;

		public static int FaxNumberMaxLength = 25;
        [Column]
        public string FaxNumber
        {
            get { return _faxNumber; }
            set
            {
                _faxNumber = StringHelper.Left(value, FaxNumberMaxLength);
            }
        }
        private string _faxNumber;

		public static int WebsiteMaxLength = 64;
        [Column]
        public string Website
        {
            get { return _website; }
            set
            {
                _website = StringHelper.Left(value, WebsiteMaxLength);
            }
        }
        private string _website;

		public static int DescriptionMaxLength = 512;
        [Column]
        public string Description
        {
            get { return _description; }
            set
            {
                _description = StringHelper.Left(value, DescriptionMaxLength);
            }
        }
        private string _description;

		/// <summary>
		/// FormatCodeValue is a short, but FormatCode only round-trips it through a byte; see
		/// FormatCode below.
		/// </summary>
		[Column]
		public short FormatCodeValue { get; set; } 

		public static int CodeMaxLength = 16;
        [Column]
        public string Code
        {
            get { return _code; }
            set
            {
                _code = StringHelper.Left(value, CodeMaxLength);
            }
        }
        private string _code;

		[Column]
		public byte DoNotPublishValue { get; set; } 

		public static int PhotoMaxLength = 4096;
        [Column]
        public byte[] Photo { get; set; } 

		[Column]
		public int PhotoSize { get; set; } 

		[Column]
		public DateTime LastModified
        {
            get { return _lastModified; }
            set
            {
                // Every assignment goes through ValidateDate and stores what it returns; until the
                // first assignment the property reads Defaults.DefaultDate.
                _lastModified = ValidateDate(value);
            }
        }
        private DateTime _lastModified = Defaults.DefaultDate;

		public static int RowVersionMaxLength = 8;
        public byte[] RowVersion { get; set; } 

		[Column]
		public System.Guid ModifiedById { get; set; } 

		[Column]
		public bool IsActive { get; set; } 

		[Column]
		public bool IsLocked { get; set; } 

		#endregion

        /// <summary>
        /// IsExported is a plain public field with no Column attribute, unlike the properties in
        /// the region above.
        /// </summary>
        public bool IsExported;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// JsonIgnore leaves Contact out of JSON output, while the three collections below have no
        /// such attribute. MailingLabel reads Contact's name and address when it is set.
        /// </summary>
        [JsonIgnore]
        public virtual ItemDetailEntity Contact { get; set; }

        [Collection]
        public virtual System.Collections.Generic.IList<PersonLine> Lines { get; set; }

        [Collection]
        public virtual System.Collections.Generic.IList<Quote4> Persons { get; set; }

        [Collection]
        public virtual System.Collections.Generic.IList<GroupMember> Attachments { get; set; }

        [JsonIgnore]
        public string MailingLabel
        {
            get
            {
                // name is LastName alone unless FirstName is non-empty; for example FirstName
                // "Ann" and LastName "Lee" give "Ann Lee". name stays null when LastName is null
                // and FirstName is empty, which is why the ?? "" guard appears below.
                string name = LastName;
                if (!StringHelper.IsEmptyString(FirstName))
                {
                    name = FirstName + " " + LastName;
                }
                // When the person has no AddressLine1, AddressLine2 or City of its own, the whole
                // label comes from Contact.FormatMailingAddress with this name. Without a Contact
                // the code falls through and builds the label from the empty fields.
                if (StringHelper.IsEmptyString(AddressLine1) && StringHelper.IsEmptyString(AddressLine2) && StringHelper.IsEmptyString(City) && Contact != null)
                {
                    return Contact.FormatMailingAddress(name);
                }
                string label = "";
                if (Contact != null)
                {
                    // && binds tighter than ||, so a company line is considered when
                    // AppInfo.ShowCompanyName is set, or when the Contact has no AddressLine1,
                    // AddressLine2 or City.
                    if (AppInfo.ShowCompanyName || StringHelper.IsEmptyString(Contact.AddressLine1) && StringHelper.IsEmptyString(Contact.AddressLine2) && StringHelper.IsEmptyString(Contact.City))
                    {
                        // The company name is skipped if the person's name already contains it,
                        // compared lower-cased with the company name trimmed; for example name
                        // "Lee Parts" and Contact.Name "Parts " give no company line. "Attn: " is
                        // added only when a non-blank person name follows it.
                        if (!StringHelper.IsEmptyString(Contact.Name) && !(name ?? "").ToLower().Contains(Contact.Name.ToLower().Trim()))
                        {
                            label = Contact.Name + Environment.NewLine;
                            if (!string.IsNullOrWhiteSpace(name))
                            {
                                label += "Attn: ";
                            }
                        }
                    }
                }
                // AddressLine1 always gets its own line, even when empty, while the later lines
                // are added only when present. For example: Contact.Name "Parts Co",
                // ShowCompanyName on, name "Ann Lee", AddressLine1 "1 Main", City "Springfield",
                // State "IL", ZipCode "62701" and Country "USA" yield "Parts Co", "Attn: Ann Lee",
                // "1 Main" and "Springfield IL 62701" on four lines.
                label = label + name + Environment.NewLine + AddressLine1;
                if (!StringHelper.IsEmptyString(AddressLine2))
                {
                    label = label + Environment.NewLine + AddressLine2;
                }
                if (!StringHelper.IsEmptyString(City))
                {
                    label = label + Environment.NewLine + City + " " + State + " " + ZipCode;
                }
                // Country is printed only when it is non-empty and not exactly "USA" or "U.S.A.".
                // The comparison is case-sensitive, so "usa" still prints.
                if (!StringHelper.IsEmptyString(Country) && Country != "USA" && Country != "U.S.A.")
                {
                    label = label + Environment.NewLine + Country;
                }
                return label;
            }
        }

        [JsonIgnore]
        public string QuoteIdText
        {
            get { return QuoteId.ToString(); }
        }

        [JsonIgnore]
        public Quote4 PrimaryPerson
        {
            // Reading PrimaryPerson changes the entity. A null Persons is replaced with a new
            // list, and an empty list gets a new Quote4 whose Id is QuoteId and whose Sequence is
            // AppInfo.DefaultSequence; index 0 is then returned. The added entry is afterwards
            // visible to IsOwner, PersonType, PersonName and anything that saves Persons.
            get
            {
                if (Persons == null)
                {
                    Persons = new System.Collections.Generic.List<Quote4>();
                }
                if (Persons.Count == 0)
                {
                    Quote4 person = new Quote4();
                    person.Id = QuoteId;
                    person.Sequence = AppInfo.DefaultSequence;
                    Persons.Add(person);
                }
                return Arrays.GetItem<Quote4>(Persons, 0);
            }
        }

        [JsonIgnore]
        public EnumFormatCode FormatCode
        {
            // The short is narrowed to a byte before the enum cast, so a stored 257 reads back as
            // code 1. The setter likewise keeps only a byte.
            get { return (EnumFormatCode)(byte)FormatCodeValue; }
            set { FormatCodeValue = (byte)value; }
        }

        [JsonIgnore]
        public EnumDoNotPublishState DoNotPublishState
        {
            get { return (EnumDoNotPublishState)DoNotPublishValue; }
            set { DoNotPublishValue = (byte)value; }
        }

        [JsonIgnore]
        public bool IsHidden
        {
            // IsHidden is true only for Hide; any other DoNotPublishState reads as false.
            get { return DoNotPublishState == EnumDoNotPublishState.Hide; }
            set
            {
                if (value)
                {
                    DoNotPublishState = EnumDoNotPublishState.Hide;
                    return;
                }
                // Assigning false always writes Publish, replacing whatever state was stored
                // before, not only Hide.
                DoNotPublishState = EnumDoNotPublishState.Publish;
            }
        }

        [JsonIgnore]
        public bool IsOwner
        {
            // IsOwner, PersonType and PersonName read the first Quote4 without creating one,
            // returning false, None or "" when Persons is empty. Their setters go through
            // PrimaryPerson, so they add the default entry first when Persons is empty.
            get
            {
                if (Arrays.IsEmpty<Quote4>(Persons))
                {
                    return false;
                }
                return Arrays.GetItem<Quote4>(Persons, 0).IsActive;
            }
            set { PrimaryPerson.IsActive = value; }
        }

        [JsonIgnore]
        public PersonLine FirstLine
        {
            get
            {
                // Returns the first item in enumeration order, or null when Lines is null or
                // empty.
                if (Lines != null)
                {
                    foreach (PersonLine line in Lines)
                    {
                        return line;
                    }
                }
                return null;
            }
        }

        [JsonIgnore]
        public EnumPeopleType PersonType
        {
            get
            {
                if (Arrays.IsEmpty<Quote4>(Persons))
                {
                    return EnumPeopleType.None;
                }
                // Status is cast straight to EnumPeopleType, and the setter narrows the enum to a
                // byte, so only values 0 to 255 round-trip.
                return (EnumPeopleType)Arrays.GetItem<Quote4>(Persons, 0).Status;
            }
            set { PrimaryPerson.Status = (byte)value; }
        }

        [JsonIgnore]
        public bool HasRevision
        {
            // Any non-zero Revision, negative values included, counts as having a revision.
            get { return Revision != 0; }
        }

        [JsonIgnore]
        public string PersonName
        {
            get
            {
                if (Arrays.IsEmpty<Quote4>(Persons))
                {
                    return "";
                }
                return Arrays.GetItem<Quote4>(Persons, 0).Title;
            }
            set { PrimaryPerson.Title = value; }
        }

        public override string ToString()
        {
            // Gives "Lee, Ann" for the example above. A null part is concatenated as an empty
            // string, so a null FirstName yields "Lee, ".
            return LastName + ", " + FirstName;
        }
    }
}
