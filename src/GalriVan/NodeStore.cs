/*
 * Stores per-GUID category lists in on-disk blocks addressed by a symbol character and a letter
 * character. A NodeStore holds a table of SymbolNodes, one per SymbolAlphabet character, and each
 * SymbolNode holds one LetterNode per Alphabet character. LoadChildren picks a LetterNode by
 * position and asks it for the children of an id and kind. A LetterNode reads its block through
 * ReadBlock on first use, and Save writes it back through WriteBlock only when NeedsSave is set. A
 * block holds a version word, a node count, then each GuidNode's Guid bytes, kind byte and
 * CategoryEntry list.
 */
using System;
using System.Collections.Generic;

namespace GalriVan
{
    // This file contains the InternalTypes which are neede for InQuery.

    public class GuidNode : IComparable<GuidNode>
    {

        // Guid of the current index entry.
        public System.Guid Id;

        public TSType Kind;

        // This is actually the Category part of the name path within the VName.
        public List<CategoryEntry> Children = new List<CategoryEntry>();

        public GuidNode(Guid id, TSType kind)
        {
            Id = id;
            Kind = kind;
        }

        /// <summary>
        /// Layout is 16 Guid bytes, one Kind byte, a child count, then each child; Read must
        /// consume the fields in this same order.
        /// </summary>
        public void WriteTo(BlockWriter writer)
        {
            writer.Write(Id.ToByteArray());
            writer.Write((byte)Kind);

            writer.WriteCount(Children.Count);

            // These are written out in the order they are stored in the structure.
            foreach(CategoryEntry thisVV in Children)
            {
                thisVV.WriteTo(writer);
            }
        }

        /// <summary>
        /// Mirrors WriteTo, reading exactly 16 bytes for the Guid, which is the length ToByteArray
        /// produces.
        /// </summary>
        public static GuidNode Read(
            BlockReader reader)
        {
            GuidNode newMatch = new GuidNode(
                new Guid(reader.ReadBytes(16)),
                (TSType)reader.ReadByte());

            int nCat = reader.ReadCount();

            for(int l=0; l<nCat; l++)
            {
                newMatch.Children.Add(
                    CategoryEntry.Read(reader));
            }

            return newMatch;
        }

        /// <summary>
        /// Orders by Id and then by Kind, so two nodes compare equal only when both match;
        /// FindChildren relies on this when it searches with a probe node.
        /// </summary>
        int IComparable<GuidNode>.CompareTo(GuidNode other)
        {
            int nCmp = Id.CompareTo(other.Id);

            if (nCmp == 0)
            {
                nCmp = Kind.CompareTo(other.Kind);
            }

            return nCmp;
        }
    }

    public class LetterNode : IComparable<LetterNode>
    {
        public char Letter;

        public List<GuidNode> Nodes;


        // Identifies whether changes to the entry
        // need to be queued.
        // This enables us to bundle small changes
        // into a single block to store on disk.
        public bool NeedsSave;

        /// <summary>
        /// Once set, later Load calls return at once without reading the block again.
        /// </summary>
        public bool IsLoaded;

        public LetterNode(
            char letter)
        {
            Letter = letter;
        }

        /// <summary>
        /// Returns at once unless NeedsSave is set. With no nodes, data stays null and WriteBlock
        /// receives null, which blanks the stored entry. NeedsSave is cleared only after WriteBlock
        /// returns.
        /// </summary>
        public void Save(
            NodeStore store,
            char symbol,
            object context)
        {
            if (NeedsSave == false)
            {
                return;
            }

            byte[] data = null;

            // If there are no entries then blank it
            // and don't store anything.
            if (CollectionHelper.IsNullOrEmpty<GuidNode>(Nodes) == false)
            {
                BlockWriter writer = new BlockWriter();

                // Version to enable us to upgrade later.
                writer.Write((uint)0);

                writer.WriteCount(Nodes.Count);

                foreach (GuidNode thisPrefix in Nodes)
                {
                    thisPrefix.WriteTo(writer);
                }

                data = writer.ToArray(true);
            }

            store.WriteBlock(
                context,
                Letter,
                symbol,
                data);

            NeedsSave = false;
        }


        /// <summary>
        /// Loads the block if needed, then searches with a probe GuidNode built from id and kind.
        /// When found, the node's own Children list is returned, so edits to it change the
        /// in-memory entry but do not set NeedsSave; when absent, a fresh list unconnected to any
        /// entry is returned.
        /// </summary>
        public List<CategoryEntry> FindChildren(
            NodeStore store,
            char symbol,
            object context,
            Guid id,
            TSType kind)
        {
            Load(
                store,
                symbol,
                context);

            GuidNode match = new GuidNode(
                id,
                kind);

            match =
                CollectionHelper.Find<GuidNode>(Nodes, match);

            if (match == null)
            {
                // No matches for this Guid Type with this prefix, so
                // return an empty set.
                return new List<CategoryEntry>();
            }

            return match.Children;
        }

        /// <summary>
        /// IsLoaded is set and Nodes reset before reading, so a missing or empty block leaves an
        /// empty list rather than null. Returns true only when a block was actually parsed, and
        /// false when already loaded or when there is no data.
        /// </summary>
        public bool Load(
            NodeStore store,
            char symbol,
            object context)
        {
            if (IsLoaded)
            {
                return false;
            }

            IsLoaded = true;
            NeedsSave = false;

            Nodes = new List<GuidNode>();

            byte[] data = store.ReadBlock(
                context,
                Letter,
                symbol);

            if (Arrays.IsNullOrEmpty<byte>(data) == true)
                return false;

            BlockReader reader = new BlockReader(
                data,
                true);

            // Skips the version word; its value is not checked.
            reader.ReadUInt32();

            int nPrefix = reader.ReadCount();

            for (int k = 0; k < nPrefix; k++)
            {
                Nodes.Add(
                    GuidNode.Read(reader));
            }

            return true;
        }

        /// <summary>
        /// Creates one LetterNode per Alphabet character in that order, so a letterIndex passed to
        /// LoadChildren is a position in Alphabet. The parent argument is not used.
        /// </summary>
        public static List<LetterNode> CreateLetters(
            SymbolNode parent)
        {
            List<LetterNode> result = new List<LetterNode>();

            foreach (char thischar in Alphabet)
            {
                result.Add(
                    new LetterNode(thischar));
            }

            return result;
        }

        int IComparable<LetterNode>.CompareTo(LetterNode other)
        {
            return Letter.CompareTo(other.Letter);
        }

        public static string Alphabet = "$acdefghijklmnopqrstuvwxyz";
    }
    public class SymbolNode : IComparable<SymbolNode>
    {
        public char Symbol;

        public List<LetterNode> Children = new List<LetterNode>();

        public SymbolNode(
            char symbol)
        {
            Symbol = symbol;
            Children =
                LetterNode.CreateLetters(this);
        }

        /// <summary>
        /// Each get builds a new list of new nodes, so every NodeStore gets its own table from its
        /// field initializer.
        /// </summary>
        public static List<SymbolNode> AllSymbols
        {
            get
            {
                List<SymbolNode> result = new List<SymbolNode>();

                foreach (char thisChar in SymbolAlphabet)
                {
                    result.Add(
                        new SymbolNode(thisChar));
                }

                return result;
            }
        }
        /// <summary>
        /// Returns -1 for a null or empty name or a leading space; otherwise the position of the
        /// first character in SymbolAlphabet. The match is case-sensitive: "apple" gives 11 for
        /// 'a', while "Apple" gives 0, because 'A' is not found and falls back to the '$' slot.
        /// </summary>
        public static int GetSymbolIndex(string name)
        {
            if (StringHelper.IsNullOrEmpty(name) == true ||
                name[0] == ' ')
            {
                // First letter can't be a space.
                return -1;
            }

            char symbol = name[0];

            // Characters that are not in the alphabet
            // share the 0th entry.
            int result = SymbolAlphabet.IndexOf(symbol);
            if (result < 0)
                result = 0;

            return result;
        }

        int IComparable<SymbolNode>.CompareTo(SymbolNode other)
        {
            return Symbol.CompareTo(other.Symbol);
        }



        public static string SymbolAlphabet = "$0123456789abcdefghijklmnopqrstuvwxyz";
    }

    public abstract class NodeStore
    {
        // Provides the data storage mechanism for the global indexes to store some information.

        public bool IsModified;

        public char RootLetter;

        public long Revision;

        /// <summary>
        /// Receives null data when the entry has no nodes, meaning the block for this letter and
        /// symbol should be blanked.
        /// </summary>
        public abstract void WriteBlock(
            object context,
            char letter,
            char symbol,
            byte[] data);

        /// <summary>
        /// A null or empty result is treated by Load as an entry with no nodes.
        /// </summary>
        public abstract byte[] ReadBlock(
            object context,
            char letter,
            char symbol);

        public int Cursor = -1;


        /// <summary>
        /// Indexed by the result of GetSymbolIndex, one SymbolNode per SymbolAlphabet character.
        /// </summary>
        public List<SymbolNode> SymbolTable = SymbolNode.AllSymbols;

        public NodeStore()
        {
        }

        /// <summary>
        /// symbolIndex and letterIndex select nodes by position, while the symbol char is passed on
        /// separately for block addressing. An index of -1 from GetSymbolIndex, or any out-of-range
        /// index, makes the List indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public List<CategoryEntry> LoadChildren(
            object context,
            int symbolIndex,
            char symbol,
            int letterIndex,
            System.Guid id,
            TSType kind)
        {
            return
                SymbolTable[symbolIndex].Children[letterIndex].
                FindChildren(
                    this,
                    symbol,
                    context,
                    id,
                    kind);
        }
    }

    public class KeyedItem : IComparable<KeyedItem>
    {

        public string Name;

        public int StartIndex;
        public int Offset;
        public byte[] Data;

        public KeyedItem()
        {
        }

        /// <summary>
        /// Orders by Name using string.CompareTo, which is culture-sensitive; a null Name on this
        /// item throws NullReferenceException.
        /// </summary>
        int IComparable<KeyedItem>.CompareTo(KeyedItem other)
        {
            return Name.CompareTo(other.Name);
        }
    }
}
