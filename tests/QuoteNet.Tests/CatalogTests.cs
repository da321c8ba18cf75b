/*
 * Runs the second part of the partial CatalogTests class. It checks JSON round trips of
 * WorkspaceState through DataConverter and of UserSession through Json.NET, and what a session
 * reset clears. It also covers industry-code letters, LabeledValue text, the shared
 * ContactRegistry name sets, IndexEntry paths, names and order, and IndexItem parent lookup.
 * ContactRegistry is reached through its type, so its name sets outlive a single test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVan;
using Newtonsoft.Json;
using QuoteNetDBEntity;
using SoltaRia;
using Xunit;

namespace QuoteNet.Tests
{
    public partial class CatalogTests
    {
        // Job 5: workspace state saved to JSON and read back with its record maps.
        [Fact]
        public void WorkspaceStateRoundTripsThroughJsonWithItsMaps()
        {
            Guid a = Guid.NewGuid(), b = Guid.NewGuid(), r = Guid.NewGuid();
            // The two name keys differ only in case and map to different ids.
            var state = new WorkspaceState
            {
                Title = "Kitchen",
                ItemIdsByName = new KeyedFlags<Guid> { { "Sink", a }, { "sink", b } },
                ItemIdsByKey = new KeyedFlags<Guid> { { "K1", b } },
                Records = new Dictionary<Guid, StoredRecord> { { r, new StoredRecord { Id = r, Kind = 2, Code = "ABC", Label = "Sink", Count = 3 } } }
            };

            string json = DataConverter.SerializeToJson(state);
            var back = DataConverter.DeserializeFromJson<WorkspaceState>(json);

            Assert.Equal("Kitchen", back.Title);
            Assert.Equal(a, back.ItemIdsByName["Sink"]);
            // Both "Sink" and "sink" come back with their own ids, so the map keeps case-distinct
            // keys after deserialization.
            Assert.Equal(b, back.ItemIdsByName["sink"]);
            Assert.Equal(b, Assert.Single(back.ItemIdsByKey).Value);
            // StoredRecord text is expected as Kind, Code, Label and Count separated by spaces.
            Assert.Equal("2 ABC Sink 3", back.Records[r].ToString());
        }

        [Fact]
        public void WorkspaceStateWithoutMapsReadsBackEmptyMaps()
        {
            // A state with no maps set still reads back non-null empty maps, since Assert.Empty
            // fails on null. Callers can enumerate them after loading.
            var back = DataConverter.DeserializeFromJson<WorkspaceState>(DataConverter.SerializeToJson(new WorkspaceState()));
            Assert.Empty(back.ItemIdsByName);
            Assert.Empty(back.ItemIdsByKey);
            Assert.Empty(back.Records);
        }

        // Job 6: the user session with roles and grants; a reset or new session is a demo session.
        [Fact]
        public void UserSessionSignsInWithRolesAndGrantsAndResetsToDemo()
        {
            // UserSession(true) starts as an anonymous Demo session whose display name is "User
            // User" with no name set.
            var session = new UserSession(true);
            Guid firstId = session.SessionId;
            Assert.True(session.IsDemo);
            Assert.Equal(EnumAuthorization.Demo, session.Authorization);
            Assert.Equal(SQSessionStatus.Anonymous, session.Status);
            Assert.Equal("User User", session.GetDisplayName());

            Guid project = Guid.NewGuid();
            // Six assignments follow, but ChangeCount is expected to grow by five, so one of them
            // is not counted.
            int changes = session.ChangeCount;
            session.UserName = "ann";
            session.IsDemo = false;
            session.Authorization = EnumAuthorization.PowerUser;
            session.Roles = new List<Role> { new Role { Id = Guid.NewGuid(), Name = "Estimator", IsDefault = true } };
            session.Projects = new List<ProjectGrant> { new ProjectGrant { ProjectId = project, UserId = session.UserId, AccessLevel = 2 } };
            session.PackedItems = new List<ulong> { 0x0000000300020001UL };
            Assert.Equal(changes + 5, session.ChangeCount);

            // After a Json.NET round trip, IsDemo stays false, the role's Name shows as
            // DisplayName and the project's access level survives.
            var back = JsonConvert.DeserializeObject<UserSession>(JsonConvert.SerializeObject(session));
            Assert.False(back.IsDemo);
            Assert.Equal("Estimator", back.Roles.Single().DisplayName);
            Assert.Equal(2, back.Projects.Single(p => p.ProjectId == project).AccessLevel);
            // ItemTable is read from the original session, not the deserialized one. It is
            // expected to hold the packed value under key 1 as a ushort 2 and an int 3.
            Assert.Equal(new object[] { (ushort)2, 3 }, session.ItemTable[1]);

            // Reset(false) brings back Demo authorization, sets Roles and Projects to null and
            // issues a new SessionId.
            session.Reset(false);
            Assert.True(session.IsDemo);
            Assert.Equal(EnumAuthorization.Demo, session.Authorization);
            Assert.Null(session.Roles);
            Assert.Null(session.Projects);
            Assert.NotEqual(firstId, session.SessionId);
        }

        [Fact]
        public void NewSessionIsAnonymousDemoAndKeepsItThroughJson()
        {
            var session = new UserSession();
            Assert.True(session.IsDemo);
            Assert.Equal(EnumAuthorization.Demo, session.Authorization);
            Assert.Equal(SQSessionStatus.Anonymous, session.Status);
            Assert.True(JsonConvert.DeserializeObject<UserSession>(JsonConvert.SerializeObject(session)).IsDemo);
        }

        [Fact]
        public void ResetSessionDropsThePreviousUsersConnectionName()
        {
            var session = new UserSession(true);
            session.UserName = "ann";
            session.EffectiveConnectionName = "ann-office";
            session.Reset(false);
            // After a reset, the connection name is expected to equal Domain rather than the
            // previous user's "ann-office".
            Assert.Equal(session.Domain, session.EffectiveConnectionName);
        }

        // Job 7: industry codes and labelled values.
        [Fact]
        public void IndustryCodesGiveUpperAndLowerLetters()
        {
            Assert.Equal("F", IndustryCodes.FrenchCodeUpper);
            Assert.Equal("E", IndustryCodes.EnglishCodeUpper);
            Assert.Equal("u", IndustryCodes.UnitedStatesCodeLower);
            Assert.Equal("k", IndustryCodes.UnitedKingdomCodeLower);
            // ToUpperLetter of UnitedStatesCode must give the same "U" that UnitedStatesCodeLower
            // gives in lower case.
            Assert.Equal("U", IndustryCodes.ToUpperLetter(IndustryCodes.UnitedStatesCode));
            Assert.Equal(1 << 29, IndustryCodes.IndustryBit30);
        }

        [Fact]
        public void LabeledValueTextLeavesOutEmptyParts()
        {
            // The number shows in parentheses only when non-zero. The text puts the fifth and
            // sixth arguments ("A X1") before the fourth ("n").
            Assert.Equal("Door (3) A X1 n", new LabeledValue("Door", 3, "", "n", "A", "X1").ToString());
            Assert.Equal("Door X1", new LabeledValue("Door", 0, "X1").ToString());
            // Summary joins the fourth and fifth arguments and leaves out empty ones.
            Assert.Equal("n A", new LabeledValue("", 0, "", "n", "A", "").Summary);
            // With only the fourth argument set, ToString is expected to fall back to the type's
            // full name, as object.ToString gives.
            Assert.Equal(typeof(LabeledValue).FullName, new LabeledValue("", 0, "", "n", "", "").ToString());
        }

        // Contact picker: an item touches the name registry only when its own indexed state changes.
        [Fact]
        public void ContactItemsIndexTheirNameOnlyOnAChangeOfState()
        {
            // Only an item created with third argument true adds its name. Setting IsIndexed false
            // on an unindexed item, or true on an indexed one, leaves "Ann K" in ExactNames
            // exactly once.
            var exact = new ExactKeyItem("Ann K", 1, true, false);
            new ExactKeyItem("Ann K", 2, false, false);
            new ExactKeyListItem("Ann K", 3, false, false).IsIndexed = false;
            Assert.Single(ContactRegistry.ExactNames, "Ann K");
            exact.IsIndexed = true;
            Assert.Single(ContactRegistry.ExactNames, "Ann K");

            // LowerNames keys are lower case, so "Bob K", "BOB K" and "bob k" share "bob k" across
            // all four item types. Only the true-to-false change on the indexed item removes it.
            var lower = new LowerKeyContactItem("Bob K", 1, true, false);
            new LowerKeyContactItem("BOB K", 2, false, false);
            new LowerKeyGroupItem("Bob K", 3, false, false);
            new LowerKeyListItem("bob k", 4, false, false).IsIndexed = false;
            Assert.Single(ContactRegistry.LowerNames, "bob k");
            lower.IsIndexed = true;
            Assert.Single(ContactRegistry.LowerNames, "bob k");
            lower.IsIndexed = false;
            Assert.DoesNotContain("bob k", ContactRegistry.LowerNames);
        }

        // Job 4: index entry paths, names and order; an index item finds its parent.
        [Fact]
        public void IndexEntriesBuildPathsNamesAndOrder()
        {
            // b wraps another entry with 70000. Its DisplayName shows ">65535", so counts above
            // 65535 are shown capped.
            var b = new IndexEntry(new IndexEntry(Guid.NewGuid(), "B", EnumIndexType.SubCategory, 2), 70000);
            // a is built from an IndexItem with 0 and 12. Its name text carries the 12, and
            // SortOrder is expected to be 1.
            var a = new IndexEntry(new IndexItem { Id = Guid.NewGuid(), Name = "A", Kind = EnumIndexType.SubCategory, Level = 1 }, 0, 12);
            a.Children.Add(b);
            a.Children.Add(new IndexEntry(Guid.NewGuid(), "Colour", EnumIndexType.Property, 2));
            var root = new IndexEntry(new IndexItem { Name = "All", Kind = EnumIndexType.Category });
            root.Children.Add(a);

            // Paths cover the entry and its descendants but not the Property child "Colour". The
            // Category root adds "" and is no prefix, while a, called directly, starts its paths
            // with its own name.
            Assert.Equal(new[] { "", "A", "A/B" }, root.BuildPaths("/"));
            Assert.Equal(new[] { "A", "A/B" }, a.BuildPaths("/"));
            Assert.Equal("A (12)", a.DisplayName);
            Assert.Equal(1, a.SortOrder);
            Assert.Equal("B (>65535)", b.DisplayName);
            Assert.Equal("All", root.DisplayName);

            var names = new List<IndexEntry> { new IndexEntry("Item 10"), new IndexEntry("item 2"), new IndexEntry("Apple") };
            // A default IndexEntry serves as the comparer. "item 2" sorting before "Item 10" shows
            // that digit runs compare by value.
            names.Sort((IComparer<IndexEntry>)new IndexEntry());
            Assert.Equal(new[] { "Apple", "item 2", "Item 10" }, names.Select(n => n.Name));
        }

        [Fact]
        public void IndexItemFindsItsParentAndRegistersItsName()
        {
            Guid p1 = new Guid("00000000-0000-0000-0000-000000000001"), p2 = new Guid("00000000-0000-0000-0000-000000000002");
            var items = new List<IndexItem> { new IndexItem(1, p1, "Sinks", EnumIndexType.Category, 1, 0, null), new IndexItem(2, p2, "Tables", EnumIndexType.Category, 1, 0, null) };
            var options = new AccessOptions(true, true, 0);

            var child = new IndexItem(7, Guid.NewGuid(), "Steel", EnumIndexType.SubCategory, 2, p2, options, items);
            var value = new IndexItem(8, Guid.NewGuid(), "Red", EnumIndexType.Value, 3, Guid.NewGuid(), options, items);

            // child's parent id p2 is found in items, so ParentNumber is that item's number 2.
            Assert.Equal(2, child.ParentNumber);
            // value's parent id is not in the list, so it gives 0.
            Assert.Equal(0, value.ParentNumber);
            // Building the items registers names in AccessOptions. Only "Steel" is expected there,
            // not "Red".
            Assert.Equal("Steel", Assert.Single(options.Names).Value);
        }
    }
}
