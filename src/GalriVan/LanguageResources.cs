/*
 * Implements ILanguageResources with fixed string constants: each public property returns a
 * literal, and the explicit interface members forward to those properties, so callers through the
 * interface and through the class get the same values.
 */
using System.IO;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.ComponentModel;

namespace GalriVan
{
    public class LanguageResources : ILanguageResources
    {
        /// <summary>
        /// Space-separated lowercase English words; Code and Path use the same space-separated
        /// form, while Description, Url and Label are unseparated runs of characters.
        /// </summary>
        public string Name { get { return "the of to in and a for was is that on at he with by be it an as his i you yes this but well have or"; } }
        public string Description { get { return "!@#^&*()\\[]{}|<>?`~=+"; } }
        public string Url { get { return "_,.:;"; } }
        public string Label { get { return "\"'-%"; } }
        public string Code { get { return "volts amps kw ph aff ach"; } }
        public string Path { get { return "s 's en er ers ing ed"; } }
        string ILanguageResources.Name { get { return Name; } }
        string ILanguageResources.Code { get { return Code; } }
        string ILanguageResources.Description { get { return Description; } }
        string ILanguageResources.Url { get { return Url; } }
        string ILanguageResources.Label { get { return Label; } }
        string ILanguageResources.Path { get { return Path; } }
    }
}
