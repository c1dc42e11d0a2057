/*
 * Holds a board key stored on a USB drive as 'Name=value' lines under a fixed header, ending with
 * an Imza line that signs the rest. KanonikMetin builds the exact signed text and DosyaMetni
 * appends the signature to it. Coz parses file text back and throws FormatException for a bad
 * header, field, number or date. Oku reads the file from a drive root after a size check.
 * SeriNoNormallestir puts serials in one form so a key's serial can be compared with a drive's.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DordaVel.Services
{
    /// <summary>
    /// USB belleğe konan tahta anahtarı: düz metin, imzasıyla birlikte.
    /// </summary>
    public sealed class UsbAnahtarDosyasi
    {
        public const string DosyaAdi = "FENRARIO_TAHTA_ANAHTARI.key";
        public const string Baslik = "FENRARIO-TAHTA-ANAHTARI 1";
        public const int AzamiBoyut = 8192;
        /// <summary>
        /// Dates are written and parsed with this format in the invariant culture, so the signed
        /// text does not depend on the machine's regional settings.
        /// </summary>
        private const string TarihBicimi = "yyyy-MM-dd";

        public string Id { get; set; } = string.Empty;
        public string Sahibi { get; set; } = string.Empty;
        public long MebKodu { get; set; }
        public string SeriNo { get; set; } = string.Empty;
        public DateTime Olusturma { get; set; }
        public DateTime? Bitis { get; set; }
        public string Imza { get; set; } = string.Empty;

        /// <summary>İmzalanan/doğrulanan metin. Her iki uçta aynı şekilde kurulur.</summary>
        public string KanonikMetin()
        {
            // Field order, the '\n' separators and the number and date formatting are all part of
            // the signed bytes, so changing any of them breaks every existing signature. Imza is
            // left out and there is no trailing newline. A null Bitis gives the line 'Bitis=' with
            // nothing after it.
            return Baslik + "\n"
                + "Id=" + Id + "\n"
                + "Sahibi=" + Sahibi + "\n"
                + "MebKodu=" + MebKodu.ToString(CultureInfo.InvariantCulture) + "\n"
                + "SeriNo=" + SeriNo + "\n"
                + "Olusturma=" + Olusturma.ToString(TarihBicimi, CultureInfo.InvariantCulture) + "\n"
                + "Bitis=" + (Bitis.HasValue ? Bitis.Value.ToString(TarihBicimi, CultureInfo.InvariantCulture) : string.Empty);
        }

        /// <summary>Dosyaya yazılan tam metin: kanonik alanlar + imza.</summary>
        public string DosyaMetni()
        {
            return KanonikMetin() + "\nImza=" + Imza + "\n";
        }

        /// <summary>Dosya metninden çözer. Biçim bozuksa FormatException.</summary>
        public static UsbAnahtarDosyasi Coz(string metin)
        {
            var satirlar = metin.Replace("\r", string.Empty).Split('\n');
            if (satirlar.Length == 0 || satirlar[0].Trim() != Baslik)
                throw new FormatException("Anahtar dosyası tanınmadı.");

            var alanlar = new Dictionary<string, string>(StringComparer.Ordinal);
            for (int i = 1; i < satirlar.Length; i++)
            {
                int esit = satirlar[i].IndexOf('=');
                // Only the first '=' splits, so base64 padding at the end of Imza survives. Lines
                // with no name before '=' are ignored, and a repeated name keeps its last value.
                if (esit > 0)
                    alanlar[satirlar[i].Substring(0, esit)] = satirlar[i].Substring(esit + 1);
            }

            var sonuc = new UsbAnahtarDosyasi
            {
                Id = Alan(alanlar, "Id"),
                Sahibi = Alan(alanlar, "Sahibi"),
                MebKodu = long.Parse(Alan(alanlar, "MebKodu"), NumberStyles.None, CultureInfo.InvariantCulture),
                SeriNo = Alan(alanlar, "SeriNo"),
                Olusturma = DateTime.ParseExact(Alan(alanlar, "Olusturma"), TarihBicimi, CultureInfo.InvariantCulture),
                Imza = Alan(alanlar, "Imza"),
            };

            string bitis = Alan(alanlar, "Bitis");
            if (bitis.Length > 0)
                sonuc.Bitis = DateTime.ParseExact(bitis, TarihBicimi, CultureInfo.InvariantCulture);

            return sonuc;
        }

        /// <summary>Sürücü kökünden okur. Dosya yoksa FileNotFoundException.</summary>
        public static UsbAnahtarDosyasi Oku(string surucuKoku)
        {
            var yol = Path.Combine(surucuKoku, DosyaAdi);
            var bilgi = new FileInfo(yol);
            if (bilgi.Length > AzamiBoyut)
                throw new FormatException("Anahtar dosyası çok büyük.");
            return Coz(File.ReadAllText(yol, Encoding.UTF8));
        }

        /// <summary>
        /// Seri numaraları türlü biçimlerde gelebiliyor (0123-ABCD, boş, vb.).
        /// Karşılaştırmadan önce tek bir biçime indirir.
        /// </summary>
        public static string SeriNoNormallestir(string seri)
        {
            if (string.IsNullOrWhiteSpace(seri))
                return string.Empty;
            // Hyphens are removed, then spaces are trimmed and letters upper-cased: ' 0123-abcd '
            // becomes '0123ABCD'. A 12-character '00000123ABCD' is then cut to its last 8
            // characters, '0123ABCD'.
            var temiz = seri.Replace("-", string.Empty).Trim().ToUpperInvariant();
            // Uzun değerlerde yalnız sondaki 8 karakter karşılaştırılır.
            if (temiz.Length > 8)
                temiz = temiz.Substring(temiz.Length - 8);
            return temiz;
        }

        private static string Alan(Dictionary<string, string> alanlar, string ad)
        {
            string deger;
            if (!alanlar.TryGetValue(ad, out deger))
                throw new FormatException("Anahtar dosyasında '" + ad + "' alanı yok.");
            // Values are trimmed, so spaces around a value are dropped both here and in the
            // canonical text rebuilt from them.
            return deger.Trim();
        }
    }
}
