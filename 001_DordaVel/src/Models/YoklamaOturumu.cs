/*
 * An attendance session opened by a teacher's PIN: the server's token, the teacher's name and
 * the token's expiry (UTC). TokenGecerli is true while there is a token that has not expired.
 */
using Newtonsoft.Json;
using System;

namespace DordaVel.Models
{
    public class YoklamaOturumu
    {
        public string Token { get; set; }
        public string AdSoyad { get; set; }
        public DateTime SonGecerlilik { get; set; }

        [JsonIgnore]
        public bool TokenGecerli
        {
            get { return !string.IsNullOrEmpty(Token) && DateTime.UtcNow < SonGecerlilik.ToUniversalTime(); }
        }
    }
}
