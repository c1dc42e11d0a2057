/*
 * Rules that need no server: the string helpers, the countdown and lesson choice of
 * GeriSayimHesaplayici, the lesson time reading of DersSaati and the USB key file's parsing and
 * signature check (an unsigned or tampered key is refused; no valid key is made here).
 */
using DordaVel.Extensions;
using DordaVel.Models;
using DordaVel.Services;
using System;
using System.Collections.Generic;
using Xunit;

namespace DordaVel.Tests
{
    public class KuralTestleri
    {
        // 2026-12-14 bir Pazartesi.
        private static readonly DateTime Pazartesi = new DateTime(2026, 12, 14);

        /// <summary>
        /// The lessons are out of order on purpose. The third lesson has an unreadable start time,
        /// and one lesson falls on day 7.
        /// </summary>
        private static readonly List<DersSaati> Dersler = new List<DersSaati>
        {
            new DersSaati { Gun = 1, DersSirasi = 2, Baslangic = "09:20", Bitis = "10:00" },
            new DersSaati { Gun = 1, DersSirasi = 1, Baslangic = "08:30", Bitis = "09:10" },
            new DersSaati { Gun = 1, DersSirasi = 3, Baslangic = "bozuk", Bitis = "11:00" },
            new DersSaati { Gun = 7, DersSirasi = 1, Baslangic = "12:00", Bitis = "12:40" }
        };

        /// <summary>
        /// Warns 120 seconds before a lesson ends and 300 seconds before a break ends.
        /// </summary>
        private static readonly TahtaDavranisAyarlari Ayarlar = new TahtaDavranisAyarlari
        {
            GeriSayimAktif = true, DersBitisUyariSaniye = 120, TeneffusBitisUyariSaniye = 300
        };

        /// <summary>
        /// Builds the moment on the fixed Monday; passing null ayarlar falls back to the shared
        /// settings.
        /// </summary>
        private static GeriSayimDurumu Hesapla(int saat, int dakika, int saniye = 0, TahtaDavranisAyarlari ayarlar = null)
        {
            return GeriSayimHesaplayici.Hesapla(Dersler, ayarlar ?? Ayarlar, Pazartesi.Add(new TimeSpan(saat, dakika, saniye)));
        }

        [Fact]
        public void MetinYardimcilari()
        {
            Assert.Equal("GUSIOCgusioc", "ĞÜŞİÖÇğüşıöç".ToStringRemoveTurkishCharacters());
            Assert.Equal("b", "abc".RemoveFirstAndLastCharacter());
            Assert.Equal("bc", "abc".RemoveFirstCharacter());
            Assert.Equal("ab", "abc".RemoveLastCharacter());
            Assert.Equal("cba", "abc".Reverse());
            Assert.Equal("Mehmet Kaya", " mEHMET kAYA ".UppercaseFirstEach());
            Assert.Equal("123", "1.2.3".SplitAndJoin());
            // A one-character string is expected to throw when both ends are removed.
            Assert.Throws<ArgumentOutOfRangeException>(() => "a".RemoveFirstAndLastCharacter());
        }

        [Fact]
        public void GeriSayim_DersSonuYaklasincaTeneffusSayar()
        {
            // Lesson 1 ends at 09:10, so at 09:08:30 there are 90 seconds left, within the
            // 120-second window.
            var durum = Hesapla(9, 8, 30);
            Assert.Equal(GeriSayimTuru.TeneffuseGiriliyor, durum.Tur);
            Assert.Equal(TimeSpan.FromSeconds(90), durum.Kalan);
            Assert.Equal(1, durum.Ders.DersSirasi);
            // At 09:07 there are 180 seconds left, outside the window. With GeriSayimAktif left
            // unset, the same moment is expected to give null.
            Assert.Null(Hesapla(9, 7));
            Assert.Null(Hesapla(9, 8, 30, new TahtaDavranisAyarlari { DersBitisUyariSaniye = 120 }));
        }

        [Fact]
        public void GeriSayim_TeneffusteSonrakiDersiSayarSinirDahil()
        {
            // Lesson 2 starts at 09:20, which is exactly 300 seconds after 09:15, so the window
            // includes its edge. At 09:14:59 there are 301 seconds left and the result is null.
            var durum = Hesapla(9, 15);
            Assert.Equal(GeriSayimTuru.DersBasliyor, durum.Tur);
            Assert.Equal(2, durum.Ders.DersSirasi);
            Assert.Equal(TimeSpan.FromMinutes(5), durum.Kalan);
            Assert.Null(Hesapla(9, 14, 59));
            // Bitiş anında ders bitmiş sayılır.
            Assert.Equal(GeriSayimTuru.DersBasliyor, Hesapla(9, 10, 0, new TahtaDavranisAyarlari { GeriSayimAktif = true, TeneffusBitisUyariSaniye = 600 }).Tur);
            // At 12:00 on the Monday no countdown is expected.
            Assert.Null(Hesapla(12, 0));
        }

        [Fact]
        public void DersSecimi_GuneGoreSiraliSuAnkiSonrakiVeSonDers()
        {
            var gunun = GeriSayimHesaplayici.GununDersleri(Dersler, Pazartesi);
            // Monday's lessons are expected sorted by DersSirasi, and the one with a bad start
            // time is still included.
            Assert.Equal(new[] { 1, 2, 3 }, gunun.ConvertAll(d => d.DersSirasi));
            Assert.Equal(7, GeriSayimHesaplayici.GunNumarasi(DayOfWeek.Sunday));
            // Six days after the Monday is a Sunday, day 7, whose only lesson starts at 12.
            Assert.Equal(12, GeriSayimHesaplayici.GununDersleri(Dersler, Pazartesi.AddDays(6))[0].BaslangicSpan.Value.Hours);

            // 8.6 hours is 08:36, inside lesson 1. 9.2 hours is 09:12, in the break, so lesson 2
            // is next. At 15:00 the last lesson, 3, is expected.
            Assert.Equal(1, GeriSayimHesaplayici.SuAnkiVeyaYaklasanDers(Dersler, Pazartesi.AddHours(8.6)).DersSirasi);
            Assert.Equal(2, GeriSayimHesaplayici.SuAnkiVeyaYaklasanDers(Dersler, Pazartesi.AddHours(9.2)).DersSirasi);
            Assert.Equal(3, GeriSayimHesaplayici.SuAnkiVeyaYaklasanDers(Dersler, Pazartesi.AddHours(15)).DersSirasi);
            // The next day has no lessons, and a null list gives an empty result.
            Assert.Null(GeriSayimHesaplayici.SuAnkiVeyaYaklasanDers(Dersler, Pazartesi.AddDays(1)));
            Assert.Empty(GeriSayimHesaplayici.GununDersleri(null, Pazartesi));
        }

        [Fact]
        public void DersSaati_OkunamayanSaatBostur()
        {
            // A one-digit hour parses, an hour of 25 does not, and an unset time gives null.
            Assert.Equal(new TimeSpan(8, 5, 0), new DersSaati { Baslangic = "8:05" }.BaslangicSpan);
            Assert.Null(new DersSaati { Baslangic = "25:00" }.BaslangicSpan);
            Assert.Null(new DersSaati().BitisSpan);
        }

        /// <summary>
        /// The text ends with "Imza=" so each test appends its own signature value.
        /// </summary>
        private static readonly string AnahtarMetni = UsbAnahtarDosyasi.Baslik + "\nId=A1\nSahibi=Ayşe Yılmaz\nMebKodu=999999\nSeriNo=0123-ABCD\nOlusturma=2026-01-01\nBitis=2027-01-01\nImza=";

        [Fact]
        public void UsbAnahtari_CozulurImzasizVeBozukAnahtarReddedilir()
        {
            // A trailing CRLF is accepted on parsing, and DosyaMetni writes the text back with a
            // plain "\n".
            var anahtar = UsbAnahtarDosyasi.Coz(AnahtarMetni + "AAAA\r\n");
            Assert.Equal(999999, anahtar.MebKodu);
            Assert.Equal(new DateTime(2027, 1, 1), anahtar.Bitis);
            Assert.Equal(AnahtarMetni + "AAAA\n", anahtar.DosyaMetni());
            // A well-formed key whose serial, code and date all match is still refused with a
            // message for its signature.
            Assert.Equal("Anahtar imzası geçersiz.", UsbAnahtarDogrulayici.Dogrula(anahtar, "0123ABCD", 999999, new DateTime(2026, 6, 1)));
            anahtar.Imza = "base64 değil";
            // A value that is not Base64 makes the check return false rather than throw.
            Assert.False(UsbAnahtarDogrulayici.ImzaGecerliMi(anahtar));

            Assert.Equal("0123ABCD", UsbAnahtarDosyasi.SeriNoNormallestir(" 0000-0123-abcd "));
            Assert.Equal(string.Empty, UsbAnahtarDosyasi.SeriNoNormallestir(null));
            // A wrong header line, or a missing MebKodu field, is expected to throw
            // FormatException.
            Assert.Throws<FormatException>(() => UsbAnahtarDosyasi.Coz("BASKA 1\nId=A1"));
            Assert.Throws<FormatException>(() => UsbAnahtarDosyasi.Coz(AnahtarMetni.Replace("MebKodu=999999\n", "")));
        }
    }
}
