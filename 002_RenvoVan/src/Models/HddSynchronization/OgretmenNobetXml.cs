/*
 * Holds one teacher duty entry read from XML attributes: duty day, teacher code and name, duty
 * place and shift as text. Equality compares all six attribute fields and ignores the record's
 * status. UpdateFrom overwrites all six, so after an update the two records compare equal.
 * CompareGetChanges in ListEquatable matches old and new entries on teacher code and day.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace RenvoVan.Models.HddSynchronization
{
    /// <inheritdoc cref="IEquatable{T}" />
    /// <inheritdoc cref="IUpdate{T}" />
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class OgretmenNobetXml : HddResultXmlAttributeBase, IEquatable<OgretmenNobetXml>, IUpdate<OgretmenNobetXml>
    {
        /// <summary>
        /// Nesnenin geçerli olup olmadığını belirtir.
        /// </summary>
        [XmlIgnore]
        public bool IsValid => OgrKod.ToString() != "" && !string.IsNullOrEmpty(OgrAdi) && !string.IsNullOrEmpty(OgrSoyadi);

        /// <inheritdoc />
        public static bool operator ==(OgretmenNobetXml Item1, OgretmenNobetXml Item2)
       => Item1?.Equals(Item2) ?? Item2 is null;

        /// <inheritdoc />
        public static bool operator !=(OgretmenNobetXml Item1, OgretmenNobetXml Item2)
        {
            // Built on ==, where two nulls are equal and null against an instance is not.
            return !(Item1 == Item2);
        }

        /// <inheritdoc />
        public bool Equals(OgretmenNobetXml Other)
        {
            // Strings are compared with ordinal ==, so a change only in letter case or spacing
            // makes the records unequal; two null names count as equal.
            return ReferenceEquals(this, Other) || (!(Other is null) && (NobetGun == Other.NobetGun
                 && OgrAdi == Other.OgrAdi
                 && OgrSoyadi == Other.OgrSoyadi
                 && NobetYeri == Other.NobetYeri
                 && NobetTedrisati == Other.NobetTedrisati
                 && OgrKod == Other.OgrKod));
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Built from the fields Equals compares, so equal items hash alike.
            return (NobetGun, OgrAdi, OgrSoyadi, NobetYeri, NobetTedrisati, OgrKod).GetHashCode();
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Gives false for null or any object that is not an OgretmenNobetXml.
            return obj is OgretmenNobetXml item && Equals(item);
        }

        #region Members

        [XmlAttribute(AttributeName = "Nobet_Gun")]
        public int NobetGun { get; set; }
        [XmlAttribute(AttributeName = "Ogr_Adi")]
        public string OgrAdi { get; set; }
        [XmlAttribute(AttributeName = "Ogr_Soyadi")]
        public string OgrSoyadi { get; set; }
        [XmlAttribute(AttributeName = "NobetYeri")]
        public string NobetYeri { get; set; }
        [XmlAttribute(AttributeName = "Nobet_Tedrisati")]
        public string NobetTedrisati { get; set; }
        [XmlAttribute(AttributeName = "Ogr_Kod")]
        public int OgrKod { get; set; }

        #endregion Members

        /// <inheritdoc />
        public void UpdateFrom(OgretmenNobetXml NewObj)
        {
            // Every field is copied, including the teacher code and day that equality also checks,
            // so the two records compare equal afterward.
            NobetGun = NewObj.NobetGun;
            OgrAdi = NewObj.OgrAdi;
            OgrSoyadi = NewObj.OgrSoyadi;
            NobetYeri = NewObj.NobetYeri;
            NobetTedrisati = NewObj.NobetTedrisati;
            OgrKod = NewObj.OgrKod;
            base.UpdateFrom(NewObj);
        }
    }
}
