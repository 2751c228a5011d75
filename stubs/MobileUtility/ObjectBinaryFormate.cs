// Stand-in for MobileUtility.ObjectBinaryFormate of the author's outside utility library (no source here):
// turns the web service's byte answers back into their text.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace MobileUtility
{
    public static class ObjectBinaryFormate
    {
        /// <summary>GZip-compressed UTF-8 text to the string it holds.</summary>
        public static object ChangeBytesToObject(byte[] data)
        {
            using (GZipStream zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(zip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
