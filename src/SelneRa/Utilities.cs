using System.IO;
using System.Xml.Serialization;

namespace SelneRa
{
    public static class Utilities
    {
        /// <summary>
        /// Throws when inText does not parse; inURL names the source for the caller's message.
        /// </summary>
        public static T DeserializeFromXml<T>(string inText, string inURL)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(inText))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
