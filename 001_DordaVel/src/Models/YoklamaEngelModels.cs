/*
 * Plain data classes that Newtonsoft.Json reads from JSON replies and writes back. Two reply
 * shapes wrap a found flag, shared context ids and a list of lesson or teacher choices. Student
 * and absence-status records carry the attendance data. Properties marked JsonIgnore are computed
 * or UI-only and never appear in the JSON. ToString overrides return the display name, so list
 * controls can show the objects directly. YoklamaKayitSonucu carries a save outcome and is built
 * through its two factory methods.
 */
using Newtonsoft.Json;
using System;

namespace DordaVel.Models
{
    public class YoklamaDersi
    {
        public Guid? SinifID { get; set; }
        public string SinifKodu { get; set; }
        public Guid? SinifDersID { get; set; }
        public Guid? DersID { get; set; }
        public string DersAdi { get; set; }
        public int? DersSirasi { get; set; }
        public int? HaftaGunu { get; set; }
        public Guid? KisiID { get; set; }
        public string AdSoyad { get; set; }

        [JsonIgnore]
        public string GosterimAdi
        {
            get
            {
                // Blank or whitespace parts become empty and the rest are trimmed. SinifKodu " 9A
                // " with DersAdi "Fizik" gives "9A · Fizik", SinifKodu alone gives "9A", and when
                // both are blank the result is the literal "Ders".
                var sinif = string.IsNullOrWhiteSpace(SinifKodu) ? "" : SinifKodu.Trim();
                var ders = string.IsNullOrWhiteSpace(DersAdi) ? "" : DersAdi.Trim();
                if (!string.IsNullOrEmpty(sinif) && !string.IsNullOrEmpty(ders))
                    return sinif + " · " + ders;
                if (!string.IsNullOrEmpty(sinif))
                    return sinif;
                if (!string.IsNullOrEmpty(ders))
                    return ders;
                return "Ders";
            }
        }

        [JsonIgnore]
        public bool GecerliDers
        {
            get
            {
                // Both the class id and the person id must be present and differ from Guid.Empty.
                // No other field is checked, so an entry whose SinifDersID or DersID is null still
                // counts as valid.
                return SinifID.HasValue && SinifID.Value != Guid.Empty
                    && KisiID.HasValue && KisiID.Value != Guid.Empty;
            }
        }

        public override string ToString()
        {
            return GosterimAdi;
        }
    }

    public class DersBaglamiYaniti
    {
        /// <summary>
        /// Only this property is renamed, to the lowercase JSON key found. The others bind by their
        /// own names, which Newtonsoft matches case-insensitively by default.
        /// </summary>
        [JsonProperty("found")]
        public bool Bulundu { get; set; }
        public Guid? OkulID { get; set; }
        public Guid? DersYiliID { get; set; }
        public int? DonemID { get; set; }
        public string DatabaseName { get; set; }
        public int? did { get; set; }
        /// <summary>
        /// After deserialization Onerilen is a separate object from every entry in Secenekler, so
        /// finding it in that list has to be done by comparing ids rather than references.
        /// </summary>
        public YoklamaDersi Onerilen { get; set; }
        public System.Collections.Generic.List<YoklamaDersi> Secenekler { get; set; }
    }

    public class YoklamaOgretmen
    {
        public Guid? KisiID { get; set; }
        public string AdSoyad { get; set; }
        public string Brans { get; set; }

        [JsonIgnore]
        public string GosterimAdi
        {
            get
            {
                // A blank Brans shows the name alone, or "-" when AdSoyad is null. AdSoyad "Ali
                // Veli" with Brans "Fizik" gives "Ali Veli (Fizik)".
                return string.IsNullOrWhiteSpace(Brans)
                    ? (AdSoyad ?? "-")
                    : (AdSoyad + " (" + Brans + ")");
            }
        }

        public override string ToString()
        {
            return GosterimAdi;
        }
    }

    public class OgretmenListesiYaniti
    {
        [JsonProperty("found")]
        public bool Bulundu { get; set; }
        public Guid? OkulID { get; set; }
        public Guid? DersYiliID { get; set; }
        public int? DonemID { get; set; }
        public string DatabaseName { get; set; }
        public int? did { get; set; }
        public System.Collections.Generic.List<YoklamaOgretmen> Ogretmenler { get; set; }
    }

    public class YoklamaOgrenci
    {
        public Guid? OgrenciID { get; set; }
        public long? Numarasi { get; set; }
        public string Adi { get; set; }
        public string Soyadi { get; set; }
        public int? DevamsizlikKodID { get; set; }
        public string Aciklama { get; set; }
        public bool NobetciMi { get; set; }
        public string NobetLokasyonu { get; set; }
        public int? GunlukDevamsizlikKodID { get; set; }
        public string GunlukAciklama { get; set; }

        /// <summary>
        /// This value is never read from or written to JSON, so it is 0 on every freshly
        /// deserialized student until the UI sets it.
        /// </summary>
        [JsonIgnore]
        public int SecilenDurum { get; set; }

        [JsonIgnore]
        public string AdSoyad
        {
            get
            {
                // Each part is trimmed and the joined text is trimmed again, so a missing part
                // leaves no stray space. Adi null with Soyadi " Kaya" gives "Kaya", and both null
                // give an empty string.
                var a = Adi == null ? "" : Adi.Trim();
                var s = Soyadi == null ? "" : Soyadi.Trim();
                return (a + " " + s).Trim();
            }
        }

        [JsonIgnore]
        public string NumaraMetni
        {
            get { return Numarasi.HasValue ? Numarasi.Value.ToString() : "-"; }
        }
    }

    public class DevamsizlikDurumu
    {
        public int? id { get; set; }
        public string name { get; set; }
        public string name_eng { get; set; }
        public int? parent_id { get; set; }
        public string text { get; set; }
        public int? value { get; set; }
        public string description { get; set; }

        [JsonIgnore]
        public int Sira
        {
            // The id is preferred, then value, then 0 when both are null. An entry with id null
            // and value 3 gets 3.
            get { return id ?? value ?? 0; }
        }

        [JsonIgnore]
        public string Etiket
        {
            get
            {
                // The label falls back from name to text to name_eng, skipping blank ones, and
                // ends at "-" when all three are blank.
                return !string.IsNullOrWhiteSpace(name) ? name : (!string.IsNullOrWhiteSpace(text) ? text : (!string.IsNullOrWhiteSpace(name_eng) ? name_eng : "-"));
            }
        }
    }

    public class YoklamaKayitSonucu
    {
        public bool Basarili { get; set; }
        public string Mesaj { get; set; }

        /// <summary>
        /// The success result leaves Mesaj null, while Hata always carries the given message.
        /// </summary>
        public static YoklamaKayitSonucu Basari()
        {
            return new YoklamaKayitSonucu { Basarili = true };
        }

        public static YoklamaKayitSonucu Hata(string mesaj)
        {
            return new YoklamaKayitSonucu { Basarili = false, Mesaj = mesaj };
        }
    }
}
