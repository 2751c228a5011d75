/*
 * Names seven kinds of field, from Password and EMail through Date to Separator.
 */
using System;
using System.Xml.Serialization;

namespace PasswordSafe.Xml
{
    public enum FieldType
    {
        /// <summary>
        /// As the first member this is value zero, so an unset FieldType reads as Password.
        /// </summary>
        Password,
        EMail,
        User,
        String,
        Int,
        Date,
        Separator
    }
}
