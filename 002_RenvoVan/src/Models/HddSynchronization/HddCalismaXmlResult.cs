/*
 * Parses XML text into a list of Calismalar, one for each Calismalar element under the root
 * element, reading its Calisma_Adi and Calisma_Kod attributes. Any failure is swallowed, such as
 * malformed XML, a missing root or attribute, or a non-numeric code. Items parsed before the
 * failure are still returned, so the result is never null but may be partial or empty.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace RenvoVan.Models.HddSynchronization
{
    public class HddCalismaXmlResult
    {

        public static List<Calismalar> Create(String XmlData)
        {
            var calismaList = new List<Calismalar>();
            try
            {
                var xml = new XmlDocument();   
                // With no resolver, LoadXml does not fetch external DTDs or entities referenced by
                // the text.
                xml.XmlResolver = null;
                xml.LoadXml(XmlData);

                var calismaNodes = xml.SelectNodes("root")[0].SelectNodes("Calismalar");
               
                foreach (XmlNode calismaNode in calismaNodes)
                {
                    calismaList.Add(new Calismalar()
                    {
                        Calisma_Adi = calismaNode.Attributes["Calisma_Adi"].Value,
                        Calisma_Kod = Convert.ToInt32(calismaNode.Attributes["Calisma_Kod"].Value)
                    });
                }
            }
            catch { }

            return calismaList;
        }

        
    }
    public class Calismalar
    {
        public int Calisma_Kod { get; set; }
        public String Calisma_Adi { get; set; }
    }

}
