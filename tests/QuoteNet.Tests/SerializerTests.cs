/*
 * Checks each serialization layer by writing values with one component and reading them back with
 * its counterpart, then comparing field by field. The diff tests share one pattern: DiffObject
 * writes the change between an edited and an original Job into a MemoryStream. The stream is
 * rewound, and CompareObject replays it into a separate copy, appending conflict text to a ref
 * string. ClassDescriptor.IsTrackingEnabled is static state, so every test that turns it on turns
 * it off again in a finally block. Temporary folders get unique names and are deleted afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalriVan;
using GarneVel;
using QuoteNetDBEntity;
using SoltaRia;
using SQZip;
using TData;
using Xunit;

namespace QuoteNet.Tests
{
    public class SerializerTests
    {
        /// <summary>
        /// The byte underlying type makes the writer handle an enum that is not int-sized.
        /// </summary>
        public enum Shade : byte { None, Dark, Light }
        /// <summary>
        /// High is set to 200, so a list of these values carries a number that differs from its
        /// position in the declaration.
        /// </summary>
        public enum Grade { Low, High = 200 }

        /// <summary>A record with ColumnOrder fields of every kind the writer handles.</summary>
        public class Sheet
        {
            /// <summary>
            /// IsKey marks the identifying field. Orders 0 to 16 are consecutive, and each property
            /// uses a different type shape: nullable, array, generic list, nested record or enum.
            /// </summary>
            [ColumnOrder(Order = 0, IsKey = true)] public Guid Id { get; set; }
            [ColumnOrder(Order = 1)] public string Title { get; set; }
            [ColumnOrder(Order = 2)] public ushort Rev { get; set; }
            [ColumnOrder(Order = 3)] public uint? Ref { get; set; }
            [ColumnOrder(Order = 4)] public ulong? Big { get; set; }
            [ColumnOrder(Order = 5)] public ushort? Small { get; set; }
            [ColumnOrder(Order = 6)] public DateTime? Due { get; set; }
            [ColumnOrder(Order = 7)] public int[] Widths { get; set; }
            [ColumnOrder(Order = 8)] public List<string> Tags { get; set; }
            [ColumnOrder(Order = 9)] public List<int> Counts { get; set; }
            [ColumnOrder(Order = 10)] public List<SortableRow> Rows { get; set; }
            [ColumnOrder(Order = 11)] public ColumnLayout Layout { get; set; }
            [ColumnOrder(Order = 12)] public Shade Tone { get; set; }
            [ColumnOrder(Order = 13)] public char Mark { get; set; }
            [ColumnOrder(Order = 14)] public decimal Price { get; set; }
            [ColumnOrder(Order = 15)] public QuoteGroup Group { get; set; }
            [ColumnOrder(Order = 16)] public List<Grade> Grades { get; set; }
            /// <summary>
            /// Has no ColumnOrder attribute, and the round trip test expects it to come back null.
            /// </summary>
            public string NotSerialized { get; set; }
        }

        /// <summary>A keyed entity for list diffs: fields from the Key/Column attributes.</summary>
        public class Part : EntityBase, IComparable
        {
            [Key] public Guid Id { get; set; }
            [Column] public string Label { get; set; }
            [Column] public int Qty { get; set; }
            /// <summary>
            /// Orders parts by Id. The argument is cast straight to Part, so comparing against any
            /// other type throws InvalidCastException.
            /// </summary>
            public int CompareTo(object other) => Id.CompareTo(((Part)other).Id);
        }

        /// <summary>
        /// Covers each kind of change a diff can carry: plain columns, a keyed child list under
        /// Collection, and a Required nested Part. Due and Notes start with non-empty defaults, so
        /// every new Job begins with a date and the note "x".
        /// </summary>
        public class Job : EntityBase
        {
            [Key] public Guid Id { get; set; }
            [Column] public string Title { get; set; }
            [Column] public ushort Rev { get; set; }
            [Column] public uint? Ref { get; set; }
            [Column] public bool? Done { get; set; }
            [Column] public int[] Widths { get; set; }
            [Column] public DateTime Due { get; set; } = Defaults.DefaultDate;
            [Column] public List<string> Notes { get; set; } = new List<string> { "x" };
            [GalriVan.Collection] public List<Part> Parts { get; set; }
            [Required] public Part Main { get; set; }
        }

        /// <summary>
        /// StoreContext exposes a Parts list that the tracked merge fills with added entities.
        /// JobContext adds one more inheritance level above DbContext.
        /// </summary>
        public class DbContext { }
        public class StoreContext : DbContext { public List<Part> Parts { get; } = new List<Part>(); }
        public class JobContext : StoreContext { }

        /// <summary>
        /// Derived declares two properties after the two it inherits. The round trip check relies
        /// on that order.
        /// </summary>
        public class Base { public int P0 { get; set; } public int P1 { get; set; } }
        public class Derived : Base { public int Q0 { get; set; } public int Q1 { get; set; } }

        /// <summary>
        /// Uses edge values: ushort.MaxValue, a uint above int.MaxValue, ulong.MaxValue, a
        /// non-ASCII title, and negative and zero widths. These values catch truncating or
        /// sign-losing encodings.
        /// </summary>
        private static Sheet NewSheet() => new Sheet
        {
            Id = Guid.NewGuid(), Title = "Sheet ü", Rev = 65535, Ref = 4000000000u, Big = ulong.MaxValue, Small = 7,
            Due = new DateTime(2024, 5, 6, 7, 8, 9), Widths = new[] { 300, -1, 0 }, Tags = new List<string> { "a", "b" },
            Counts = new List<int> { 1, 2, 3 }, Rows = new List<SortableRow> { new SortableRow { Rank = 3, IsPinned = true, Label = "r3" }, new SortableRow { Rank = 9, Label = "r9" } },
            Layout = new ColumnLayout { Offset = 4, Style = 2, Span = 3 }, Tone = Shade.Light, Mark = 'x', Price = 12.5m,
            Group = new QuoteGroup
            {
                GroupId = Guid.NewGuid(), GroupName = "g", ReferenceId = Guid.NewGuid(), Label = "l", IsNew = true,
                Charges = { new QuoteCharge { ChargeId = Guid.NewGuid(), LineId = Guid.NewGuid(), Amount = 2.5, ChargeCode = "X" } }
            },
            Grades = new List<Grade> { Grade.High, Grade.Low },
            NotSerialized = "dropped"
        };

        /// <summary>
        /// Compares member by member because the record types are compared by reference. Rows are
        /// reduced to strings so that sequence equality applies. The Group flag is checked against
        /// a literal true, and Single requires exactly one charge to come back.
        /// </summary>
        private static void AssertSame(Sheet a, Sheet b)
        {
            Assert.Equal(a.Id, b.Id); Assert.Equal(a.Title, b.Title); Assert.Equal(a.Rev, b.Rev);
            Assert.Equal(a.Ref, b.Ref); Assert.Equal(a.Big, b.Big); Assert.Equal(a.Small, b.Small); Assert.Equal(a.Due, b.Due);
            Assert.Equal(a.Widths, b.Widths); Assert.Equal(a.Tags, b.Tags); Assert.Equal(a.Counts, b.Counts);
            Assert.Equal(a.Rows.Select(r => r.Rank + r.Label + r.IsPinned), b.Rows.Select(r => r.Rank + r.Label + r.IsPinned));
            Assert.Equal(new[] { a.Layout.Offset, a.Layout.Style, a.Layout.Span }, new[] { b.Layout.Offset, b.Layout.Style, b.Layout.Span });
            Assert.Equal(a.Tone, b.Tone); Assert.Equal(a.Mark, b.Mark); Assert.Equal(a.Price, b.Price); Assert.Equal(a.Grades, b.Grades);
            Assert.Equal(new object[] { a.Group.GroupId, a.Group.GroupName, a.Group.ReferenceId, a.Group.Label, true },
                new object[] { b.Group.GroupId, b.Group.GroupName, b.Group.ReferenceId, b.Group.Label, b.Group.IsNew });
            QuoteCharge ca = a.Group.Charges[0], cb = b.Group.Charges.Single();
            Assert.Equal(new object[] { ca.ChargeId, ca.LineId, ca.Amount, ca.ChargeCode }, new object[] { cb.ChargeId, cb.LineId, cb.Amount, cb.ChargeCode });
        }

        // Job 1: an object graph to bytes and back, plain and gzipped.
        [Fact]
        public void ObjectGraphRoundTripsThroughBinarySerializer()
        {
            Sheet sheet = NewSheet();
            // Each pass writes and reads with the same gzip flag. A stream written with one
            // setting is not expected to read back under the other.
            foreach (bool gzip in new[] { false, true })
            {
                byte[] bytes = ObjectSerializer.Serialize(sheet, gzip);
                Sheet back = ObjectSerializer.Deserialize<Sheet>(new MemoryStream(bytes), gzip);
                AssertSame(sheet, back);
                Assert.Null(back.NotSerialized);
            }
            // A plain class numbers its own fields after the ones it inherits.
            Derived d = ObjectSerializer.Deserialize<Derived>(new MemoryStream(ObjectSerializer.Serialize(new Derived { Q0 = 5, P1 = 7 }, false)), false);
            // Only P1 = 7 and Q0 = 5 were set. The expected 0, 7, 5, 0 shows that each value
            // landed in its own slot after the inherited fields.
            Assert.Equal(new[] { 0, 7, 5, 0 }, new[] { d.P0, d.P1, d.Q0, d.Q1 });
        }

        /// <summary>
        /// Each call builds new lists, so one Job can be edited without touching another. Main has
        /// the empty Guid as its id.
        /// </summary>
        private static Job NewJob(Guid id, Part a, Part b) => new Job
        {
            Id = id, Title = "job", Rev = 1, Ref = 5, Done = false, Widths = new[] { 1, 2 },
            Parts = new List<Part> { a, b }, Main = new Part { Id = Guid.Empty, Label = "m", Qty = 1 }
        };

        /// <summary>
        /// Gives each Job its own Part instances, so editing one version's part does not change the
        /// others.
        /// </summary>
        private static Part Copy(Part p) => new Part { Id = p.Id, Label = p.Label, Qty = p.Qty };

        // Job 2: the change between two versions merged into a third copy, with the reader's conflicts.
        [Fact]
        public void DiffOfTwoVersionsMergesIntoThirdWithConflicts()
        {
            Guid id = Guid.NewGuid();
            Part a = new Part { Id = Guid.NewGuid(), Label = "A", Qty = 1 }, b = new Part { Id = Guid.NewGuid(), Label = "B", Qty = 2 };
            Job original = NewJob(id, Copy(a), Copy(b));
            Job edited = NewJob(id, Copy(a), Copy(b));
            // The edits touch every column kind. Rev goes near ushort's limit, Ref goes past the
            // int range, and the nullable bool flips. Widths grows, Due moves, and one note is
            // appended.
            edited.Title = "job 2"; edited.Rev = 65000; edited.Ref = 4000000000u; edited.Done = true; edited.Widths = new[] { 1, 2, 3 };
            edited.Due = new DateTime(2025, 1, 2); edited.Notes.Add("y");
            edited.Parts.RemoveAt(0); edited.Parts[0].Qty = 20;
            Part c = new Part { Id = Guid.NewGuid(), Label = "C", Qty = 3 };
            edited.Parts.Add(c);
            edited.Main.Label = "m2";

            MemoryStream diff = new MemoryStream();
            // DiffObject returns true when it wrote at least one change into the stream.
            Assert.True(edited.GetClassDescriptor().DiffObject(new ArrayComparer(diff), edited, original));
            // Two equal versions leave nothing in the stream.
            MemoryStream none = new MemoryStream();
            // Equal versions return false and write no bytes, which the Length check confirms.
            Assert.False(original.GetClassDescriptor().DiffObject(new ArrayComparer(none), original, NewJob(id, Copy(a), Copy(b))));
            Assert.Equal(0, none.Length);

            // A copy nobody else touched takes every change.
            Job clean = NewJob(id, Copy(a), Copy(b));
            // CompareObject appends conflict text to this string, so it must start empty for the
            // equality checks.
            string message = "";
            // Writing left Position at the end of the stream, so it is rewound before each replay.
            diff.Position = 0;
            clean.GetClassDescriptor().CompareObject(new ObjectReader(diff), clean, ref message);
            Assert.Equal("", message);
            Assert.Equal("job 2", clean.Title); Assert.Equal((ushort)65000, clean.Rev); Assert.Equal(4000000000u, clean.Ref); Assert.True(clean.Done);
            Assert.Equal(new[] { 1, 2, 3 }, clean.Widths); Assert.Equal("m2", clean.Main.Label);
            Assert.Equal(new DateTime(2025, 1, 2), clean.Due); Assert.Equal(new[] { "x", "y" }, clean.Notes);
            // A is gone, B keeps its edited Qty of 20, and C is appended after it.
            Assert.Equal(new[] { "B20", "C3" }, clean.Parts.Select(p => p.Label + p.Qty));

            // A copy where someone else changed the title, the widths and removed B keeps those and reports them.
            Job third = NewJob(id, Copy(a), Copy(b));
            // Each local change collides with the diff. Title, Widths and Notes differ from the
            // original the diff was taken against, and the removed part B was modified in the
            // diff.
            third.Title = "other"; third.Widths = new[] { 1 }; third.Notes.Add("z"); third.Notes.Add("w"); third.Parts.RemoveAt(1);
            message = "";
            diff.Position = 0;
            third.GetClassDescriptor().CompareObject(new ObjectReader(diff), third, ref message);
            // Conflicts are joined with Environment.NewLine and come out in field order, with the
            // list conflict last.
            Assert.Equal(new[]
            {
                "[Value mismatch] The field Title was changed before you saved (verify and redo).",
                "[Value mismatch] The field Widths was changed before you saved (verify and redo).",
                "[Value mismatch] The field Notes was changed before you saved (verify and redo).",
                "[Value mismatch] The data group Parts was removed before you saved (verify and redo).",
            }, message.Split(new[] { Environment.NewLine }, StringSplitOptions.None));
            // Conflicting fields keep the local values, while the non-conflicting Rev change from
            // the diff still applies.
            Assert.Equal("other", third.Title); Assert.Equal(new[] { 1 }, third.Widths); Assert.Equal((ushort)65000, third.Rev);
            // A is removed by the diff and B was already removed locally, so only the added C is
            // left.
            Assert.Equal(new[] { "C3" }, third.Parts.Select(p => p.Label + p.Qty));
            Assert.Equal("m2", third.Main.Label);

            // With tracking on and a DbContext-style context, at any depth below DbContext, the removed
            // part stays in the list, flagged, and the added one goes into the context.
            foreach (StoreContext context in new[] { new JobContext(), new StoreContext() })
            {
                Job tracked = NewJob(id, Copy(a), Copy(b));
                message = "";
                diff.Position = 0;
                // The try/finally resets the static flag even if CompareObject throws, so later
                // tests run with tracking off.
                ClassDescriptor.IsTrackingEnabled = true;
                try { tracked.GetClassDescriptor().CompareObject(new ObjectReader(diff) { DataContext = context }, tracked, ref message); }
                finally { ClassDescriptor.IsTrackingEnabled = false; }
                // With tracking on, A stays in the list with IsRemoved set instead of being taken
                // out, while B and C are not flagged.
                Assert.Equal(new[] { "A True", "B False", "C False" }, tracked.Parts.Select(p => p.Label + " " + p.IsRemoved));
                // The added part is also placed in the context's Parts list.
                Assert.Equal(new[] { "C" }, context.Parts.Select(p => p.Label));
            }
        }

        // Job 2 into a copy whose part list is gone: a part added or all parts removed merge without a crash.
        [Fact]
        public void DiffMergesIntoCopyWithoutTheList()
        {
            Guid id = Guid.NewGuid();
            Part a = new Part { Id = Guid.NewGuid(), Label = "A", Qty = 1 }, b = new Part { Id = Guid.NewGuid(), Label = "B", Qty = 2 };
            Job added = NewJob(id, Copy(a), Copy(b)), emptied = NewJob(id, Copy(a), Copy(b));
            added.Parts.Add(new Part { Id = Guid.NewGuid(), Label = "C", Qty = 3 });
            emptied.Parts.Clear();
            // Indexed by n in loop order. Adding a part into a copy with no list reports a
            // conflict, while removing all parts merges with no message.
            string[] expected = { "[Value mismatch] The data list Parts was removed before you saved (verify and redo).", "" };
            int n = 0;
            foreach (Job edited in new[] { added, emptied })
            {
                MemoryStream diff = new MemoryStream();
                Assert.True(edited.GetClassDescriptor().DiffObject(new ArrayComparer(diff), edited, NewJob(id, Copy(a), Copy(b))));
                Job target = NewJob(id, Copy(a), Copy(b));
                // The target has no list at all. The merge must cope with a null collection for
                // both an insertion and a full removal.
                target.Parts = null;
                string message = "";
                diff.Position = 0;
                ClassDescriptor.IsTrackingEnabled = true;
                try { target.GetClassDescriptor().CompareObject(new ObjectReader(diff) { DataContext = new JobContext() }, target, ref message); }
                finally { ClassDescriptor.IsTrackingEnabled = false; }
                Assert.Equal(expected[n++], message);
                // In both cases the list stays null instead of being created.
                Assert.Null(target.Parts);
            }
        }

        // Job 2 on rows that are not entities: a bundle's changed and added rows are diffed and merged back.
        [Fact]
        public void DiffOfPlainRowListsMergesBack()
        {
            Guid item = Guid.NewGuid(), added = Guid.NewGuid();
            // The factory gives three independent bundles that share one item id and one row, so
            // edits to one do not reach the others.
            Func<QuoteBundle> bundle = () => new QuoteBundle { CurrentItems = { new QuoteItem4 { Id = item } }, TaxLineDetails = new List<SortableRow> { new SortableRow { Label = "old" } } };
            QuoteBundle original = bundle(), edited = bundle(), target = bundle();
            edited.TaxLineDetails[0].Label = "new";
            edited.CurrentItems.Add(new QuoteItem4 { Id = added });

            // The descriptor is taken by type and applied to all three bundles.
            ClassDescriptor descriptor = ClassDescriptor.Get(typeof(QuoteBundle));
            MemoryStream diff = new MemoryStream();
            Assert.True(descriptor.DiffObject(new ArrayComparer(diff), edited, original));
            string message = "";
            diff.Position = 0;
            descriptor.CompareObject(new ObjectReader(diff), target, ref message);
            Assert.Equal("", message);
            Assert.Equal("new", target.TaxLineDetails.Single().Label);
            // The existing item keeps its position and the added one follows it.
            Assert.Equal(new[] { item, added }, target.CurrentItems.Select(i => i.Id));
        }

        /// <summary>
        /// Hidden is a field, not a property, and the JSON test expects it to be left out. Other
        /// lets two instances point at each other.
        /// </summary>
        public class Pair { public string Name { get; set; } public Pair Other { get; set; } public int Hidden; }

        // Job 3: DataConverter passes bytes and strings through, sends objects through GarneVel, JSON keeps references.
        [Fact]
        public void DataConverterPassesThroughAndRoundTrips()
        {
            byte[] raw = { 1, 2, 3 };
            // A byte array passes through as the same instance, not a copy.
            Assert.Same(raw, DataConverter.SerializeToBytes(raw));
            // Strings are encoded as UTF-8; é becomes the two bytes 0xC3 0xA9.
            Assert.Equal(new byte[] { 0xC3, 0xA9 }, DataConverter.SerializeToBytes("é"));
            Assert.Equal("é", DataConverter.Deserialize<string>(new byte[] { 0xC3, 0xA9 }));
            // An empty array decodes to a null string, and an empty stream to a null byte array.
            Assert.Null(DataConverter.Deserialize<string>(new byte[0]));
            Assert.Null(DataConverter.Deserialize<byte[]>(new MemoryStream()));

            // A wire DTO with no attributes: its properties in declaration order, defaults left out.
            ContactInfo contact = new ContactInfo { City = "c", Description = "d", IsActive = true };
            // The exact byte sequence fixes the wire layout. Any change in property order or value
            // encoding fails this check.
            Assert.Equal(new byte[] { 3, 1, (byte)'c', 5, 1, (byte)'d', 6, 1 }, DataConverter.SerializeToBytes(contact));
            // The same flag is passed on both sides. Name was never set and comes back null, so it
            // adds nothing after the last separator.
            ContactInfo contactBack = DataConverter.Deserialize<ContactInfo>(DataConverter.SerializeToBytes(contact, true), true);
            Assert.Equal("c|d|True|", contactBack.City + "|" + contactBack.Description + "|" + contactBack.IsActive + "|" + contactBack.Name);

            Pair p = new Pair { Name = "p", Hidden = 4 };
            // Builds a cycle from p to q and back to p. Plain recursion over this graph would not
            // end.
            p.Other = new Pair { Name = "q", Other = p };
            string json = DataConverter.SerializeToJson(p);
            // The repeated object is written as a $ref marker instead of being serialized again.
            Assert.Contains("\"$ref\":\"1\"", json);
            Assert.DoesNotContain("Hidden", json);
            Pair back = DataConverter.DeserializeFromJson<Pair>(json);
            Assert.Equal("q", back.Other.Name);
            // The cycle is rebuilt with the same instance, not an equal copy.
            Assert.Same(back, back.Other.Other);
            // With the flag set, the expected text has no reference markers and still writes the
            // null Other property.
            Assert.Equal("{\"Name\":\"n\",\"Other\":null}", DataConverter.SerializeToJson(new Pair { Name = "n" }, true));
            Assert.Equal("null", DataConverter.SerializeToJson(null));
        }

        // Job 4: a ZipWriter record read back with ZipReader, with a ranged value's bounds.
        [Fact]
        public void ZipWriterRecordReadsBackWithZipReader()
        {
            // Used only through IRangedSerializable to create the lower and upper bounds and to
            // write them.
            IRangedSerializable ranged = new DynamicUInt16();
            ZipWriter writer = new ZipWriter(true);
            // A new writer reports no data until something is written.
            Assert.False(writer.HasData);
            ((IRangedSerializable)ranged.CreateMinValue()).Write(writer);
            ((IRangedSerializable)ranged.CreateMaxValue()).Write(writer);
            writer.WriteBytes(new byte[300]);
            writer.WriteBytes(null);
            writer.Write("näme");
            writer.WriteLength(16384);
            Assert.True(writer.HasData);

            ZipReader reader = new ZipReader(writer.MemoryBuffer.ToArray());
            // The reader expects a leading Int32 of zero ahead of the written values.
            Assert.Equal(0, reader.ReadInt32());
            DynamicUInt16 min = new DynamicUInt16(), max = new DynamicUInt16();
            ((IRangedSerializable)min).Read(reader);
            ((IRangedSerializable)max).Read(reader);
            // Both bounds read back equal to freshly created ones and compare in order. The upper
            // bound holds 65535.
            Assert.True(min == (DynamicUInt16)ranged.CreateMinValue() && max == (DynamicUInt16)ranged.CreateMaxValue());
            Assert.True(min < max);
            Assert.Equal((ushort)65535, (ushort)max.Value);
            Assert.Equal(300, reader.ReadBytes().Length);
            Assert.Empty(reader.ReadBytes());
            Assert.Equal("näme", reader.ReadString());
            Assert.Equal(16384, reader.ReadLength());
            // After the last read the position equals the length, so nothing extra was written.
            Assert.Equal(reader.BaseStream.Length, reader.BaseStream.Position);
        }

        // Job 5: index entries saved through LetterNode/GuidNode into a NodeStore and found again; the word trie.
        [Fact]
        public void IndexStoreSavesAndFindsEntries()
        {
            // A new Guid in the name keeps this run's files apart from any other run.
            string folder = Path.Combine(Path.GetTempPath(), "ixstore" + Guid.NewGuid().ToString("N"));
            try
            {
                string name = "widget";
                // The symbol bucket comes from the whole name and the letter bucket from its
                // second character. Together they pick the LetterNode that holds the entries.
                int symbolIndex = SymbolNode.GetSymbolIndex(name);
                char symbol = SymbolNode.SymbolAlphabet[symbolIndex];
                int letterIndex = LetterNode.Alphabet.IndexOf(name[1]);
                Guid id = Guid.NewGuid(), other = Guid.NewGuid();

                NodeStore store = new FolderNodeStore(folder);
                LetterNode letter = store.SymbolTable[symbolIndex].Children[letterIndex];
                // The bucket is loaded before entries are added to it and saved afterwards with
                // the same symbol.
                letter.Load(store, symbol, null);
                GuidNode node = new GuidNode(id, TSType.Item);
                node.Children.Add(new CategoryEntry("Tools"));
                node.Children.Add(new CategoryEntry("Hand tools"));
                // InsertSorted keeps Nodes ordered by the default GuidNode comparer as each entry
                // goes in.
                CollectionHelper.InsertSorted(letter.Nodes, node, Comparer<GuidNode>.Default);
                CollectionHelper.InsertSorted(letter.Nodes, new GuidNode(other, TSType.Group), Comparer<GuidNode>.Default);
                letter.NeedsSave = true;
                // NeedsSave is set just before Save, and the store then reports IsModified.
                letter.Save(store, symbol, null);
                Assert.True(store.IsModified);

                // A second store on the same folder can only see what was written to disk.
                NodeStore reopened = new FolderNodeStore(folder);
                // Children come back in the order they were added. The same id looked up with
                // TSType.Group finds nothing, so a lookup matches on type as well as id.
                Assert.Equal(new[] { "Tools", "Hand tools" }, reopened.LoadChildren(null, symbolIndex, symbol, letterIndex, id, TSType.Item).Select(c => c.Category));
                Assert.Empty(reopened.LoadChildren(null, symbolIndex, symbol, letterIndex, id, TSType.Group));

                // An emptied bucket removes its stored block.
                LetterNode again = reopened.SymbolTable[symbolIndex].Children[letterIndex];
                again.Nodes.Clear();
                again.NeedsSave = true;
                again.Save(reopened, symbol, null);
                // A fresh store is used again, so the empty result comes from disk and not from
                // memory.
                Assert.Empty(new FolderNodeStore(folder).LoadChildren(null, symbolIndex, symbol, letterIndex, id, TSType.Item));
            }
            finally
            {
                // Deletes the folder even when an assertion fails.
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }

            // Carriage returns are stripped so the expected text does not depend on the platform's
            // line endings. The inputs carry leading and trailing spaces on purpose.
            Assert.Equal("3|C\nA\nR~T\n", TextJoiner.BuildIndex(new[] { " car", "ca", "cat " }).Replace("\r", ""));
        }
    }
}
