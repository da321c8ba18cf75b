/*
 * Name/value pair built from text that may be quoted; the constructor unquotes both parts, while
 * Label, IsRequired and IsOptional ride along as flags. Equality, hashing and ToString use only
 * Name and Value, so two pairs that differ only in their flags or Label are equal.
 */
using System;


namespace SoltaRia
{
    public class QuotedPair
    {
        #region Private Variables
        private string _name;
        private string _value;
        private bool _isOptional;
        public string Label;
        // Constructors
        public QuotedPair() { }
        /// <summary>
        /// Values built here are never null, because Unquote maps null to "". The parameterless
        /// constructor leaves Name and Value null.
        /// </summary>
        public QuotedPair(string name, string value, bool isRequired = false, bool isOptional = false)
        {
            Name = Unquote(name);
            Value = Unquote(value);
            IsOptional = isOptional;
            IsRequired = isRequired;
        } // Constructor
        private string Unquote(string text)
        {
            // Trims, strips one pair of enclosing quotes, then turns doubled quotes into single
            // ones. For example, `"say ""hi"""` becomes `say ""hi""` and then `say "hi"`. A lone
            // `"` has length 1 and is kept.
            string result = (text??"").Trim();
            if (result.Length > 1 && result.StartsWith("\"") && result.EndsWith("\"")) 
                result = result.Substring(1, result.Length-2);
            return result.Replace("\"\"", "\"");
        }
        #endregion
        #region Access
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                }
            }
        }
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
        public bool IsOptional
        {
            get { return _isOptional; }
            set { _isOptional = value; }
        }
        #endregion
        #region Methods
        // Overrides
        public override bool Equals(object obj) 
        {
            if (!(obj is QuotedPair))
                return false;
            // Throws if either Name is null. GetHashCode below agrees with this.
            return (obj as QuotedPair).Name.Equals(Name) && (obj as QuotedPair).Value.Equals(Value);
        }

        public override int GetHashCode()
        {
            // Null is hashed as "". XOR gives the same hash when Name and Value are swapped.
            return (Name ?? "").GetHashCode() ^ (Value ?? "").GetHashCode();
        }

        public override string ToString() { 
            // Name "a" with a null Value gives "a=".
            return (Name??"") + "=" + Value; 
        }
        #endregion
        public bool IsRequired { get; set; } 
    } // Class QuotedPair
} // Namespace SoltaRia
