/*
 * Decides, from the day's lesson times, which countdown to show at a given moment and which lesson
 * to display. Lessons are filtered to the moment's weekday and ordered by DersSirasi; entries
 * missing a start or end time are skipped by the checks that need them. Hesapla reports a starting
 * break within DersBitisUyariSaniye seconds of a running lesson's end, or a starting lesson within
 * TeneffusBitisUyariSaniye seconds of the next start, and otherwise returns null.
 */
using DordaVel.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DordaVel.Services
{
    public static class GeriSayimHesaplayici
    {
        public static int GunNumarasi(DayOfWeek gun)
        {
            // Maps DayOfWeek to 1 for Monday through 7 for Sunday, matching DersSaati.Gun; Sunday
            // is 0 in DayOfWeek.
            return gun == DayOfWeek.Sunday ? 7 : (int)gun;
        }

        public static List<DersSaati> GununDersleri(IEnumerable<DersSaati> dersSaatleri, DateTime an)
        {
            if (dersSaatleri == null)
                return new List<DersSaati>();

            int gun = GunNumarasi(an.DayOfWeek);
            return dersSaatleri
                .Where(d => d.Gun == gun)
                .OrderBy(d => d.DersSirasi)
                .ToList();
        }

        public static GeriSayimDurumu Hesapla(IEnumerable<DersSaati> dersSaatleri, TahtaDavranisAyarlari ayarlar, DateTime an)
        {
            if (ayarlar == null || !ayarlar.GeriSayimAktif)
                return null;

            var dersler = GununDersleri(dersSaatleri, an);
            if (dersler.Count == 0)
                return null;

            TimeSpan suan = an.TimeOfDay;

            // Önce: şu an bir ders mi devam ediyor?
            foreach (var ders in dersler)
            {
                TimeSpan? baslangic = ders.BaslangicSpan;
                TimeSpan? bitis = ders.BitisSpan;

                if (!baslangic.HasValue || !bitis.HasValue)
                    continue;

                // The start is inclusive and the end exclusive, so at exactly the end time the
                // lesson is no longer running.
                if (suan >= baslangic.Value && suan < bitis.Value)
                {
                    TimeSpan kalan = bitis.Value - suan;
                    // Example: a lesson ending at 10:40, checked at 10:38:30, leaves 90 seconds.
                    // With a 120-second warning this returns TeneffuseGiriliyor; with a 60-second
                    // warning it returns null.
                    if (kalan.TotalSeconds <= ayarlar.DersBitisUyariSaniye)
                    {
                        return new GeriSayimDurumu
                        {
                            Tur = GeriSayimTuru.TeneffuseGiriliyor,
                            Kalan = kalan,
                            Ders = ders
                        };
                    }
                    // Returning here means a nearby next lesson is never announced while another
                    // lesson is still running.
                    return null; // ders henüz bitmeye yakın değil
                }
            }

            // Sonra: ders yok; yaklaşan ilk dersi bul
            DersSaati yaklasan = dersler
                .Where(d => d.BaslangicSpan.HasValue && d.BaslangicSpan.Value > suan)
                .OrderBy(d => d.BaslangicSpan.Value)
                .FirstOrDefault();

            if (yaklasan != null && yaklasan.BaslangicSpan.HasValue)
            {
                TimeSpan kalan = yaklasan.BaslangicSpan.Value - suan;
                // Example: with the next lesson at 10:50 and the time 10:45, 300 seconds remain,
                // which passes a 300-second warning because the check is inclusive.
                if (kalan.TotalSeconds <= ayarlar.TeneffusBitisUyariSaniye)
                {
                    return new GeriSayimDurumu
                    {
                        Tur = GeriSayimTuru.DersBasliyor,
                        Kalan = kalan,
                        Ders = yaklasan
                    };
                }
            }

            return null;
        }

        public static DersSaati SuAnkiVeyaYaklasanDers(IEnumerable<DersSaati> dersSaatleri, DateTime an)
        {
            var dersler = GununDersleri(dersSaatleri, an);
            if (dersler.Count == 0)
                return null;

            TimeSpan suan = an.TimeOfDay;

            var devam = dersler.FirstOrDefault(d =>
                d.BaslangicSpan.HasValue && d.BitisSpan.HasValue &&
                suan >= d.BaslangicSpan.Value && suan < d.BitisSpan.Value);
            if (devam != null)
                return devam;

            var yaklasan = dersler
                .Where(d => d.BaslangicSpan.HasValue && d.BaslangicSpan.Value > suan)
                .OrderBy(d => d.BaslangicSpan.Value)
                .FirstOrDefault();
            if (yaklasan != null)
                return yaklasan;

            // After the day's last lesson, the one ending latest is returned, so a day with at
            // least one end time always yields a lesson.
            return dersler
                .Where(d => d.BitisSpan.HasValue)
                .OrderByDescending(d => d.BitisSpan.Value)
                .FirstOrDefault();
        }
    }
}
