/*
 * The board's bell schedule as the server sends it and as the cache keeps it: the school's MEB
 * code, the branch, the server's clock, when it was fetched, the lesson times and the behaviour
 * settings. Lesson times come as "HH:mm" text; BaslangicSpan and BitisSpan read them and are null
 * when a time is missing or unreadable. A missing list or settings object
 * arrives as an empty one.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DordaVel.Models
{
    public class TahtaZamanlama
    {
        public long MebKodu { get; set; }
        public string SubeAdi { get; set; }
        public DateTime SunucuZamani { get; set; }
        public DateTime AlinmaZamani { get; set; }
        public List<DersSaati> DersSaatleri { get; set; } = new List<DersSaati>();
        public TahtaDavranisAyarlari Ayarlar { get; set; } = new TahtaDavranisAyarlari();
    }

    public class DersSaati
    {
        /// <summary>1 Pazartesi … 7 Pazar (GeriSayimHesaplayici.GunNumarasi)</summary>
        public int Gun { get; set; }
        public int DersSirasi { get; set; }
        /// <summary>"HH:mm"</summary>
        public string Baslangic { get; set; }
        public string Bitis { get; set; }

        [JsonIgnore]
        public TimeSpan? BaslangicSpan { get { return SaatCoz(Baslangic); } }

        [JsonIgnore]
        public TimeSpan? BitisSpan { get { return SaatCoz(Bitis); } }

        private static TimeSpan? SaatCoz(string saat)
        {
            TimeSpan sonuc;
            if (!string.IsNullOrWhiteSpace(saat)
                && TimeSpan.TryParseExact(saat.Trim(), new[] { @"h\:mm", @"hh\:mm" }, CultureInfo.InvariantCulture, out sonuc)
                && sonuc < TimeSpan.FromDays(1))
                return sonuc;
            return null;
        }
    }

    public class TahtaDavranisAyarlari
    {
        public bool GeriSayimAktif { get; set; }
        public bool YoklamaAktif { get; set; }
        public int DersBitisUyariSaniye { get; set; }
        public int TeneffusBitisUyariSaniye { get; set; }
        public int YoklamaZamanAsimiDakika { get; set; }
    }
}
