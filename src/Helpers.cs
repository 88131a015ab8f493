/*
 * Converts objects to and from XML strings with XmlSerializer, which the leaderboard uses for
 * PlayerPrefs storage.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;

public static class Helpers {

	public static string Serialize<T>(T data) where T:class
	{
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		StringBuilder builder = new StringBuilder();
		using(TextWriter writer = new StringWriter(builder))
		{
			serializer.Serialize(writer, data);
		}
		return builder.ToString();
	}
	
	public static T Deserialize<T>(string data)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		try
		{
			using (TextReader reader = new StringReader(data))
			{
				XmlReaderSettings settings = new XmlReaderSettings();
				// External resources referenced by the XML are not resolved.
				settings.XmlResolver = null;
				using (XmlReader xmlReader = XmlReader.Create(reader, settings))
				{
					return (T)serializer.Deserialize(xmlReader);
				}
			}
		}
		catch(System.Exception e)
		{

			// Any failure is logged and gives default(T), which is null for class types such as
			// LeaderBoard.
			Debug.LogError(e);
			return default (T);
		}
	}
}
