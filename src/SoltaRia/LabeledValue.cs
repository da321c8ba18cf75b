/*
 * Holds a label, a count and four optional strings, and turns them into display text. ToString
 * joins the parts that are set in a fixed order and falls back to the type name when everything
 * but the note is empty. Summary gives a shorter note-and-tag form. The setters assign only when
 * the value differs and do nothing more.
 */
using GalriVan;
using System;

namespace SoltaRia
{
    public class LabeledValue
    {
        private string _label;
        private int _count;

        private string _code;

        private string _prefix;

        private string _tag;

        private string _note;

        public override string ToString()
        {
            // Example: label "Bolt", count 3, prefix "M8", tag "zinc", code "B-1", note "x" gives
            // "Bolt (3) M8 zinc B-1 x"; a count of 0 leaves out the parenthesis, while a negative
            // count shows, e.g. " (-2)".
            string result = "";
            if (!StringHelper.IsEmptyString(_label))
            {
                result = result + _label;
            }

            if (_count != 0)
            {
                result = result + " (" + _count + ")";
            }

            if (!StringHelper.IsEmptyString(_prefix))
            {
                result = result + " " + _prefix;
            }

            if (!StringHelper.IsEmptyString(_tag))
            {
                result = result + " " + _tag;
            }

            if (!StringHelper.IsEmptyString(_code))
            {
                result = result + " " + _code;
            }

            // The note is appended only after this check, so a note on its own cannot prevent the
            // fallback to the type name.
            if (StringHelper.IsEmptyString(result.Trim()))
            {
                return base.ToString();
            }

            if (!StringHelper.IsEmptyString(_note))
            {
                result = result + " " + _note;
            }

            return result;
        }

        /// <summary>
        /// Leaves every string field null, unlike the other constructors, which turn null arguments
        /// into empty strings.
        /// </summary>
        public LabeledValue()
        {
        }

        /// <summary>
        /// Only label, count and code are taken; prefix, note and tag start empty.
        /// </summary>
        public LabeledValue(string label, int count, string code)
        {
            _label = label ?? "";
            _count = count;
            _prefix = "";
            _note = "";
            _tag = "";
            _code = code ?? "";
        }

        /// <summary>
        /// Parameters come in the order prefix, note, tag, code, which differs from the order
        /// ToString writes them: prefix, tag, code, note.
        /// </summary>
        public LabeledValue(string label, int count, string prefix, string note, string tag, string code)
        {
            _label = label ?? "";
            _count = count;
            _prefix = prefix ?? "";
            _note = note ?? "";
            _tag = tag ?? "";
            _code = code ?? "";
        }

        /// <summary>
        /// Json.NET skips this derived value; Note and Tag are serialized as their own properties.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string Summary
        {
            get
            {
                // Note "a" with tag "b" gives "a b"; when only one is set, that one is returned
                // alone; an empty note with a null tag gives "".
                if (StringHelper.IsEmptyString(_note))
                {
                    return _tag ?? "";
                }

                if (StringHelper.IsEmptyString(_tag))
                {
                    return _note;
                }

                return _note + " " + _tag;
            }
        }

        public string Label
        {
            get => _label;
            set
            {
                if (_label != value)
                {
                    _label = value;
                }
            }
        }

        public int Count
        {
            get => _count;
            set
            {
                if (_count != value)
                {
                    _count = value;
                }
            }
        }

        public string Code
        {
            get => _code;
            set
            {
                if (_code != value)
                {
                    _code = value;
                }
            }
        }

        public string Prefix
        {
            get => _prefix;
            set
            {
                if (_prefix != value)
                {
                    _prefix = value;
                }
            }
        }

        public string Tag
        {
            get => _tag;
            set
            {
                if (_tag != value)
                {
                    _tag = value;
                }
            }
        }

        public string Note
        {
            get => _note;
            set
            {
                if (_note != value)
                {
                    _note = value;
                }
            }
        }
    }
}
