/*
 * Checks a parsed key without any network access. It first verifies the RSA signature over the
 * canonical text against the embedded public key, then checks that the key matches the drive's
 * serial and the board's school code and is not past its expiry. Dogrula stops at the first
 * failing check and returns its message, or null when all checks pass.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace DordaVel.Services
{
    /// <summary>
    /// Anahtar dosyasını doğrular, USB belleğe bağlar, tahtayı ve süreyi kontrol eder.
    /// Yerel olduğu için internetsiz çalışır.
    /// </summary>
    public static class UsbAnahtarDogrulayici
    {
        /// <summary>
        /// Yayıncı anahtarının açık anahtarı.
        /// </summary>
        public const string AcikAnahtarXml =
            "<RSAKeyValue><Modulus>34+owDiGhnzESI4NeWe7zRGd+RJK2QIlcEWNwUVuegjW+xLL/Hyp7YtZUPZXzSIeuHHqVtCZuGhmXwXSWlXMk8nYfVX53+NoKu0guK8Rth4h4rMYmP/1xP/QQVg31Ub8uG7/sZt1ojq3p3UuF6hS1Sut+p9ZnSm1XMu9FOFZjhf6tZsO85aJRMj+UiGbsZ1pUm/GSFhXur9VToDdXvkj8FJD4m1kLazQBGqsrpeRVkd8nrypMHMmKd0lGKJM0ma+Vaa3LsvWyFCtmK0noXCgKNejwESrzd2CJq6dIzkL0+hNcIcrXbnuq+6DYGb8hdFXDZ6awcU5KdDbmpyIijjQTQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        /// <summary>İmza geçerli mi (yalnız kriptografi — diğer kontroller Dogrula'da)</summary>
        public static bool ImzaGecerliMi(UsbAnahtarDosyasi anahtar)
        {
            byte[] imza;
            // An Imza that is not valid base64 counts as a bad signature instead of throwing.
            try { imza = Convert.FromBase64String(anahtar.Imza); }
            catch (FormatException) { return false; }

            using (var rsa = RSA.Create())
            {
                rsa.FromXmlString(AcikAnahtarXml);
                // Verification uses SHA-256 with PKCS#1 v1.5 padding over the UTF-8 bytes of
                // KanonikMetin, so the signing side must use the same three.
                return rsa.VerifyData(Encoding.UTF8.GetBytes(anahtar.KanonikMetin()),
                    imza, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
        }

        /// <summary>
        /// Anahtarı koşullara bağlar. Başarıda null, hatada açıklama metni döner.
        /// </summary>
        public static string Dogrula(UsbAnahtarDosyasi anahtar, string surucuSeriNo, long tahtaMebKodu, DateTime bugun)
        {
            if (!ImzaGecerliMi(anahtar))
                return "Anahtar imzası geçersiz.";

            string hedef = UsbAnahtarDosyasi.SeriNoNormallestir(surucuSeriNo);
            // An unreadable drive serial (SeriNo returns null) normalizes to empty and is rejected
            // here, so it can never equal a key whose SeriNo is also empty.
            if (hedef.Length == 0)
                return "USB belleğin seri numarası okunamadı.";

            if (!string.Equals(hedef, UsbAnahtarDosyasi.SeriNoNormallestir(anahtar.SeriNo), StringComparison.Ordinal))
                return "Anahtar bu USB belleğe ait değil (kopyalanmış).";

            // A key with MebKodu 0 is not tied to any school.
            if (anahtar.MebKodu != 0 && anahtar.MebKodu != tahtaMebKodu)
                return "Anahtar bu okula ait değil.";

            // Only dates are compared, so the key still passes on its Bitis day and fails from the
            // next day on.
            if (anahtar.Bitis.HasValue && bugun.Date > anahtar.Bitis.Value.Date)
                return "Anahtarın süresi " + anahtar.Bitis.Value.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) + " tarihinde dolmuş.";

            return null;
        }
    }
}
