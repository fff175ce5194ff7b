using System;
using System.Xml;
using System.Xml.Serialization;

namespace VVM
{
    public static class Serializer
    {
        /// <summary>
        /// Reads the document as an object of the given type with XmlSerializer.
        /// </summary>
        public static object Deserialize(XmlDocument document, Type type)
        {
            using (XmlNodeReader reader = new XmlNodeReader(document))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }
    }
}
