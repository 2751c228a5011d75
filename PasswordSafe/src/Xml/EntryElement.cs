using System.Collections.Generic;
using System.Xml.Serialization;

namespace PasswordSafe.Xml
{
    /// <summary>
    /// One password entry: its values under their keys.
    /// </summary>
    public class EntryElement
    {
        [XmlElement("Value")]
        public List<ValueElement> Values = new List<ValueElement>();
    }

    public class ValueElement
    {
        [XmlAttribute]
        public string Key;

        [XmlText]
        public string Text;
    }
}
