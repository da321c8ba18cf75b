/*
 * Holds company-wide settings whose lookup maps are stored as single strings of "key|value" lines
 * joined by Environment.NewLine. Each Set method flattens a KeyedFlags<string> into that text, and
 * the matching reader parses it back. The manufacturer map keeps only the entries that differ from
 * the shared built-in AQMfrMap. MapManufacturers then lays those overrides over a fresh copy of
 * the built-in map. UserFieldLabels is plain multi-line text that GetUserFieldLabels splits into
 * one label per line.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using GalriVan;

namespace SoltaRia
{
    /// <summary>
    /// This class contains the system administration settings.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class CompanySettings : XMLSettings
    {
        public bool UserFieldLabelsUpdate;

        [XmlElement]
        public double ItemCustomerMarkup { get; set; }

        [XmlElement]
        public bool ShowNet { get; set; }

        [XmlElement]
        public bool ShowCost { get; set; }

        [XmlElement]
        public string UserFieldLabels { get; set; }

        /// <summary>
        /// Returns an empty list for null text. Otherwise each '\n' ends a label and the last
        /// segment is always added. For example, "A\r\nB\n" gives ["A", "B", ""], and an empty
        /// string gives [""].
        /// </summary>
        public List<string> GetUserFieldLabels()
        {
            List<string> output = new List<string>();
            if (UserFieldLabels == null)
            {
                return output;
            }
            StringBuilder temp = new StringBuilder();
            foreach (char c in UserFieldLabels)
            {
                switch (c)
                {
                    // Every carriage return is dropped wherever it appears, so "\r\n" and "\n"
                    // line endings give the same labels.
                    case '\r':
                        continue;
                    case '\n':
                        output.Add(temp.ToString());
                        temp = new StringBuilder();
                        break;
                    default:
                        temp.Append(c);
                        break;
                }
            }
            output.Add(temp.ToString());
            return output;
        }

        [XmlElement]
        public string MapA { get; set; }

        [XmlElement]
        public string MapB { get; set; }

        [XmlElement]
        public string MapC { get; set; }

        [XmlElement]
        public string MapATitle { get; set; }

        [XmlElement]
        public string MapBTitle { get; set; }

        [XmlElement]
        public string MapCTitle { get; set; }

        [XmlElement]
        public string MapCategories { get; set; }

        [XmlElement]
        public string MapUserManufacturers { get; set; }

        [XmlElement]
        public string MapMfrScheduleNames { get; set; }

        /// <summary>
        /// Reading the text back with RenameCategories keeps a pair only if its key holds no '|'
        /// and neither part holds a line break. A '|' inside a value survives, because the reader
        /// splits at the first '|'.
        /// </summary>
        public void SetRenameCategories(KeyedFlags<string> categories)
        {
            List<string> temp = new List<string>();
            foreach (var e in categories)
            {
                temp.Add(e.Key + "|" + e.Value);
            }
            MapCategories = string.Join(Environment.NewLine, temp.ToArray());
        }

        /// <summary>
        /// Tests the trimmed text, whereas RenameCategories tests MapCategories untrimmed.
        /// </summary>
        public bool HasRenameCategories()
        {
            return !StringHelper.IsEmpty(StringHelper.Trim(MapCategories));
        }

        public KeyedFlags<string> RenameCategories()
        {
            KeyedFlags<string> output = new KeyedFlags<string>();
            if (StringHelper.IsEmpty(MapCategories))
            {
                return output;
            }
            // Each character of Environment.NewLine acts as a separator on its own, and
            // RemoveEmptyEntries drops the blank pieces. So "a|x\r\n\r\nb|y" yields just "a|x" and
            // "b|y".
            foreach (string line in MapCategories.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
            {
                int i = line.IndexOf("|");
                // Requires i > 0, so lines with no '|' or with an empty key are skipped. "a|b|c"
                // maps key "a" to "b|c".
                if (i > 0)
                {
                    output[line.Substring(0, i)] = line.Substring(i + 1);
                }
            }
            return output;
        }

        public void SetMfrScheduleNames(KeyedFlags<string> scheduleNames)
        {
            List<string> temp = new List<string>();
            foreach (var e in scheduleNames)
            {
                temp.Add(e.Key + "|" + e.Value);
            }
            MapMfrScheduleNames = string.Join(Environment.NewLine, temp.ToArray());
        }

        /// <summary>
        /// Parses MapMfrScheduleNames in the same "key|value" line format that SetMfrScheduleNames
        /// writes.
        /// </summary>
        public KeyedFlags<string> MfrScheduleNames()
        {
            KeyedFlags<string> output = new KeyedFlags<string>();
            if (StringHelper.IsEmpty(MapMfrScheduleNames))
            {
                return output;
            }
            foreach (string line in MapMfrScheduleNames.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
            {
                int i = line.IndexOf("|");
                if (i > 0)
                {
                    output[line.Substring(0, i)] = line.Substring(i + 1);
                }
            }
            return output;
        }

        /// <summary>
        /// Loaded once, when the class is first initialized, and shared by every instance. An
        /// exception from LoadManufacturers would surface as a TypeInitializationException.
        /// </summary>
        public static KeyedFlags<string> AQMfrMap = ManufacturerCodes.LoadManufacturers();

        /// <summary>
        /// Keeps only keys that exist in AQMfrMap and whose value differs, ignoring case under the
        /// current culture; other keys are dropped. If built-in "X" maps to "Alpha", passing
        /// "X"→"ALPHA" stores nothing, while "X"→"Beta" stores "X|Beta".
        /// </summary>
        public void SetMapManufacturers(KeyedFlags<string> manufacturers)
        {
            List<string> temp = new List<string>();
            foreach (var e in manufacturers)
            {
                if (AQMfrMap.ContainsKey(e.Key) && !AQMfrMap[e.Key].Equals(e.Value, StringComparison.CurrentCultureIgnoreCase))
                {
                    temp.Add(e.Key + "|" + e.Value);
                }
            }
            // With no overrides the text becomes empty, and MapManufacturers then returns only the
            // built-in copy.
            if (temp.Count == 0)
            {
                MapUserManufacturers = "";
            }
            else
            {
                MapUserManufacturers = string.Join(Environment.NewLine, temp.ToArray());
            }
        }

        public KeyedFlags<string> MapManufacturers()
        {
            // A copy of the shared built-in map, so the overrides below do not change AQMfrMap.
            KeyedFlags<string> output = new KeyedFlags<string>();
            foreach (var e in AQMfrMap) output[e.Key] = e.Value;
            if (StringHelper.IsEmpty(MapUserManufacturers))
            {
                return output;
            }
            // Parsed like the other maps. Each valid override line replaces the built-in value for
            // its key.
            foreach (string line in MapUserManufacturers.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
            {
                int i = line.IndexOf("|");
                if (i > 0)
                {
                    output[line.Substring(0, i)] = line.Substring(i + 1);
                }
            }
            return output;
        }

        /// <summary>
        /// Takes the local time at the moment the object is constructed.
        /// </summary>
        public DateTime CreatedOn = DateTime.Now;
    }
}
