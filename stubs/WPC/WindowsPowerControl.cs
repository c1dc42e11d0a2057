/*
 * STAND-IN for the Windows power control library (namespace WPC). It changes nothing on the
 * machine: each action appends a line (time, action) to the log file named by the environment
 * variable WPC_KAYIT, or wpc-kayit.log in the temporary folder, and answers true.
 * HibernateSupported and SleepSupported read /sys/power/state ("disk", "mem"); false where the
 * file is absent.
 */
using System;
using System.IO;

namespace WPC
{
    public class WindowsPowerControl
    {
        private static readonly object Kilit = new object();

        public static string KayitDosyasi =>
            Environment.GetEnvironmentVariable("WPC_KAYIT") ?? Path.Combine(Path.GetTempPath(), "wpc-kayit.log");

        public bool HibernateSupported => GucDurumu().Contains("disk");
        public bool SleepSupported => GucDurumu().Contains("mem");

        public bool Shutdown() => Kaydet("Shutdown");
        public bool Restart() => Kaydet("Restart");
        public bool Hibernate() => Kaydet("Hibernate");
        public bool Sleep() => Kaydet("Sleep");
        public bool Lock() => Kaydet("Lock");
        public bool LogOff() => Kaydet("LogOff");

        private static string GucDurumu()
        {
            try { return File.ReadAllText("/sys/power/state"); }
            catch { return string.Empty; }
        }

        private static bool Kaydet(string islem)
        {
            lock (Kilit)
                File.AppendAllText(KayitDosyasi, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + islem + Environment.NewLine);
            return true;
        }
    }
}
