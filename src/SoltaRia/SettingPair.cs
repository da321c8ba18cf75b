/*
 * Holds one keyed setting value with its order, level and category. ToString renders it as
 * "Key=Value" text.
 */
using System.Xml.Serialization;

namespace SoltaRia
{
    public class SettingPair
    {
        public string Key { get; set; }

        public string Value { get; set; }

        public int Order { get; set; }

        public int Level { get; set; }

        public string Category { get; set; }

        public override string ToString()
        {
            string text = "";
            text += Key + "=" + Value;
            // "=Level" is appended only when Level is 0 or more. A new pair starts at 0, so it
            // prints "A=B=0"; at Level -1 it prints "A=B".
            if (Level > -1)
            {
                text += "=" + Level;
            }
            return text;
        }
    }
}
