/*
 * Serializes string lists into '|'-delimited text: Join concatenates the items as given, while
 * BuildIndex normalizes entries to trimmed uppercase, counts them and has BuildTrie encode them as
 * a breadth-first prefix tree, one output line per character depth. Each vertex at a level is a
 * map from the next character to the words that still share the prefix read so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GalriVan
{
    public class TextJoiner
    {
        /// <summary>
        /// The items in list order, separated by '|' as BuildIndex separates its entries; a null
        /// item counts as empty.
        /// </summary>
        public static string Join(IEnumerable<string> items)
        {
            return string.Join("|", items);
        }

        public static string BuildIndex(IEnumerable<string> items)
        {
            // A null sequence yields "0" with no separator, while an empty one reaches BuildTrie
            // with maxLength 0 and yields "0|".
            if (items == null)
                return "0";

            Dictionary<char, List<string>> firstcharMap = new Dictionary<char, List<string>>();
            int maxLength = 0;
            int count = 0;

            foreach (var str in items)
            {
                // Entries are compared after normalizing, so " ab" and "AB" land in the same
                // branch; duplicates still each add to count.
                string s = str.Trim().ToUpper(); //make them all uppercase, if match is case insensitive
                if (s.Length == 0)
                    continue;

                count++;

                if (s.Length > maxLength)
                    maxLength = s.Length;

                if (!firstcharMap.ContainsKey(s[0]))
                    firstcharMap[s[0]] = new List<string>() { s };
                else
                    firstcharMap[s[0]].Add(s);
            }

            string trie = BuildTrie(maxLength, firstcharMap);

            return count + "|" + trie;
        }

        /// <summary>
        /// For the single word "cat" this emits a tab, "CAT" and a newline, then stops; for "ab"
        /// and "ac" it emits "A" and "BC" on two lines.
        /// </summary>
        private static string BuildTrie(int maxLength, Dictionary<char, List<string>> firstCharMap)
        {
            var sb = new StringBuilder();
            var s1 = new List<Dictionary<char, List<string>>>();
            
            s1.Add(firstCharMap);

            for (int i = 1; i <= maxLength; i++)
            {
                var s2 = new List<Dictionary<char, List<string>>>();
                
                foreach (var vertex in s1)
                {
                    // A vertex holding one word collapses the rest of that word into the line,
                    // starting at index i-1, the character this depth stands for.
                    if (vertex.Count == 1 && vertex.Values.First().Count == 1) //no branching (i.e. only one char/state for next edge), and it's a word
                    {
                        sb.Append('\t'); // use tab character (0x09) to signify no branching
                        sb.Append(vertex.Values.First()[0].Substring(i - 1));
                        sb.Append('|');
                        continue;
                    }
                    else //need to branch
                    {
                        char[] edges = new char[vertex.Count()];
                        vertex.Keys.CopyTo(edges, 0);

                        sb.Append(edges);
                        sb.Append('|');

                        foreach (var edge in edges)
                        {
                            var newVertex = new Dictionary<char, List<string>>();

                            foreach (var word in vertex[edge])
                            {
                                char label;

                                // A word ending here becomes a '~' edge with an empty list, so the
                                // next depth, if any, prints '~' but never expands it further.
                                if (word.Length <= i)
                                {
                                    label = '~';
                                    if (!newVertex.ContainsKey(label))
                                        newVertex[label] = new List<string>();
                                }
                                else
                                {
                                    label = word[i];
                                    if (!newVertex.ContainsKey(label))
                                        newVertex[label] = new List<string>() { word };
                                    else
                                        newVertex[label].Add(word);
                                }
                            }

                            if (newVertex.Count > 0)
                                s2.Add(newVertex);
                        }

                    }
                }

                // Turns the last '|' of this depth into the line break.
                if (sb[sb.Length - 1] == '|')
                    sb[sb.Length - 1] = '\n'; // replace '|' with newline 
                else
                    sb.Append('\n'); // new depth = new line

                s1 = s2;
                // Stops before maxLength once every branch has collapsed or ended.
                if (s1.Count == 0)
                    break;
            }

            return sb.ToString();
        }
    }
}
