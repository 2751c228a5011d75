using System.Xml.Serialization;

namespace PasswordSafe.Xml
{
    /// <summary>
    /// One field of a category: the key of the entry value, its caption and its kind.
    /// A Separator has no key.
    /// </summary>
    public class FieldElement
    {
        [XmlAttribute]
        public string Key;

        [XmlAttribute]
        public string Title;

        [XmlAttribute]
        public FieldType Type;
    }
}
