/*
 * Models one bell-time slot read from XML attributes: day name and index, shift flag, lesson
 * index, and start and end times as text. Setting either time also parses it into a DateTime, and
 * the lesson length is their difference in whole minutes, for example 40 for 08:30 to 09:10.
 * Equality covers these attribute values but not the record's status. ListEquatable matches old
 * and new slots by day and lesson index, then uses == to find the ones that changed.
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
    public class ZamanXml : HddResultXmlAttributeBase, IEquatable<ZamanXml>, IUpdate<ZamanXml>
    {
        /// <summary>
        /// Dersin Süresi
        /// </summary>
        [XmlIgnore]
        public int DersSuresi => (int)(BitisSaati - BaslangicSaati).TotalMinutes;

        /// <inheritdoc />
        public static bool operator ==(ZamanXml Item1, ZamanXml Item2)
           => Item1?.Equals(Item2) ?? Item2 is null;

        /// <inheritdoc />
        public static bool operator !=(ZamanXml Item1, ZamanXml Item2)
        {
            // Defined through ==, so two nulls are equal and a null against an instance is not.
            return !(Item1 == Item2);
        }

        /// <inheritdoc />
        public bool Equals(ZamanXml Other)
        {
            // Bell times are compared as raw strings, so "8:30" and "08:30" count as different
            // even though they parse to the same time.
            return ReferenceEquals(this, Other) || (!(Other is null) && (GunAdi == Other.GunAdi
                 && GunSirasi == Other.GunSirasi
                 && IkiliOgretim == Other.IkiliOgretim
                 && DersSirasi == Other.DersSirasi
                 && Baslangic == Other.Baslangic
                 && Bitis == Other.Bitis));
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Built from the fields Equals compares, so equal items hash alike.
            return (GunAdi, GunSirasi, IkiliOgretim, DersSirasi, Baslangic, Bitis).GetHashCode();
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return obj is ZamanXml item && Equals(item);
        }

        #region Members

        [XmlAttribute(AttributeName = "Gun")]
        public string GunAdi { get; set; }
        [XmlAttribute(AttributeName = "Zaman_Gun")]
        public byte GunSirasi { get; set; }
        [XmlAttribute(AttributeName = "Zaman_Tedrisati")]
        public bool IkiliOgretim { get; set; }
        [XmlAttribute(AttributeName = "Zaman_Ders_Sirasi")]
        public byte DersSirasi { get; set; }

        /// <summary>
        /// Zil Saatini 00:00 şeklinde tut.
        /// </summary>
        [XmlAttribute(AttributeName = "Zaman_Start")]
        public string Baslangic
        {
            get => _Baslangic;
            set
            {
                // Null or empty text is ignored, and the old string and its parsed DateTime stay
                // as they were, so an absent attribute or an empty update never clears a time.
                if (!string.IsNullOrEmpty(value))
                {
                    _Baslangic = value;
                    // DateTime.Parse uses the current culture and gives today's date for a
                    // time-only string such as "08:30"; it throws FormatException for text it
                    // cannot read.
                    BaslangicSaati = DateTime.Parse(value);
                }
            }
        }

        /// <summary>
        /// Zil Saatini 00:00 şeklinde tut.
        /// </summary>
        [XmlAttribute(AttributeName = "Zaman_End")]
        public string Bitis
        {
            get => _Bitis;
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _Bitis = value;
                    BitisSaati = DateTime.Parse(value);
                }
            }
        }

        /// <summary>
        /// Dersin saatini da gösteren DateTime
        /// </summary>
        [XmlIgnore]
        public DateTime BaslangicSaati { get; set; }

        /// <summary>
        /// Dersin saatini da gösteren DateTime
        /// </summary>
        [XmlIgnore]
        public DateTime BitisSaati { get; set; }

        #endregion Members

        /// <inheritdoc />
        public void UpdateFrom(ZamanXml NewObj)
        {
            // Day index and lesson index are not copied because ListEquatable matches slots on
            // exactly those two fields. Going through the Baslangic and Bitis setters re-parses
            // the times and keeps the old ones when the new text is empty.
            GunAdi = NewObj.GunAdi;
            IkiliOgretim = NewObj.IkiliOgretim;
            Baslangic = NewObj.Baslangic;
            Bitis = NewObj.Bitis;
            base.UpdateFrom(NewObj);
        }

        #region Backing Fields

        [XmlIgnore]
        private string _Baslangic;
        private string _Bitis;

        #endregion Backing Fields
    }
}
