/*
 * Converts objects to and from JSON text with a DataContractJsonSerializer built for the
 * compile-time type T, using UTF-8 in both directions. Serialize writes into a memory stream and
 * decodes its bytes. Deserialize wraps the encoded text in a stream and casts what it reads to T.
 * Exceptions from either method reach the caller unchanged.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace RenvoVan.Serializers
{
    public static class JsonClassSerializer
    {
        public static string Serialize<T>(T ClassToSerialize)
        {
            try
            {
                var tNewSerializer = new DataContractJsonSerializer(typeof(T));
                var tStream = new MemoryStream();
                tNewSerializer.WriteObject(tStream, ClassToSerialize);
                var tResult = Encoding.UTF8.GetString(tStream.ToArray());
                tStream.Close();
                return tResult;
            }
            catch
            {
                throw;
            }
        }

        public static T Deserialize<T>(string JsonText)
        {
            try
            {
                var tStream = new MemoryStream(Encoding.UTF8.GetBytes(JsonText));
                var tResult = (T)new DataContractJsonSerializer(typeof(T)).ReadObject(tStream);
                tStream.Close();
                return tResult;
            }
            catch
            {
                throw;
            }
        }

    }
}
