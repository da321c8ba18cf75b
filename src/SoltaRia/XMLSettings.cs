/*
 * Base class for settings kept as XML strings. Create deserializes a string into a subclass, and
 * Save serializes the object.
 */
using System.Xml.Serialization;

namespace SoltaRia
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class XMLSettings
    {
        public static T Create<T>(string xdata)
        where T : XMLSettings
        {
            System.IO.StringReader reader = new System.IO.StringReader(xdata);

            XmlSerializer xmlserializer = new XmlSerializer(typeof(T));

            // The cast yields null if the deserialized object is not a T.
            return xmlserializer.Deserialize(reader) as T;
        }
        public virtual string Save()
        {
            System.IO.StringWriter writer = new System.IO.StringWriter();

            // Uses the runtime type, so subclass properties such as the override lists are written
            // too.
            XmlSerializer xmlserializer = new XmlSerializer(GetType());

            xmlserializer.Serialize(writer, this);
            writer.Flush();
            return writer.GetStringBuilder().ToString();
        }
    }
}
