using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

//! Reading and writing text files, XML (de)serialization.
public static class FileFunctions
{
	//! The text of the file; encoded: the file holds the text Base64-encoded (as WriteFile writes it with encoded = true).
	public static string ReadFile(string path, bool encoded)
	{
		string text = File.ReadAllText(path, Encoding.UTF8);
		if (encoded)
			text = Encoding.UTF8.GetString(Convert.FromBase64String(text.Trim()));
		return text;
	}

	//! Writes the text to the file (its folder is created); encoded: stored Base64-encoded UTF-8.
	public static void WriteFile(string path, string text, bool encoded)
	{
		string dir = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(dir))
			Directory.CreateDirectory(dir);
		if (text == null)
			text = string.Empty;
		if (encoded)
			text = Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
		File.WriteAllText(path, text, new UTF8Encoding(false));
	}

	//! The object as XML (XmlSerializer of its type).
	public static string SerializeXML(object obj)
	{
		XmlSerializer serializer = new XmlSerializer(obj.GetType());
		using (StringWriter writer = new StringWriter())
		{
			serializer.Serialize(writer, obj);
			return writer.ToString();
		}
	}

	//! The object of the given type read from the XML text.
	public static object DeserializeXML(string xml, Type type)
	{
		XmlSerializer serializer = new XmlSerializer(type);
		using (StringReader reader = new StringReader(xml))
		{
			return serializer.Deserialize(reader);
		}
	}
}
