/*
 * Reads a text file of "left op right" lines, turns each operand into a boxed value, and applies
 * the named operator through the comparison operators that Boxed inherits from DynamicComparable.
 * Each line is printed with its true or false result.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GalriVan;

namespace Example
{
    /// <summary>
    /// Reads "left op right" lines and compares the boxed values with GalriVan.DynamicComparable.
    /// A number with a dot is a double, one ending in m a decimal, a quoted text a string.
    /// </summary>
    internal static class Program
    {
        private class Boxed : DynamicComparable
        {
            public override dynamic Value { get; set; }
        }

        /// <summary>
        /// The checks run in order, so "1.5m" becomes decimal 1.5 because the m suffix is tested
        /// before the dot. Trim removes quotes from both ends.
        /// </summary>
        private static Boxed Parse(string text)
        {
            if (text.StartsWith("\"")) return new Boxed { Value = text.Trim('"') };
            if (text.EndsWith("m")) return new Boxed { Value = decimal.Parse(text.TrimEnd('m'), CultureInfo.InvariantCulture) };
            if (text.Contains(".")) return new Boxed { Value = double.Parse(text, CultureInfo.InvariantCulture) };
            return new Boxed { Value = int.Parse(text, CultureInfo.InvariantCulture) };
        }

        private static int Main(string[] args)
        {
            // With no argument, values.txt beside the executable is read.
            string file = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "values.txt");
            // Blank and whitespace-only lines are skipped.
            foreach (string line in File.ReadAllLines(file).Where(l => l.Trim().Length > 0))
            {
                // Splitting on single spaces means the operator and each operand must be one
                // space-free token.
                string[] parts = line.Split(' ');
                Boxed left = Parse(parts[0]), right = Parse(parts[2]);
                bool result;
                switch (parts[1])
                {
                    case "<": result = left < right; break;
                    case "<=": result = left <= right; break;
                    case ">": result = left > right; break;
                    case ">=": result = left >= right; break;
                    case "==": result = left == right; break;
                    // Any operator other than the five above is treated as "!=".
                    default: result = left != right; break;
                }
                Console.WriteLine(line + " : " + result);
            }
            return 0;
        }
    }
}
