using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using FA_Analysis_Tool.SWEncryption;

namespace FA_Analysis_Tool
{
    /// <summary>
    /// One database connection of a connection file.
    /// </summary>
    public class ConnectionData
    {
        public String ConnectionString;
    }

    /// <summary>
    /// Reads connection files, plain or encrypted by EncryptionHelper alike.
    /// </summary>
    internal static class EncryptedXml
    {
        /// <summary>
        /// Returns the file's connections, or an empty list when it cannot be opened or parsed.
        /// </summary>
        public static List<ConnectionData> ReadFile(String fileName)
        {
            try
            {
                using (EncryptedFileInputStream stream = new EncryptedFileInputStream(fileName))
                {
                    return (List<ConnectionData>)new XmlSerializer(typeof(List<ConnectionData>)).Deserialize(stream);
                }
            }
            catch (Exception)
            {
                return new List<ConnectionData>();
            }
        }
    }
}
