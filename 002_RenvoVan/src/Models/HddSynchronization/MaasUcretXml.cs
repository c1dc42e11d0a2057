/*
 * Holds one pay-code entry for a teacher, day and lesson slot, read from XML attributes. Equality
 * covers teacher code, day, lesson and pay code but not the teacher Guid. ListEquatable matches
 * old and new entries on the first three, so a matched pair differs only when the pay code does,
 * and UpdateFrom therefore copies just the pay code.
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
    public class MaasUcretXml : HddResultXmlAttributeBase, IEquatable<MaasUcretXml>, IUpdate<MaasUcretXml>
    {
        /// <inheritdoc />
        public static bool operator ==(MaasUcretXml Item1, MaasUcretXml Item2)
      => Item1?.Equals(Item2) ?? Item2 is null;

        /// <inheritdoc />
        public static bool operator !=(MaasUcretXml Item1, MaasUcretXml Item2)
        {
            return !(Item1 == Item2);
        }

        /// <inheritdoc />
        public bool Equals(MaasUcretXml Other)
        {
            // OgretmenId is left out, so two entries with the same codes but different Guids still
            // compare equal.
            return ReferenceEquals(this, Other) || (!(Other is null) && (OgretmenKodu == Other.OgretmenKodu
                 && GunSirasi == Other.GunSirasi
                 && DersSirasi == Other.DersSirasi
                 && MaasUcretKodu == Other.MaasUcretKodu));
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Built from the fields Equals compares, so equal items hash alike.
            return (OgretmenKodu, GunSirasi, DersSirasi, MaasUcretKodu).GetHashCode();
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return obj is MaasUcretXml item && Equals(item);
        }

        #region Members

        [XmlAttribute(AttributeName = "Ogr_Kod")]
        public int OgretmenKodu { get; set; }
        [XmlAttribute(AttributeName = "OgretmenID")]
        public Guid OgretmenId { get; set; }
        [XmlAttribute(AttributeName = "gun")]
        public byte GunSirasi { get; set; }
        [XmlAttribute(AttributeName = "saat")]
        public byte DersSirasi { get; set; }
        [XmlAttribute(AttributeName = "MaasUcret")]
        public byte MaasUcretKodu { get; set; }

        #endregion Members

        /// <inheritdoc />
        /// HddSynch ile öğretmenlerin maaş bilgilerini güncelliyoruz.
        public void UpdateFrom(MaasUcretXml NewObj)
        {
            // Only the pay code is copied, because the key fields already match; OgretmenId keeps
            // the old record's value.
            MaasUcretKodu = NewObj.MaasUcretKodu;
            base.UpdateFrom(NewObj);
        }
    }
}
