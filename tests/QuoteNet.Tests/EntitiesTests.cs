/*
 * Tests the client entity model, which reads and writes the process-wide AppInfo and QuoteEntry
 * filter statics. The class therefore sits in the "AppInfo" xUnit collection, whose tests run one
 * at a time, and resets those statics in both its constructor and Dispose. Edit rights are worked
 * out from the signed-in user's authorization, company and default security level. Other tests
 * cover address and phone text, attachment bytes kept as media entries, default children created
 * on first read, conversions of UI objects to rows, quote entry search counts and packed flag
 * strings.
 */
using System;
using System.Linq;
using QuoteNetDBEntity;
using SoltaRia;
using SydaRia;
using Xunit;

namespace QuoteNet.Tests
{
    /// <summary>Client entity model: rights, labels, media, default children, rows, search, flags.</summary>
    [Collection("AppInfo")]
    public class EntitiesTests : IDisposable
    {
        /// <summary>
        /// Company is set as AppInfo.CompanyId to make records count as the user's own. User serves
        /// as signed-in user and as current owner.
        /// </summary>
        private static readonly Guid Company = Guid.NewGuid();
        private static readonly Guid User = Guid.NewGuid();

        // AppInfo is process-wide: every test starts from and returns to the starting values.
        public EntitiesTests() { Reset(); }
        public void Dispose() { Reset(); }

        /// <summary>
        /// Puts every static these tests change back to a signed-out Demo state with empty ids,
        /// zero levels and no quote filter. A test that changes another static needs it reset here
        /// too.
        /// </summary>
        private static void Reset()
        {
            AppInfo.UserAuthorization = EnumAuthorization.Demo;
            AppInfo.UserId = Guid.Empty;
            AppInfo.CompanyId = Guid.Empty;
            AppInfo.CurrentOwnerId = Guid.Empty;
            AppInfo.IsSupervisor = false;
            AppInfo.RestrictPublicEdits = false;
            AppInfo.ShowCompanyName = false;
            AppInfo.DefaultSecurityLevel = 0;
            AppInfo.DefaultSequence = 0;
            AppInfo.CurrentSequence = 0;
            QuoteEntry.FilterText = "";
            QuoteEntry.FilterFlagsA = null;
            QuoteEntry.FilterFlagsB = null;
            QuoteEntry.IncludeZeroQuantity = false;
        }

        /// <summary>
        /// First classifies the record against the current AppInfo user, then maps that class to an
        /// access mode, passing 0 as second argument.
        /// </summary>
        private static EnumAccessMode Rights(ItemDetailEntity item) =>
            ItemDetailEntity.GetAccessMode(ItemDetailEntity.DetermineAuthorization(item), 0);

        [Fact]
        public void EditRightsFollowTheSignedInUserAndCompany()
        {
            var own = new ItemDetailEntity { CompanyId = Company };
            var other = new ItemDetailEntity { CompanyId = Guid.NewGuid(), SecurityLevel = 40 };

            // As PowerUser, the own-company record gets EditPublic and the other record
            // EditPrivate.
            AppInfo.UserId = User; AppInfo.CompanyId = Company; AppInfo.UserAuthorization = EnumAuthorization.PowerUser;
            Assert.Equal(EnumAccessMode.EditPublic, Rights(own));
            Assert.Equal(EnumAccessMode.EditPrivate, Rights(other));   // Restricted record, PowerUser

            AppInfo.UserAuthorization = EnumAuthorization.User;
            // As User, the same two records drop to CompanyEditor_OwnPerson and NoEdits.
            Assert.Equal(EnumAccessMode.CompanyEditor_OwnPerson, Rights(own));
            Assert.Equal(EnumAccessMode.NoEdits, Rights(other));

            AppInfo.UserAuthorization = EnumAuthorization.Admin;
            AppInfo.RestrictPublicEdits = true;                      // lowers EditPublic only
            Assert.Equal(EnumAccessMode.EditPrivate, ItemDetailEntity.GetAccessMode(EnumAuthorization.Supervisor, 0));
            AppInfo.DefaultSecurityLevel = 39;                        // 39 and 40 count as the default group
            // With the default level at 39, the level-40 record is classed Private instead of the
            // class it got above.
            Assert.Equal(EnumAuthorization.Private, ItemDetailEntity.DetermineAuthorization(other));
        }

        [Fact]
        public void DemoUserOfTheStartingValuesEditsNothing()
        {
            // Not signed in: no company, Demo. No record, not even one with an empty company id or
            // in the default group, may be edited.
            foreach (var item in new[] { new ItemDetailEntity(), new ItemDetailEntity { CompanyId = Company, SecurityLevel = 1 },
                                         new ItemDetailEntity { OwnerId = Guid.Empty, SecurityLevel = 77 } })
                Assert.Equal(EnumAccessMode.NoEdits, Rights(item));
            // A demo user with a company still edits nothing; the demo rule admits only OwnCompany.
            AppInfo.CompanyId = Company;
            // Matching the company does not help while the user is Demo.
            Assert.Equal(EnumAccessMode.NoEdits, Rights(new ItemDetailEntity { CompanyId = Company }));
            // While the user is Demo, a Supervisor class is refused.
            Assert.Equal(EnumAccessMode.NoEdits, ItemDetailEntity.GetAccessMode(EnumAuthorization.Supervisor, 0));
            Assert.Equal(EnumAccessMode.EditPublic, ItemDetailEntity.GetAccessMode(EnumAuthorization.OwnCompany, 0));
        }

        [Fact]
        public void MailingLabelAndPhoneTextOfCompanyAndPerson()
        {
            // For a US address, the label leaves out "USA", and a ten-digit phone is shown as
            // "(555) 123-4567".
            var acme = new ItemDetailEntity { Name = "Acme", AddressLine1 = "1 Main St", City = "Springfield", State = "IL", Zip = "62701", Country = "USA", Phone = "5551234567" };
            Assert.Equal("Acme\r\n1 Main St\r\nSpringfield IL 62701", acme.MailingLabel);
            Assert.Equal("Acme\r\nAttn: Ann Lee\r\n1 Main St\r\nSpringfield IL 62701", acme.FormatMailingAddress("Ann Lee"));
            Assert.Equal("(555) 123-4567", acme.FormattedPhone);
            acme.Phone = "555-1234"; acme.Country = "Canada"; acme.AddressLine2 = "  ";
            // A dashed seven-digit phone is kept as typed.
            Assert.Equal("555-1234", acme.FormattedPhone);
            // A non-US country becomes the last label line.
            Assert.EndsWith("62701\r\nCanada", acme.MailingLabel);

            // A person without an address of its own takes the company's.
            var ann = new PersonEntity { FirstName = "Ann", LastName = "Lee", Contact = acme };
            // ann has no address lines, so her label equals the company's FormatMailingAddress
            // with her "First Last" name. ToString gives "Last, First".
            Assert.Equal(acme.FormatMailingAddress("Ann Lee"), ann.MailingLabel);
            Assert.Equal("Lee, Ann", ann.ToString());

            // With its own address the company name heads the label only when ShowCompanyName is set.
            var nl = Environment.NewLine;
            var bob = new PersonEntity { FirstName = "Bob", LastName = "Ray", AddressLine1 = "2 Elm", City = "Rome", State = "GA", ZipCode = "30161", Contact = acme };
            // Person labels are compared with Environment.NewLine, while the company label above
            // used "\r\n".
            Assert.Equal("Bob Ray" + nl + "2 Elm" + nl + "Rome GA 30161", bob.MailingLabel);
            AppInfo.ShowCompanyName = true;
            // With ShowCompanyName set, the company name leads and the person moves to an "Attn:"
            // line.
            Assert.Equal("Acme" + nl + "Attn: Bob Ray" + nl + "2 Elm" + nl + "Rome GA 30161", bob.MailingLabel);
            bob.LastName = "Acme Sales";
            // Once the person's name contains "Acme", the label starts with the name instead of
            // the company line.
            Assert.StartsWith("Bob Acme Sales" + nl, bob.MailingLabel);
        }

        [Fact]
        public void LogoAndWarrantyBytesAreSoftReplacedAttachments()
        {
            var record = new CaseRecord { ExternalId = Guid.NewGuid(), BatchData = "b1" };
            byte[] warranty = System.Text.Encoding.ASCII.GetBytes("123456789");
            // The first warranty entry is expected to be flagged deleted, not removed. MediaItems
            // then holds the old warranty, the new warranty and the logo.
            record.WarrantyData = new byte[] { 1, 2 };
            record.WarrantyData = warranty;
            record.LogoData = new byte[] { 9, 9, 9 };

            Assert.Equal(warranty, record.WarrantyData);
            Assert.Equal(new byte[] { 9, 9, 9 }, record.LogoData);
            Assert.Equal(3, record.MediaItems.Count);
            Assert.True(record.MediaItems[0].IsDeleted);
            var file = record.MediaItems[1];
            Assert.False(file.IsDeleted);
            Assert.Equal(unchecked((int)0xCBF43926u), file.Width);   // CRC-32 of "123456789"
            // Height is the data length, 9 bytes. The entry copies the record's ExternalId as its
            // Id and its BatchData.
            Assert.Equal(9, file.Height);
            Assert.Equal(record.ExternalId, file.Id);
            Assert.Equal("b1", file.BatchData);

            record.LogoData = null;   // clearing only flags the entry
            Assert.Null(record.LogoData);
            // The flagged logo entry still counts, so MediaItems stays at three.
            Assert.Equal(3, record.MediaItems.Count);
        }

        [Fact]
        public void DefaultChildrenAreCreatedOnceWithAppInfoDefaults()
        {
            // Children take these defaults, as the matching values show. CurrentSequence gives
            // header Revision 7, DefaultSecurityLevel gives header Version and contact LineNumber
            // 5, DefaultSequence gives person Sequence 3, and CurrentOwnerId gives the detail's
            // ProductId.
            AppInfo.CurrentSequence = 7; AppInfo.DefaultSequence = 3; AppInfo.DefaultSecurityLevel = 5;
            AppInfo.CurrentOwnerId = User;

            var record = new CaseRecord { ExternalId = Guid.NewGuid() };
            var detail = record.PrimaryDetail;
            // PrimaryDetail is created on first read and reused afterwards, so Details holds just
            // that one.
            Assert.Same(detail, record.PrimaryDetail);
            Assert.Single(record.Details);
            Assert.Equal(5, record.PrimaryHeader.Version);
            Assert.Equal(7, record.PrimaryHeader.Revision);
            Assert.Equal(record.ExternalId, detail.Id);
            Assert.Equal(User, detail.ProductId);

            var company = new ItemDetailEntity { CompanyId = Company };
            // Reading ContactName on a company with no contacts returns "" and creates none.
            // Setting it creates the primary contact, whose QuoteId is the company id.
            Assert.Equal("", company.ContactName);
            Assert.Empty(company.Contacts);
            company.ContactName = "Front desk";
            Assert.Equal(5, company.PrimaryContact.LineNumber);
            Assert.Equal(Company, company.PrimaryContact.QuoteId);
            Assert.Equal(Company, company.CompanyDetails.Id);
            Assert.Same(company.CompanyDetails, company.CompanyDetail);

            var person = new PersonEntity { QuoteId = Guid.NewGuid() };
            // A person behaves the same way: reading PersonName creates nothing, and setting it
            // creates PrimaryPerson with the default sequence.
            Assert.False(person.IsOwner);
            Assert.Empty(person.Persons);
            person.PersonName = "Lead";
            Assert.Equal(3, person.PrimaryPerson.Sequence);
            Assert.Equal("Lead", person.PersonName);

            var location = new Location { QuoteId = Guid.NewGuid(), Sequence = 2 };
            var line = location.DefaultLine;
            Assert.Same(line, location.DefaultLine);
            Assert.Equal(2, line.Kind);
            // The delivery child takes the location's QuoteId as its LocationId.
            Assert.Equal(location.QuoteId, location.Delivery.LocationId);
            Assert.Equal(3, location.Delivery.Sequence);
            line.IsDeleted = true;   // a deleted default line is replaced, lines kept sorted by kind
            location.Lines.Add(new ChangeOrder { Kind = 1 });
            Assert.NotSame(line, location.DefaultLine);
            // Kinds 1, 2, 2 show that the deleted default stays in Lines next to its replacement.
            Assert.Equal(new short[] { 1, 2, 2 }, location.Lines.Select(l => l.Kind).ToArray());
            // ActiveLines is expected to end with an entry of Kind 1000, which Lines does not
            // hold.
            Assert.Equal(1000, location.ActiveLines.Last().Kind);
        }

        [Fact]
        public void UiObjectsBecomeRows()
        {
            var id = Guid.NewGuid();
            // Maps into the row as Kind 4, Level 3, Adjustment 31 and Deposit 1.5. The MinValue
            // date becomes Defaults.BaseDate, and the true before "ref" sets IsLocked.
            var line = new SoltaRia.QuoteLine(Guid.NewGuid(), 4, 3, "three", "comment", "ea", 2, 10.5m, 12m, 1m, 0.5m, 7.25m, 31m,
                                     "memo", "net 30 days", new DateTime(2020, 5, 1), DateTime.MinValue, 1.5m, true, "ref");
            var row = new ChangeOrder(id, line);
            Assert.Equal(id, row.Id);
            Assert.Equal(4, row.Kind);
            Assert.Equal(3, row.Level);
            Assert.Equal(7.25m, row.Fee);         // the line's freight
            Assert.Equal(31m, row.Adjustment);
            Assert.Equal(1.5m, row.Deposit);
            Assert.Equal("ea", row.TypeCode);
            Assert.Equal("net 3", row.Terms);     // cut to TermsLength
            Assert.Equal(GalriVan.Defaults.BaseDate, row.DateAccepted);
            Assert.True(row.IsLocked);
            // The converted row fails Validate, while a bare row with Level 1 passes.
            Assert.False(row.Validate());
            Assert.True(new ChangeOrder { Level = 1 }.Validate());

            // KeyedName's second id becomes GroupId and its name the Category. Its text becomes
            // Text with the line break removed, and the new note starts not dirty.
            var note = new QuoteNote(id, new KeyedName(Guid.NewGuid(), Company, "General", "line one" + Environment.NewLine + "two"));
            Assert.Equal(Company, note.GroupId);
            Assert.Equal("General", note.Category);
            Assert.Equal("line onetwo", note.Text);
            Assert.False(note.IsDirty);

            var media = new MediaItem(id, "loc", Guid.NewGuid(), EnumMediaType.Logo) { FileOrUrl = "logo.png", Content = new byte[] { 1 }, MediaData = new byte[] { 2 } };
            var attachment = new QuoteAttachment2(id, media, false);
            // Extension comes from FileOrUrl and Content from MediaData. Content is null when the
            // third argument is true or the media is modified.
            Assert.Equal(".png", attachment.Extension);
            Assert.Equal(media.MediaId, attachment.MediaId);
            Assert.Equal(new byte[] { 2 }, attachment.Content);
            Assert.Null(new QuoteAttachment2(id, media, true).Content);
            media.IsModified = true;
            var modified = new QuoteAttachment2(id, media, false);
            Assert.True(modified.IsModified);
            Assert.Null(modified.Content);
            media.IsArchived = true;
            var archived = new QuoteAttachment2(id, media, true);
            Assert.True(archived.IsArchived);
            // Once the media is archived, the attachment is not reported modified although the
            // media still is, and Thumbnail carries the media's Content bytes.
            Assert.False(archived.IsModified);
            Assert.Equal(new byte[] { 1 }, archived.Thumbnail);

            var customer = new Customer2(id, "Acme");
            Assert.Equal(id, customer.ExternalId);
            Assert.Equal("Acme", customer.NameValue);
        }

        [Fact]
        public void QuoteEntrySearchCountsMatchingItems()
        {
            // SerializedItems holds three "|"-separated items after a "$1$" head, two of them
            // chairs.
            var entry = new QuoteEntry { Quantity = 2, DefaultRowNumber = 9, SerializedItems = "$1$_12Red Chair@@5|03Blue Chair|30Red Table" };
            Assert.Equal(9, entry.RowNumber);                       // no filter: stored row number
            // With no filter set, LoadMatches(true) returns -1.
            Assert.Equal(-1, entry.LoadMatches(true));

            QuoteEntry.FilterText = "CHAIR@@5";                    // weights are cut from the names
            Assert.Equal(0, entry.RowNumber);
            QuoteEntry.FilterText = "chair";
            // "chair" hits both chairs whatever the case, so RowNumber becomes the match count 2
            // instead of the stored 9.
            Assert.Equal(2, entry.RowNumber);
            QuoteEntry.FilterFlagsA = new[] { (ClientFlagsA)1 };    // items whose first digit has bit 1
            // FilterFlagsA leaves one of the two chairs, and adding FilterFlagsB keeps that one.
            Assert.Equal(1, entry.LoadMatches(true));
            QuoteEntry.FilterFlagsB = new[] { (ClientFlagsB)1, (ClientFlagsB)2 };
            Assert.Equal(1, entry.RowNumber);
            QuoteEntry.FilterText = "sofa";
            Assert.Equal(0, entry.RowNumber);
            // A text with no hits gives 0 from both RowNumber and LoadMatches.
            Assert.Equal(0, entry.LoadMatches(true));
            // The private ResultNames list is read through reflection.
            var names = typeof(QuoteEntry).GetField("ResultNames", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Assert.Empty((System.Collections.Generic.List<string>)names.GetValue(entry));   // none left from the last filter

            // IncludeZeroQuantity set drops zero-quantity entries.
            QuoteEntry.FilterText = ""; QuoteEntry.FilterFlagsA = null; QuoteEntry.FilterFlagsB = null;
            QuoteEntry.IncludeZeroQuantity = true;
            var empty = new QuoteEntry { Quantity = 0, SerializedItems = "Lamp|Desk" };
            Assert.Equal(0, empty.RowNumber);
            // With IncludeZeroQuantity set, even the unfiltered entry reports its item count 3
            // instead of its stored 9.
            Assert.Equal(3, entry.RowNumber);
            QuoteEntry.IncludeZeroQuantity = false;
            // With the flag cleared and no filter, LoadMatches() returns -1 as at the start.
            Assert.Equal(-1, empty.LoadMatches());
        }

        [Fact]
        public void PackedFlagsAndUnitTypeGroups()
        {
            var q = new Quote4();
            // A new Quote4 starts listed.
            Assert.True(q.IsListed);
            q.IsListed = false; q.IsExcluded = true; q.IsMarked = true; q.IsExcluded = true;
            // Flags has one letter per state: L while not listed, X while excluded, M while
            // marked. Setting IsExcluded twice adds X once.
            Assert.Equal("lxm", q.Flags);
            q.Flags = "LXM";
            Assert.False(q.IsListed);
            Assert.True(q.IsExcluded);
            q.IsExcluded = false;
            // After "LXM" is assigned, later changes keep its upper case.
            Assert.Equal("LM", q.Flags);

            Assert.Equal(0, q.Priority);
            q.Parent = new QuoteGroup { Priority = 4 };
            // Priority falls back to the Parent group's 4 until the item sets its own, and then 2
            // wins.
            Assert.Equal(4, q.Priority);
            q.Priority = 2;
            Assert.Equal(2, q.Priority);

            var template = new UnitTemplate();
            var expected = new[] {
                (EnumUTType.HVACExhaust, EnumUTGroup.HVAC), (EnumUTType.PlumbingDrainIndirect, EnumUTGroup.PlumbingDrain),
                (EnumUTType.PlumbingSteamReturn, EnumUTGroup.PlumbingSteam), (EnumUTType.PlumbingWaterCold, EnumUTGroup.PlumbingWater),
                (EnumUTType.RemarksEquipment, EnumUTGroup.Remarks), (EnumUTType.User, EnumUTGroup.User), (EnumUTType.None, EnumUTGroup.None) };
            foreach (var (type, group) in expected)
            {
                template.UnitType = type;
                Assert.Equal(group, template.Group);
                // Each unit type is expected to map to its group, and UnitTypeCode is the type's
                // enum value as a byte.
                Assert.Equal((byte)type, template.UnitTypeCode);
            }
        }
    }
}
