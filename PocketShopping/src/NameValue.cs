using System;

namespace PocketShopping
{
    /// <summary>
    /// Represent key/value structure.
    /// </summary>
    public class NameValue
    {
        /// <summary>
        /// Constructs a new instance of Name/Value object.
        /// </summary>
        /// <param name="name">Field name.</param>
        /// <param name="value">Field value.</param>
        public NameValue(String name, String value)
        {
            // Both values are stored exactly as passed. Null is accepted for either one and is not
            // replaced.
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Gets or sets field name.
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Gets or sets field value.
        /// </summary>
        public String Value { get; set; }
    }
}
