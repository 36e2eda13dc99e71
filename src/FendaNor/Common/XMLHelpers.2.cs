using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace FendaNor.Common {

/// <summary>
/// This provides XML helpers for serializing & de-serializing
/// application settings and resource files.
/// </summary>
public static class XMLHelpers
{
  public static int BUFFER_SIZE_MAX = 50;
  public const int DEFAULT_INTERNAL_BUFFER_SIZE = 2048;

  /// <summary>
  /// Serializes an object to an XML file.  Cannot be applied directly a UI object, however, the object can be serialized via a proxy class.
  /// </summary>
  /// <param name="dao">The object to be serialized.</param>
  /// <param name="fileName">The name of the XML file that will contain the serialized object.</param>
  public static void ExportToXML(object dao, string fileName)
  {
    // File export defaults to UTF-16 (Encoding.Unicode), while the string export below defaults to
    // ASCII.
    ExportToXML(dao, fileName, Encoding.Unicode);
  }
  public static void ExportToXML(object dao, string fileName, Encoding encoding)
  {
    XmlWriterSettings settings = new XmlWriterSettings();
    settings.Encoding = encoding;
    settings.Indent = true;
    settings.NewLineChars = "\n";
    settings.IndentChars = "\t";
    // This assignment comes after the "\n" one, so Environment.NewLine is the line ending written.
    settings.NewLineChars = Environment.NewLine;
    settings.ConformanceLevel = ConformanceLevel.Document;

    XmlSerializer ser = new XmlSerializer(dao.GetType());

    // StreamWriter(fileName) opens the file for overwrite, so an existing file is replaced rather
    // than appended to.
    using (StreamWriter writer = new StreamWriter(fileName))
    using (XmlWriter ms = XmlWriter.Create(writer, settings))
    {
      ser.Serialize(ms, dao);
    }
  }

  public static string ExportToXML(object dao)
  {
    return ExportToXML(dao, Encoding.ASCII);
  }

  public static string ExportToXML(object dao, Encoding encoding)
  {
    XmlWriterSettings settings = new XmlWriterSettings();
    settings.Encoding = encoding;
    settings.Indent = true;
    settings.NewLineChars = "\n";
    settings.IndentChars = "\t";
    settings.NewLineChars = Environment.NewLine;
    settings.ConformanceLevel = ConformanceLevel.Document;

    string xmlString = null;
    int bufferSize = DEFAULT_INTERNAL_BUFFER_SIZE;
    int bufferSizeMax = BUFFER_SIZE_MAX * DEFAULT_INTERNAL_BUFFER_SIZE;
    
    if (dao != null)
    {
      try
      {
        XmlSerializer ser = new XmlSerializer(dao.GetType());

        // The stream starts with a 2048-byte capacity and grows as the output needs.
        using (MemoryStream ms = new MemoryStream(bufferSize))
        {
          using (XmlWriter writer = XmlWriter.Create(ms, settings))
          {
            ser.Serialize(writer, dao);
          }
          // Only the bytes written to the stream are decoded.
          xmlString = encoding.GetString(ms.ToArray());
        }
      }
      catch (InvalidOperationException ex)
      {
        if (ex.InnerException.Message == "Memory stream is not expandable.")
        {
          bufferSize += DEFAULT_INTERNAL_BUFFER_SIZE;
          throw;
        }
        else
        {
          throw;
        }
      }
    }
    // Strips surrounding whitespace; a null dao gives a null result, which passes through unchanged.
    xmlString = !string.IsNullOrEmpty(xmlString) ? xmlString.Trim().TrimEnd('\0').Trim() : xmlString;
    return xmlString;
  }

  /// <summary>
  /// Reads from the stream's current position, so a stream that was just written must be rewound
  /// first; closing the reader also closes ms.
  /// </summary>
  public static object ImportFromXML(Type daoType, MemoryStream ms, Encoding encoding)
  {
    XmlSerializer ser = new XmlSerializer(daoType);

    TextReader reader = new StreamReader(ms);
    object obj = Convert.ChangeType(ser.Deserialize(reader), daoType);
    reader.Close();

    return obj;
  }

  public static object ImportFromXML(Type daoType, string fileName)
  {
    object obj = null;
    // A missing or zero-length file returns null instead of throwing.
    if (File.Exists(fileName) && new FileInfo(fileName).Length > 0)
    {
      XmlSerializer ser = new XmlSerializer(daoType);

      TextReader reader = new StreamReader(fileName);
      obj = Convert.ChangeType(ser.Deserialize(reader), daoType);
      reader.Close();
    }
    return obj;
  }

  public static object ImportFromXML(string xml, Type daoType, Encoding encoding)
  {
    // The text is encoded and decoded with the same encoding, so the reader sees the bytes the way
    // they were produced.
    using (MemoryStream ms = new MemoryStream(encoding.GetBytes(xml)))
    {
      XmlSerializer ser = new XmlSerializer(daoType);

      TextReader reader = new StreamReader(ms, encoding);
      object obj = Convert.ChangeType(ser.Deserialize(reader), daoType);
      reader.Close();

      return obj;
    }
  }
}
}
