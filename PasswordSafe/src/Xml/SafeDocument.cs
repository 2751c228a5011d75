using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace PasswordSafe.Xml
{
    /// <summary>
    /// The whole database: the categories with their fields and entries.
    /// </summary>
    [XmlRoot("PasswordSafe")]
    public class SafeDocument
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(SafeDocument));

        [XmlElement("Category")]
        public List<CategoryElement> Categories = new List<CategoryElement>();

        /// <summary>
        /// Reads a document from its XML text; throws InvalidOperationException when the text is
        /// not a database.
        /// </summary>
        public static SafeDocument Parse(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (SafeDocument) serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Writes the document as XML text (declared utf-16, as Encryptor encrypts it).
        /// </summary>
        public string ToXml()
        {
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }
    }
}
