using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

//! Reading and writing text files, XML (de)serialization.
public static class FileFunctions
{
	//! encoded: the file holds the text Base64-encoded (as WriteFile writes it with encoded = true).
	public static string ReadFile(string path, bool encoded)
	{
		string text = File.ReadAllText(path);
		if (encoded)
			text = Encoding.UTF8.GetString(Convert.FromBase64String(text));
		return text;
	}

	//! encoded: stored Base64-encoded UTF-8.
	public static void WriteFile(string path, string text, bool encoded)
	{
		if (encoded)
			text = Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
		File.WriteAllText(path, text);
	}

	public static string SerializeXML(object obj)
	{
		StringWriter writer = new StringWriter();
		new XmlSerializer(obj.GetType()).Serialize(writer, obj);
		return writer.ToString();
	}

	public static object DeserializeXML(string xml, Type type)
	{
		return new XmlSerializer(type).Deserialize(new StringReader(xml));
	}
}
