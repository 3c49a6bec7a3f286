using System.IO;
using System.Xml.Serialization;

namespace Cyronex.Utils
{
  /// <summary>
  /// Loads and saves objects as XML files with XmlSerializer.
  /// </summary>
  public static class SerializationUtils
  {
    /// <summary>
    /// Loads obj from the file, then calls the object's public DeserializationCompleted() when it
    /// has one, so it can finish building what the XML does not hold.
    /// </summary>
    public static void DeserializeObject<T>(out T obj, string path)
    {
      using (var stream = File.OpenRead(path))
        obj = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
      obj?.GetType().GetMethod("DeserializationCompleted", System.Type.EmptyTypes)?.Invoke(obj, null);
    }

    public static void SerializeObject<T>(T obj, string path)
    {
      using (var stream = File.Create(path))
        new XmlSerializer(typeof(T)).Serialize(stream, obj);
    }
  }
}
