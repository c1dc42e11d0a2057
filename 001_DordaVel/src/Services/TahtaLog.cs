/*
 * The board's log: Yaz appends one line (time, category, message) to tahta.log in the folder
 * that DersSaatiService caches the schedule into. Calls from several threads are serialized, and
 * a failed write is dropped, so logging never throws to its caller.
 */
using System;
using System.IO;

namespace DordaVel.Services
{
    public static class TahtaLog
    {
        private static readonly object Kilit = new object();

        public static string DosyaYolu
        {
            get { return Path.Combine(Path.GetDirectoryName(DersSaatiService.OnbellekYoluBelirle()), "tahta.log"); }
        }

        public static void Yaz(string kategori, string mesaj)
        {
            try
            {
                string satir = string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}{3}", DateTime.Now, kategori, mesaj, Environment.NewLine);
                lock (Kilit)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(DosyaYolu));
                    File.AppendAllText(DosyaYolu, satir);
                }
            }
            catch
            {
                // Günlük yazılamazsa işi yapan kodu durdurmaz.
            }
        }
    }
}
