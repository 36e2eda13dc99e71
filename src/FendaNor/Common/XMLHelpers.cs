using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace FendaNor.Common
{
    /// <summary>
    /// Class with serialization/deserialization helpers.
    /// </summary>
    public static class XMLHelpers
    {
        #region Serialization
        /// <summary>
        /// Method serializes provided object as a string.
        /// </summary>
        /// <param name="dao">
        /// Object to be serialized.
        /// </param>
        /// <param name="fileName">
        /// File to write serialized string into.
        /// </param>
        public static void ExportToXML(object dao, string fileName)
        {
            // Files default to UTF-16 (Encoding.Unicode).
            ExportToXML(dao, fileName, Encoding.Unicode);
        }
        /// <summary>
        /// Method serializes provided object as a string using specific Encoding.
        /// </summary>
        /// <param name="dao">
        /// Object to be serialized.
        /// </param>
        /// <param name="fileName">
        /// File to write serialized string into.
        /// </param>
        /// <param name="encoding">
        /// Encoding to be applied.
        /// </param>
        public static void ExportToXML(object dao, string fileName, Encoding encoding)
        {
            XmlWriterSettings setting = new XmlWriterSettings();
            setting.Encoding = encoding;
            setting.Indent = true;
            setting.NewLineChars = "\n";
            setting.IndentChars = "\t";
            // Replaces the "\n" set just above, so lines end with Environment.NewLine.
            setting.NewLineChars = Environment.NewLine;
            setting.ConformanceLevel = ConformanceLevel.Document;

            // The serializer is built from the runtime type, so dao must not be null.
            // XmlSerializer also needs that type to be public with a parameterless constructor.
            XmlSerializer serializer = new XmlSerializer(dao.GetType());
            // StreamWriter(fileName) overwrites an existing file.
            using (StreamWriter sw = new StreamWriter(fileName))
            {
                using (XmlWriter writer = XmlWriter.Create(sw, setting))
                {
                    serializer.Serialize(writer, dao);
                }
            }
        }
        /// <summary>
        /// Method serializes provided object as a string.
        /// </summary>
        /// <param name="dao">
        /// Object to be serialized.
        /// </param>
        /// <returns>
        /// Serialized Document.
        /// </returns>
        public static string ExportToXML(object dao)
        {
            // String output defaults to ASCII, which encodes characters outside ASCII as '?'.
            return ExportToXML(dao, Encoding.ASCII);
        }

        /// <summary>
        /// Method serializes provided object as a string using specific Encoding.
        /// </summary>
        /// <param name="dao">
        /// Object to be serialized.
        /// </param>
        /// <param name="encoding">
        /// Encoding to be applied.
        /// </param>
        /// <returns>
        /// Serialized Document.
        /// </returns>
        public static string ExportToXML(object dao, Encoding encoding)
        {
            XmlWriterSettings setting = new XmlWriterSettings();
            setting.Encoding = encoding;
            setting.Indent = true;
            setting.NewLineChars = "\n";
            setting.IndentChars = "\t";
            setting.NewLineChars = Environment.NewLine;
            setting.ConformanceLevel = ConformanceLevel.Document;

            string result = null;

            // The stream starts with a 2048-byte capacity and grows as the output needs.
            int intenalBufferSize = DEFAULT_INTERNAL_BUFFER_SIZE; // files up to 8 blocks (2048 bytes) stream length

            // 50 × 2048 = 102400 bytes.
            int maxBufferSize = BUFFER_SIZE_MAX * DEFAULT_INTERNAL_BUFFER_SIZE;
                       
            // A null dao skips serialization, and null is returned.
            if (dao != null) // no serialization for null object
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(dao.GetType());
                    using (MemoryStream ms = new MemoryStream(intenalBufferSize))
                    {
                        using (XmlWriter writer = XmlWriter.Create(ms, setting))
                        {
                            serializer.Serialize(writer, dao);
                        }
                        // Only the bytes written to the stream are decoded.
                        result = encoding.GetString(ms.ToArray());
                    }
                }
                catch(InvalidOperationException ioEx)
                {
                    // Both branches rethrow, so the InvalidOperationException reaches the caller.
                    if (ioEx.InnerException.Message == "Memory stream is not expandable.")
                    {
                        intenalBufferSize += DEFAULT_INTERNAL_BUFFER_SIZE; // try increasing stream length
                        throw;
                    }
                    else
                    {
                        throw; // let the caller handles with any other exception
                    }
                }
            }

            // Surrounding whitespace is cut. A null or empty result is returned unchanged.
            result = !string.IsNullOrEmpty(result) ? result.Trim().TrimEnd('\0').Trim() : result; // remove extra line breaks, white spaces and tab characters at end

            return result;
        }

        #endregion

        #region Deserialization
        /// <summary>
        /// Method deserializes object from provided xml string in memory.
        /// </summary>
        /// <param name="daoType">
        /// Type to be deserialized.
        /// </param>
        /// <param name="ms">
        /// Xml as stream.
        /// </param>
        /// <param name="encoding">
        /// Encoding to apply.
        /// </param>
        /// <returns>
        /// Deserialized object.
        /// </returns>
        public static object ImportFromXML(Type daoType, MemoryStream ms, Encoding encoding)
        {
            XmlSerializer serializer = new XmlSerializer(daoType);

            // StreamReader picks the encoding from a byte order mark, else UTF-8, and reads from
            // the stream's current position.
            TextReader tsr = new StreamReader(ms);

            // use convert just in case the object passed to method is nor of Type
            var result = Convert.ChangeType(serializer.Deserialize(CreateSafeReader(tsr)), daoType);

            // Closing the reader also closes the caller's MemoryStream.
            tsr.Close();

            return result;
        }

        /// <summary>
        /// Method deserializes object from provided xml file.
        /// </summary>
        /// <param name="daoType">
        /// Type to be deserialized.
        /// </param>
        /// <param name="fileName">
        /// File to be read from.
        /// </param>
        /// <returns>
        /// Deserialized object.
        /// </returns>
        public static object ImportFromXML(Type daoType, string fileName)
        {
            // Stays null when the file is missing or empty, so callers get null instead of an
            // exception.
            object result = null;

            // only deal with existing files (avoid premature exit if no file exists)
            if (File.Exists(fileName) && (new FileInfo(fileName)).Length > 0)
            {
                XmlSerializer serializer = new XmlSerializer(daoType);

                TextReader tsr = new StreamReader(fileName);

                // use convert just in case the object passed to method is nor of Type
                result = Convert.ChangeType(serializer.Deserialize(CreateSafeReader(tsr)), daoType);

                tsr.Close();
            }
            return result;
        }

        /// <summary>
        /// Method deserializes object from provided xml string using specific Encoding.
        /// </summary>
        /// <param name="xml">
        /// Xml string.
        /// </param>
        /// <param name="daoType">
        /// Type to be deserialized.
        /// </param>
        /// <param name="encoding">
        /// Encoding to be used.
        /// </param>
        /// <returns>
        /// Deserialized object.
        /// </returns>
        public static object ImportFromXML(string xml, Type daoType, Encoding encoding)
        {
            /*
             * Could just call the stream based method, but left the streams implementation in case an encoding dependentt
             * solution is needed
             */
            using (MemoryStream bms = new MemoryStream(encoding.GetBytes(xml)))
            {
                // The string is encoded and decoded with the same encoding, so it round-trips when
                // that encoding can represent all its characters.
                XmlSerializer serializer = new XmlSerializer(daoType);

                TextReader tsr = new StreamReader(bms, encoding);

                // use convert just in case the object passed to method is nor of Type
                var result = Convert.ChangeType(serializer.Deserialize(CreateSafeReader(tsr)), daoType);

                tsr.Close();

                return result;
            }
        }

        /// <summary>
        /// Creates an xml reader that refuses DTDs and external entities.
        /// </summary>
        /// <param name="reader">
        /// Reader holding the xml.
        /// </param>
        /// <returns>
        /// Xml reader over the provided reader.
        /// </returns>
        private static XmlReader CreateSafeReader(TextReader reader)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // A DOCTYPE makes reading throw XmlException instead of expanding entities.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            // With no resolver, no external resource is fetched while reading.
            settings.XmlResolver = null;
            return XmlReader.Create(reader, settings);
        }

        #region Serialization Properties
        public const int DEFAULT_INTERNAL_BUFFER_SIZE = 2048;

        /// <summary>
        /// Static and writable, unlike the constant above, so a change here affects every caller.
        /// </summary>
        public static int BUFFER_SIZE_MAX = 50;
        #endregion

        #endregion
    }
}
