/*
 * Signs a request to the school's server so that it can tell the request comes from a board of
 * this program: X-Tahta-Id carries the board id, X-Tahta-Zaman the Unix time in seconds, and
 * X-Tahta-Imza the base64 HMAC-SHA256 of "METHOD\nPATH\nTIME", keyed with the UTF-8 text of
 * Settings.GuidCommon, the secret this program shares with its server.
 */
using DordaVel.Properties;
using System;
using System.Globalization;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;

namespace DordaVel.Services
{
    public static class TahtaImza
    {
        public const string IdBasligi = "X-Tahta-Id";
        public const string ZamanBasligi = "X-Tahta-Zaman";
        public const string ImzaBasligi = "X-Tahta-Imza";

        public static void Imzala(HttpRequestMessage istek, string tahtaId)
        {
            string zaman = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture);
            string metin = istek.Method.Method.ToUpperInvariant() + "\n" + istek.RequestUri.AbsolutePath + "\n" + zaman;

            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(Settings.Default.GuidCommon.ToString())))
            {
                istek.Headers.Add(IdBasligi, tahtaId);
                istek.Headers.Add(ZamanBasligi, zaman);
                istek.Headers.Add(ImzaBasligi, Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(metin))));
            }
        }
    }
}
