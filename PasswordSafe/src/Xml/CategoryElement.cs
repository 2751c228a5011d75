using System.Collections.Generic;
using System.Xml.Serialization;

namespace PasswordSafe.Xml
{
    /// <summary>
    /// A category: its title, read-only flag, field definitions and entries.
    /// </summary>
    public class CategoryElement
    {
        [XmlAttribute]
        public string Title;

        [XmlAttribute]
        public bool ReadOnly;

        [XmlElement("Field")]
        public List<FieldElement> Fields = new List<FieldElement>();

        [XmlElement("Entry")]
        public List<EntryElement> Entries = new List<EntryElement>();
    }
}
