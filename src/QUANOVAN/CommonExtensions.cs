using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace QUANOVAN
{
    public static class CommonExtensions
    {
        /// <summary>
        /// Returns a maximum of the left characters in a string
        /// </summary>
        public static string Left(this string text, int count)
        {
            // A negative count makes Substring throw, and a null text throws
            // NullReferenceException. A count past the length returns the whole string.
            return text.Substring(0, Math.Min(text.Length, count));
        }

        /// <summary>
        /// Returns a maximum of the right characters in a string
        /// </summary>
        public static string Right(this string text, int count)
        {
            // A count of 0 returns ""; a negative count reaches Substring and throws.
            if (text.Length <= count) return text;
            return text.Substring(text.Length - count, count);
        }

        /// <summary>
        /// Indicates if a string is null or contains no characters (after removing whitespace)
        /// </summary>
        public static bool IsNullOrBlank(this string text)
        {
            if (text == null) return true;
            return string.IsNullOrEmpty(text.Trim());
        }

        /// <summary>
        /// Returns the string within an auto-created text element.
        /// A NULL string will return ""
        /// </summary>
        public static string WrapInTextTag(this string text)
        {
            // Null yields "" rather than an empty tag. The text is not XML-escaped, so any markup
            // in it becomes part of the element.
            if (text == null) return "";
            return "<text>" + text + "</text>";
        }

        /// <summary>
        /// Parses the string into a primitive type
        /// </summary>
        /// <param name="text">The string to parse</param>
        /// <param name="variable">The variable into which to parse</param>
        /// <returns>Returns a flag indicating if the value was parsed</returns>
        public static bool TryParseNumber<T>(this string text, out T variable)
        {
            // Variable must be a primitive
            if (typeof(T).IsPrimitive == false && typeof(T).FullName != "System.Decimal")
            {
                // Decimal is allowed explicitly because it is not a primitive type.
                throw new ArgumentException("'variable' must only be a primitive type");
            }

            // Make the parse
            if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal parsed) == false)
            {
                // NumberStyles.Number with the invariant culture accepts "1,234.5" and a leading
                // sign, but rejects exponents such as "1e3" and currency symbols.
                variable = default;
                return false;
            }

            // Convert the parse to the type
            try
            {
                variable = (T)Convert.ChangeType(parsed, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (OverflowException)
            {
                // A value outside the target range is not a number of that type.
                variable = default;
                return false;
            }
            // The decimal is converted with Convert rounding, to the nearest even integer, so
            // "2.5" gives 2 and "3.5" gives 4.
            return true;
        }

        /// <summary>
        /// Tells if an enum value is defined, or is a combination of values of a flags enum
        /// </summary>
        public static bool IsValidEnumValue(this Enum value)
        {
            var flagsDefined = Enum.IsDefined(value.GetType(), value);
            if (flagsDefined == false)
            {
                if (value.GetType().GetCustomAttributes(typeof(FlagsAttribute), false) is FlagsAttribute[] flags && flags.Length > 0)
                {
                    // A flags combination of defined members formats as "A, B". A value with
                    // undefined bits formats as a plain number with no comma, so it is rejected.
                    return value.ToString().Contains(",");
                }
            }
            return flagsDefined;
        }

        /// <summary>
        /// Tells if an flag enum contains the indicated flag
        /// </summary>
        public static bool ContainsAllFlags(this Enum value, Enum flag)
        {
            // Must both be valid enum values
            if (value.IsValidEnumValue() == false) return false;
            // Zero passes only when the enum defines a member for it, and then any valid value
            // contains it, since x & 0 == 0.
            if (flag.IsValidEnumValue() == false) return false;

            // Types must be the same
            if (value.GetType() != flag.GetType()) return false;

            // Prepare int values
            int vWhole = (int)Enum.Parse(value.GetType(), value.ToString(), true);
            // The (int) unboxing only succeeds for enums whose underlying type is int; other
            // underlying types throw InvalidCastException.
            int vPart = (int)Enum.Parse(flag.GetType(), flag.ToString(), true);

            // Return if contains
            return (vWhole & vPart) == vPart;
        }

        /// <summary>
        /// Returns the first instance with a LocalName of the specified parameter.
        /// </summary>
        public static XmlAttributeInfo FindAttribute(this XmlReader reader, string localName)
        {
            return reader.FindAttribute(localName, false);
        }

        /// <summary>
        /// Returns the first instance with a LocalName of the specified parameter.
        /// </summary>
        /// <param name="reader">The reader to extract the attributes from</param>
        /// <param name="localName">The LocalName for which to find a matching attribute</param>
        /// <param name="moveToEndElement">Flag indicating if the reader should be moved to the end element for the specified attributes element</param>
        /// <returns>The matching attribute</returns>
        public static XmlAttributeInfo FindAttribute(this XmlReader reader, string localName, bool moveToEndElement)
        {
            // Store the current name of the element for later use
            var elementName = reader.Name;

            // If the parameter indicates we should move to the end element, but we are on an empty element, then turn off the flag
            if (moveToEndElement && reader.IsEmptyElement) moveToEndElement = false;

            // Iterate over the available attributes
            foreach (var attribute in reader.GetAttributes())
            {
                // We found the matching attribute, and now we should move to the end
                if (attribute.LocalName == localName)
                {
                    // This stops at the first end element with the stored name, or at the end of
                    // the stream if none is found.
                    if (moveToEndElement) while (reader.Read() && (reader.Name != elementName || reader.NodeType != XmlNodeType.EndElement)) { }
                    return attribute;
                }
            }

            // If the parameter indicates we should move to the end element, we should still move to the end, even though the attribute wasn't found
            if (moveToEndElement) while (reader.Read() && (reader.Name != elementName || reader.NodeType != XmlNodeType.EndElement)) { }

            // No attribute found
            return null;
        }

        /// <summary>
        /// Returns an enumerable of the attributes of the current node
        /// </summary>
        public static IEnumerable<XmlAttributeInfo> GetAttributes(this XmlReader reader)
        {
            var records = new List<XmlAttributeInfo>();

            // If this node has no attributes, there's nothing to be returned
            if (reader.HasAttributes == false) return records;

            // Move to the first attribute and iterate over the set
            reader.MoveToFirstAttribute();
            // On return the reader stays on the last attribute, not on the element. Callers that
            // need element properties must call MoveToElement.
            records.Add(ReadAttribute(reader));
            while (reader.MoveToNextAttribute()) records.Add(ReadAttribute(reader));

            // Done
            return records;
        }

        private static XmlAttributeInfo ReadAttribute(XmlReader reader)
        {
            var pair = new XmlAttributeInfo();
            pair.Name = reader.Name;
            pair.LocalName = reader.LocalName;
            pair.Prefix = reader.Prefix;
            pair.HasValue = reader.HasValue;
            if (pair.HasValue)
            {
                pair.Value = reader.Value;
            }
            else
            {
                // An attribute without a value is stored as "", never null.
                pair.Value = "";
            }

            return pair;
        }

        public static T ParseEnum<T>(string value)
        {
            // Matching ignores case and also accepts numeric strings. An unknown name throws
            // ArgumentException, and a null value throws ArgumentNullException.
            return (T)Enum.Parse(typeof(T), value, true);
        }

    }
}
