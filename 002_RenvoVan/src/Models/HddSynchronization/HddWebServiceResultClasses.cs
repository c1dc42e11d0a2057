/*
 * Maps the web service's XML document onto typed ListEquatable collections through XmlSerializer
 * and compares two such snapshots. The document is a root element that holds Ogretmenler, Dersler,
 * Siniflar, Bloklar, Zamanlar and further arrays. Create deserializes a snapshot, and
 * CompareGetChanges then runs each collection's comparison against the matching collection of
 * another snapshot. It ORs their NewFound, UpdateFound and DeletedFound flags into the snapshot's
 * own flags. Each item class defines value equality over its mapped attributes and an UpdateFrom
 * that copies the non-key fields plus the base Status. MebKodu is process-wide static state that
 * CreateTcKimlikSanal also reads.
 */
using RenvoVan.Serializers;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace RenvoVan.Models.HddSynchronization
{
    /// <summary>
    /// Root type for XmlSerializer, matching an element named root in no namespace; each XML array
    /// maps to one ListEquatable property below, and XmlIgnore members never come from the XML.
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true)]
    [XmlRootAttribute(Namespace = "", ElementName = "root", IsNullable = false)]
    [DesignerCategoryAttribute("code")]
    public class HddWebServiceResult
    {
        /// <summary>
        /// An array element absent from the XML leaves its property null, while a present but empty
        /// element gives an empty collection.
        /// </summary>
        [XmlArrayAttribute("Ogretmenler")]
        [XmlArrayItemAttribute("Ogretmen", IsNullable = false)]
        public ListEquatable<OgretmenXml> Ogretmenler { get; set; }

        [XmlArrayAttribute("Dersler")]
        [XmlArrayItemAttribute("Ders", IsNullable = false)]
        public ListEquatable<DersXml> Dersler { get; set; }

        [XmlArrayAttribute("Siniflar")]
        [XmlArrayItemAttribute("Sinif", IsNullable = false)]
        public ListEquatable<SinifXml> Siniflar { get; set; }

        /// <summary>
        /// The XML names this array Bloklar with Blok items, but the property is Programlar and
        /// holds ProgramXml items.
        /// </summary>
        [XmlArrayAttribute("Bloklar")]
        [XmlArrayItemAttribute("Blok", IsNullable = false)]
        public ListEquatable<ProgramXml> Programlar { get; set; }

        [XmlArrayAttribute("Zamanlar")]
        [XmlArrayItemAttribute("Zaman", IsNullable = false)]
        public ListEquatable<ZamanXml> Zamanlar { get; set; }

        [XmlArrayAttribute("OgretmenMaasUcretleri")]
        [XmlArrayItemAttribute("MaasUcret", IsNullable = false)]
        public ListEquatable<MaasUcretXml> OgretmenMaasUcretleri { get; set; }

        [XmlArrayAttribute("OgretmenNobetleri")]
        [XmlArrayItemAttribute("Nobet", IsNullable = false)]
        public ListEquatable<OgretmenNobetXml> OgretmenNobetleri { get; set; }

        /// <summary>
        /// Backing field shared by every instance in the process; it stays null until MebKodu is
        /// first assigned.
        /// </summary>
        [XmlIgnore]
        private static string _MebKodu = null;

        [XmlIgnore]
        public static string MebKodu
        {
            get => _MebKodu;
            // Trims the value, rejects anything over 9 characters and right-pads anything under 6
            // with zeros. Example: " 1234 " becomes "123400" and "1234567" is kept as is. A
            // 10-character value throws ArgumentException and leaves the previous value in place.
            set
            {
                var tValue = value.Trim();
                if (tValue.Length > 9)
                {
                    throw new ArgumentException("MEB kodu is not valid: " + value);
                }
                else if (tValue.Length < 6)
                {
                    _MebKodu = tValue.PadRight(6, '0');
                }
                else
                    _MebKodu = tValue;
            }
        }


        /// <summary>
        /// These three flags are set only by CompareGetChanges, so they stay false on a freshly
        /// deserialized snapshot.
        /// </summary>
        [XmlIgnoreAttribute()]
        public bool NewFound { get; private set; }

        [XmlIgnoreAttribute()]
        public bool UpdateFound { get; private set; }

        [XmlIgnoreAttribute()]
        public bool DeletedFound { get; private set; }

        /// <summary>
        /// Any mismatch with the expected root layout surfaces as the inner exception rethrown by
        /// XmlClassSerializer.
        /// </summary>
        public static HddWebServiceResult Create(string XmlResult)
        {
            return XmlClassSerializer.Deserialize<HddWebServiceResult>(XmlResult);
        }


        /// <summary>
        /// Runs the comparison of each collection against its counterpart in Other first, and only
        /// then reads their flags, so the flags reflect this call. Every compared collection of
        /// this snapshot must be non-null, because each one is dereferenced directly. Example: if
        /// only Dersler reports NewFound, this.NewFound becomes true while UpdateFound and
        /// DeletedFound come from the other collections.
        /// </summary>
        public void CompareGetChanges(HddWebServiceResult Other)
        {

            this.Ogretmenler.CompareGetChanges(Other.Ogretmenler);
            this.Dersler.CompareGetChanges(Other.Dersler);
            this.Siniflar.CompareGetChanges(Other.Siniflar);
            this.Programlar.CompareGetChanges(Other.Programlar);
            this.Zamanlar.CompareGetChanges(Other.Zamanlar);
            this.OgretmenMaasUcretleri.CompareGetChanges(Other.OgretmenMaasUcretleri);
            this.OgretmenNobetleri.CompareGetChanges(Other.OgretmenNobetleri);

            this.NewFound = this.Ogretmenler.NewFound || this.Dersler.NewFound || this.Siniflar.NewFound
                            || this.Programlar.NewFound || this.Zamanlar.NewFound || this.OgretmenMaasUcretleri.NewFound
                            || this.OgretmenNobetleri.NewFound;

            this.UpdateFound = this.Ogretmenler.UpdateFound || this.Dersler.UpdateFound || this.Siniflar.UpdateFound
                               || this.Programlar.UpdateFound || this.Zamanlar.UpdateFound || this.OgretmenMaasUcretleri.UpdateFound
                               || this.OgretmenNobetleri.UpdateFound;

            this.DeletedFound = this.Ogretmenler.DeletedFound || this.Dersler.DeletedFound || this.Siniflar.DeletedFound
                               || this.Programlar.DeletedFound || this.Zamanlar.DeletedFound || this.OgretmenMaasUcretleri.DeletedFound
                               || this.OgretmenNobetleri.DeletedFound;

        }
    }

    /// <summary>
    /// Item of the Ogretmenler array; its XML attributes map to the properties below, and equality
    /// compares all of them, including OgretmenID.
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true)]
    [DesignerCategoryAttribute("code")]
    public class OgretmenXml : HddResultXmlAttributeBase
        , IEquatable<OgretmenXml>
        , ICloneable
        , IUpdate<OgretmenXml>
    {
        /// <summary>
        /// When the TCKimlikNo attribute is absent from the XML, the setter never runs, so this
        /// field stays null and TcKimlikGercek is false; once the setter runs, it always stores a
        /// non-empty string, and TcKimlikGercek is false for the "bostcno" placeholder too.
        /// </summary>
        [XmlIgnore]
        private String _TCKimlikNo;
        [XmlIgnore] public bool TcKimlikGercek => !String.IsNullOrEmpty(_TCKimlikNo) && _TCKimlikNo != "bostcno";


        [XmlAttributeAttribute(AttributeName = "OgretmenID")]
        public Guid OgretmenID { get; set; }

        [XmlAttributeAttribute(AttributeName = "TCKimlikNo")]
        public string TCKimlikNo
        {
            get => _TCKimlikNo;
            // Trims the value and keeps it only when exactly 11 characters remain; anything else,
            // including null or empty, is replaced by the literal "bostcno". Example: "
            // 12345678901 " is stored trimmed, while "1234" becomes "bostcno". Two different
            // rejected inputs therefore compare equal.
            set
            {
                var tValue = value?.Trim();

                if (!String.IsNullOrEmpty(tValue) && tValue.Length == 11)
                    _TCKimlikNo = tValue;
                else
                    _TCKimlikNo = "bostcno";
            }
        }

        /// <summary>
        /// Checks the left side for null by reference first, so null == null is true and a null
        /// left side never calls Equals; otherwise it defers to Equals, which handles a null right
        /// side.
        /// </summary>
        public static bool operator ==(OgretmenXml Item1, OgretmenXml Item2)
        {
            if ((object)Item1 == null)
                return (object)Item2 == null;

            return Item1.Equals(Item2);
        }

        public static bool operator !=(OgretmenXml Item1, OgretmenXml Item2)
        {
            return !(Item1 == Item2);
        }

        /// <summary>
        /// Reference equality short-circuits; otherwise every mapped field must match, with strings
        /// compared ordinally. Status is not compared, so two items that differ only in
        /// ChangeStatus are equal.
        /// </summary>
        public bool Equals(OgretmenXml Other)
        {
            return (object)this == (object)Other || ((object)Other != null
                                                          && this.OgretmenID == Other.OgretmenID
                                                          && this.TCKimlikNo == Other.TCKimlikNo
                                                          && this.OgretmenKodu == Other.OgretmenKodu
                                                          && this.Adi == Other.Adi
                                                          && this.Soyadi == Other.Soyadi
                                                          && this.Email == Other.Email
                                                          && this.OgretmenTipi == Other.OgretmenTipi
                                                          && this.BransKodu == Other.BransKodu
                                                          && this.BransAdi == Other.BransAdi
                                                          && this.Idareci == Other.Idareci
                                                          && this.AtolyeSefi == Other.AtolyeSefi
                                                          && this.AlanSefi == Other.AlanSefi
                                                          && this.Koordinator == Other.Koordinator);

        }


        public override int GetHashCode()
        {
            // Built from the fields Equals compares, so equal items hash alike.
            return (OgretmenID, TCKimlikNo, OgretmenKodu, Adi, Soyadi, Email, OgretmenTipi, BransKodu, BransAdi, Idareci,
                AtolyeSefi, AlanSefi, Koordinator).GetHashCode();
        }


        [XmlAttributeAttribute(AttributeName = "Ogr_Kod")] public int OgretmenKodu { get; set; }

        [XmlAttributeAttribute(AttributeName = "Ogr_Adi")]
        public string Adi { get; set; }

        [XmlAttributeAttribute(AttributeName = "Ogr_Soyadi")]
        public string Soyadi { get; set; }

        [XmlAttributeAttribute(AttributeName = "Email")]
        public string Email { get; set; }

        [XmlAttributeAttribute(AttributeName = "OgretmenTipi")]
        public string OgretmenTipi { get; set; }

        [XmlAttributeAttribute(AttributeName = "Brans_Kod")]
        public string BransKodu { get; set; }

        [XmlAttributeAttribute(AttributeName = "Brans_Adi")]
        public string BransAdi { get; set; }

        [XmlAttributeAttribute(AttributeName = "idareci")]
        public bool Idareci { get; set; }

        [XmlAttributeAttribute(AttributeName = "atolyeSefi")]
        public bool AtolyeSefi { get; set; }

        [XmlAttributeAttribute(AttributeName = "alanSefi")]
        public bool AlanSefi { get; set; }

        [XmlAttributeAttribute(AttributeName = "koordinator")]
        public bool Koordinator { get; set; }

        /// <summary>
        /// Uses the typed Equals only for OgretmenXml instances, subclasses included; any other
        /// object, or null, gives false.
        /// </summary>
        public override bool Equals(Object obj)
        {
            return obj is OgretmenXml && Equals((OgretmenXml)obj);
        }

        /// <summary>
        /// MemberwiseClone gives a shallow copy that takes Status and the private _TCKimlikNo
        /// directly, so the 11-character rule in the setter is not applied again.
        /// </summary>
        public virtual OgretmenXml Clone()
        {
            return (OgretmenXml)this.MemberwiseClone();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Copies every field except the key OgretmenID, then Status through the base. Because new
        /// hides the base method, a call through a HddResultXmlAttributeBase reference copies only
        /// Status. TCKimlikNo passes through its setter again, so a stored "bostcno" (7 characters)
        /// is replaced by itself.
        /// </summary>
        public new void UpdateFrom(OgretmenXml NewObj)
        {
            this.TCKimlikNo = NewObj.TCKimlikNo;
            this.OgretmenKodu = NewObj.OgretmenKodu;
            this.Adi = NewObj.Adi;
            this.Soyadi = NewObj.Soyadi;
            this.Email = NewObj.Email;
            this.OgretmenTipi = NewObj.OgretmenTipi;
            this.BransKodu = NewObj.BransKodu;
            this.BransAdi = NewObj.BransAdi;
            this.Idareci = NewObj.Idareci;
            this.AtolyeSefi = NewObj.AtolyeSefi;
            this.AlanSefi = NewObj.AlanSefi;
            this.Koordinator = NewObj.Koordinator;
            base.UpdateFrom(NewObj);

        }

        /// <summary>
        /// Builds a digit string from MebKodu followed by a five-digit random number between 10000
        /// and 99998. Without a MebKodu, it uses that random number followed by a zero-padded
        /// six-digit random value. Examples: MebKodu "123400" with 54321 gives "12340054321", and
        /// no MebKodu with 54321 and 42 gives "54321000042". The string is only returned and is not
        /// assigned to TCKimlikNo here.
        /// </summary>
        public String CreateTcKimlikSanal()
        {
            String StrSanal = null;
            var Rnd = new Random(Guid.NewGuid().GetHashCode());
            var RndNo = Rnd.Next(10000, 99999);

            if (String.IsNullOrEmpty(HddWebServiceResult.MebKodu))
            {
                var strRnd = Rnd.Next(0, 999999).ToString().PadLeft(6, '0');
                StrSanal = RndNo.ToString() + strRnd;
            }
            else
                StrSanal = HddWebServiceResult.MebKodu + RndNo.ToString().PadLeft(5, '0');
            return StrSanal;
        }
    }

    /// <summary>
    /// Item of the Dersler array; equality covers all five mapped attributes, and UpdateFrom copies
    /// all of them except the key DersId.
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true)]
    [DesignerCategoryAttribute("code")]
    public class DersXml : HddResultXmlAttributeBase
        , IEquatable<DersXml>
        , IUpdate<DersXml>
    {
        /// <summary>
        /// Same null handling as the OgretmenXml operators: null equals only null, and everything
        /// else goes to Equals.
        /// </summary>
        public static bool operator ==(DersXml Item1, DersXml Item2)
        {
            if ((object)Item1 == null)
                return (object)Item2 == null;

            return Item1.Equals(Item2);
        }

        public static bool operator !=(DersXml Item1, DersXml Item2)
        {
            return !(Item1 == Item2);
        }

        /// <summary>
        /// Status is excluded here too, so a change in ChangeStatus alone does not make two items
        /// unequal.
        /// </summary>
        public bool Equals(DersXml Other)
        {
            return (object)this == (object)Other || ((object)Other != null
                                                          && this.DersId == Other.DersId
                                                          && this.SeviyeKodu == Other.SeviyeKodu
                                                          && this.DersKodu == Other.DersKodu
                                                          && this.Adi == Other.Adi
                                                          && this.ToplamSaat == Other.ToplamSaat);

        }


        public override int GetHashCode()
        {
            // Built from the fields Equals compares, so equal items hash alike.
            return (DersId, SeviyeKodu, DersKodu, Adi, ToplamSaat).GetHashCode();
        }


        [XmlAttributeAttribute(AttributeName = "DersID")]
        public Guid DersId { get; set; }

        [XmlAttributeAttribute(AttributeName = "SeviyeKodu")]
        public string SeviyeKodu { get; set; }

        [XmlAttributeAttribute(AttributeName = "Ders_Kod")]
        public string DersKodu { get; set; }

        [XmlAttributeAttribute(AttributeName = "Ders_Adi")]
        public string Adi { get; set; }

        /// <summary>
        /// Holds 0 to 255; a larger Ders_Toplam_Saati value in the XML makes the whole
        /// deserialization fail with an overflow error.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "Ders_Toplam_Saati")]
        public byte ToplamSaat { get; set; }

        public override bool Equals(Object obj)
        {
            return obj is DersXml && Equals((DersXml)obj);
        }

        /// <summary>
        /// Leaves DersId untouched, so the item keeps its identity while its other fields and
        /// Status take the new values.
        /// </summary>
        public new void UpdateFrom(DersXml NewObj)
        {
            this.SeviyeKodu = NewObj.SeviyeKodu;
            this.DersKodu = NewObj.DersKodu;
            this.Adi = NewObj.Adi;
            this.ToplamSaat = NewObj.ToplamSaat;
            base.UpdateFrom(NewObj);

        }
    }

    /// <summary>
    /// Item of the Siniflar array, compared on SinifId, SinifKodu and SeviyeKodu.
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true)]
    [DesignerCategoryAttribute("code")]
    public class SinifXml : HddResultXmlAttributeBase
        , IEquatable<SinifXml>
        , IUpdate<SinifXml>
    {
        /// <summary>
        /// True only with a non-empty GUID and both codes present. Example: a Sinif element without
        /// Sinif_Kod leaves SinifKodu null, so IsValid is false.
        /// </summary>
        [XmlIgnore]
        public Boolean IsValid =>
            this.SinifId != Guid.Empty && !String.IsNullOrEmpty(SeviyeKodu) && !String.IsNullOrEmpty(SinifKodu);

        public static bool operator ==(SinifXml Item1, SinifXml Item2)
        {
            if ((object)Item1 == null)
                return (object)Item2 == null;

            return Item1.Equals(Item2);
        }

        public static bool operator !=(SinifXml Item1, SinifXml Item2)
        {
            return !(Item1 == Item2);
        }

        public bool Equals(SinifXml Other)
        {
            return (object)this == (object)Other || ((object)Other != null
                                                          && this.SinifId == Other.SinifId
                                                          && this.SinifKodu == Other.SinifKodu
                                                          && this.SeviyeKodu == Other.SeviyeKodu);

        }


        public override int GetHashCode()
        {
            // Built from the fields Equals compares, so equal items hash alike.
            return (SinifId, SinifKodu, SeviyeKodu).GetHashCode();
        }


        [XmlAttributeAttribute(AttributeName = "SinifID")]
        public Guid SinifId { get; set; }

        [XmlAttributeAttribute(AttributeName = "Sinif_Kod")]
        public string SinifKodu { get; set; }

        [XmlAttributeAttribute(AttributeName = "SeviyeKodu")]
        public string SeviyeKodu { get; set; }

        /// <summary>
        /// Uses the typed Equals; any object that is not a SinifXml gives false.
        /// </summary>
        public override bool Equals(Object obj)
        {
            return obj is SinifXml && this.Equals((SinifXml)obj);
        }

        /// <summary>
        /// SinifId is not copied, so only the two codes and Status change.
        /// </summary>
        public new void UpdateFrom(SinifXml NewObj)
        {
            this.SinifKodu = NewObj.SinifKodu;
            this.SeviyeKodu = NewObj.SeviyeKodu;
            base.UpdateFrom(NewObj);

        }
    }

    /// <summary>
    /// One Blok element of the Bloklar array, holding three GUID references (SID, OID, DID), the
    /// byte attributes bSira, Gun, Saat and Sure, and the D flag.
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true)]
    [DesignerCategoryAttribute("code")]
    public class ProgramXml : HddResultXmlAttributeBase
        , IEquatable<ProgramXml>
        , IUpdate<ProgramXml>
    {

        #region Equals
        public static bool operator ==(ProgramXml Item1, ProgramXml Item2)
        {
            if ((object)Item1 == null)
                return (object)Item2 == null;

            return Item1.Equals(Item2);
        }

        public static bool operator !=(ProgramXml Item1, ProgramXml Item2)
        {
            return !(Item1 == Item2);
        }

        /// <summary>
        /// All eight fields must match, and Status is again ignored; there is no single id field,
        /// and UpdateFrom changes only part of the fields.
        /// </summary>
        public bool Equals(ProgramXml Other)
        {
            return (object)this == (object)Other || ((object)Other != null
                                                          && this.SinifId == Other.SinifId
                                                          && this.OgretmenId == Other.OgretmenId
                                                          && this.DersId == Other.DersId
                                                          && this.BlokSirasi == Other.BlokSirasi
                                                          && this.GunSirasi == Other.GunSirasi
                                                          && this.DersSirasi == Other.DersSirasi
                                                          && this.Sure == Other.Sure
                                                          && this.DagitimYapildi == Other.DagitimYapildi);

        }


        public override int GetHashCode()
        {
            // Built from the fields Equals compares, so equal items hash alike.
            return (SinifId, OgretmenId, DersId, BlokSirasi, GunSirasi, DersSirasi, Sure, DagitimYapildi).GetHashCode();
        }

        #endregion
        [XmlAttributeAttribute(AttributeName = "SID")]
        public Guid SinifId { get; set; }

        [XmlAttributeAttribute(AttributeName = "OID")]
        public Guid OgretmenId { get; set; }

        [XmlAttributeAttribute(AttributeName = "DID")]
        public Guid DersId { get; set; }

        /// <summary>
        /// Each byte attribute holds 0 to 255; a larger or negative value in the XML fails
        /// deserialization of the whole document.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "bSira")]
        public byte BlokSirasi { get; set; }

        [XmlAttributeAttribute(AttributeName = "Gun")]
        public byte GunSirasi { get; set; }

        [XmlAttributeAttribute(AttributeName = "Saat")]
        public byte DersSirasi { get; set; }

        [XmlAttributeAttribute(AttributeName = "Sure")]
        public byte Sure { get; set; }

        /// <summary>
        /// XmlSerializer accepts only true, false, 1 or 0 for the D attribute; any other text fails
        /// deserialization.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "D")]
        public Boolean DagitimYapildi { get; set; }

        public override bool Equals(Object obj)
        {
            return obj is ProgramXml && this.Equals((ProgramXml)obj);
        }

        /// <summary>
        /// Copies DersSirasi, GunSirasi, Sure, DagitimYapildi and the base Status, while SinifId,
        /// OgretmenId, DersId and BlokSirasi keep their current values.
        /// </summary>
        public new void UpdateFrom(ProgramXml NewObj)
        {
            this.DersSirasi = NewObj.DersSirasi;
            this.GunSirasi = NewObj.GunSirasi;
            this.Sure = NewObj.Sure;
            this.DagitimYapildi = NewObj.DagitimYapildi;
            base.UpdateFrom(NewObj);

        }
    }
}
