/*
 * Copies an object by writing it to an in-memory XML stream and reading it back, so only what
 * XmlSerializer handles is carried over.
 */
using System.IO;
using System.Xml.Serialization;

namespace EPortalApp.Client.Extensions
{
    public static class ObjectExtensions
    {
        public static T DeepClone<T>(T obj)
        {
            using (var ms = new MemoryStream())
            {
                var xs = new XmlSerializer(typeof(T));
                if (obj == null)
                {
                    throw new ArgumentNullException("obj");
                }

                xs.Serialize(ms, obj);
                // Rewinds the stream so Deserialize reads from the start of what Serialize wrote.
                ms.Position = 0;
                return (T)xs.Deserialize(ms);
            }
        }
    }
}
