/*
 * Converts objects to and from XML text with an XmlSerializer built for type T, writing through a
 * StringWriter and reading through a StringReader.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace RenvoVan.Serializers
{
    public static class XmlClassSerializer
    {
        public static string Serialize<T>(T ClassToSerialize)
        {
            StringWriter tSWriter = new StringWriter();
            XmlSerializer tNewSerializer = new XmlSerializer(typeof(T));
            tNewSerializer.Serialize(tSWriter, ClassToSerialize);
            return tSWriter.ToString();
        }

        public static T Deserialize<T>(string XmlText)
        {
            try
            {
                StringReader tSRead=new StringReader(XmlText);
                var tNewSerializer = new XmlSerializer(typeof(T));

                return (T)tNewSerializer.Deserialize(tSRead);
            }
            catch (Exception SEx)
            {
                // XmlSerializer wraps parse and conversion errors in an InvalidOperationException,
                // so the caller receives the inner error instead of the wrapper; an error without an
                // inner one is rethrown as it is.
                if (SEx.InnerException == null)
                    throw;
                throw SEx.InnerException;
            }
        }

    }
}
