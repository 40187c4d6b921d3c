/*
 * Serializes a value of the given type to and from an XML file, with the root element named by the
 * caller instead of by the type.
 */
using System.IO;
using System.Xml.Serialization;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    /// <summary>
    /// Reads and writes the rule and settings files with the XmlSerializer.
    /// </summary>
    internal static class XmlFile
    {
        public static T Read<T>(string filePath, string rootName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T), new XmlRootAttribute(rootName));
            // StreamReader throws when the file is missing, so the callers shown check that it
            // exists first.
            using (StreamReader reader = new StreamReader(filePath))
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        public static void Write<T>(string filePath, string rootName, T value)
        {
            string folderPath = Path.GetDirectoryName(filePath);
            // A bare file name has no folder part, so no folder is created for it.
            if (!string.IsNullOrEmpty(folderPath))
                Directory.CreateDirectory(folderPath);

            XmlSerializer serializer = new XmlSerializer(typeof(T), new XmlRootAttribute(rootName));
            // The StreamWriter replaces any existing file at that path.
            using (StreamWriter writer = new StreamWriter(filePath))
            {
                serializer.Serialize(writer, value);
            }
        }
    }
}
