/*
 * What the tests share: the repository's folders, the school server stand-in (started here when
 * it is not already answering, stopped at the end), HTTP helpers for its command and record
 * endpoints, and an orderer that runs a class's tests by name.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace DordaVel.Tests
{
    /// <summary>
    /// Static helpers shared by every test class. All HTTP goes through one client, and each call
    /// blocks on .Result, so the tests stay synchronous.
    /// </summary>
    public static class Ortam
    {
        /// <summary>
        /// The school server listens on this address. SunucuOrtami passes it as --urls, so the two
        /// must agree.
        /// </summary>
        public const string SunucuAdresi = "http://localhost:5080";
        /// <summary>
        /// Tests switch the program to this address when a request has to fail to connect. Nothing
        /// in these tests starts a listener on this port.
        /// </summary>
        public const string KapaliAdres = "http://localhost:5099";
        /// <summary>
        /// One client is reused for every request. A request that takes longer than 20 seconds
        /// throws instead of holding the test.
        /// </summary>
        public static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        public static string Kok
        {
            get
            {
                // The search starts in the folder that holds the test assembly.
                var dizin = new DirectoryInfo(Path.GetDirectoryName(typeof(Ortam).Assembly.Location));
                // Each pass moves up one folder until a child named "stubs" exists. That folder is
                // the root that every other test path is built from.
                while (!Directory.Exists(Path.Combine(dizin.FullName, "stubs")))
                    dizin = dizin.Parent;
                return dizin.FullName;
            }
        }

        public static JArray Kayitlar()
        {
            // Returns every record the server has logged, as a JSON array. Callers filter on the
            // "tur" field and read the payload from "icerik".
            return JArray.Parse(Http.GetStringAsync(SunucuAdresi + "/api/kayitlar").Result);
        }

        /// <summary>Bir koşul sağlanana dek (en çok süre kadar) bekler.</summary>
        public static bool Bekle(Func<bool> kosul, int saniye = 20)
        {
            // The deadline uses local time. With the default of 20 seconds the condition is polled
            // about 100 times, 200 ms apart.
            var son = DateTime.Now.AddSeconds(saniye);
            // An exception counts as "not yet". A server that is still starting, or a record that
            // does not exist yet, does not end the wait early.
            Func<bool> dene = () => { try { return kosul(); } catch (Exception) { return false; } };
            while (DateTime.Now < son)
            {
                if (dene()) return true;
                Thread.Sleep(200);
            }
            // One last check runs after the deadline without the try/catch, so a condition that
            // still throws reports its exception instead of a plain false.
            return kosul();
        }

        /// <summary>Sunucu aracılığıyla tahtalara komut yollar, RequestId'yi döner.</summary>
        public static string KomutGonder(string json)
        {
            var yanit = Http.PostAsync(SunucuAdresi + "/api/komut", new StringContent(json, Encoding.UTF8, "application/json")).Result;
            // A non-success status throws here, before the body is parsed.
            yanit.EnsureSuccessStatusCode();
            // The returned requestId is the key that Yanit uses to find the matching reply record.
            return (string)JObject.Parse(yanit.Content.ReadAsStringAsync().Result)["requestId"];
        }

        /// <summary>Komutun yanıtı (yoksa null).</summary>
        public static JToken Yanit(string istekId, int saniye = 20)
        {
            JToken bulunan = null;
            // The assignment inside the predicate keeps the matching record. A record matches when
            // its type is "yanit" and its payload's requestId equals istekId. Bekle's return value
            // is ignored, so a timeout just leaves bulunan null.
            Bekle(() => (bulunan = Kayitlar().FirstOrDefault(k => (string)k["tur"] == "yanit" && (string)k["icerik"]["requestId"] == istekId)) != null, saniye);
            // Returns only the payload. It is null when no reply arrived in time, which tests use
            // to show that a command went unanswered.
            return bulunan?["icerik"];
        }
    }

    /// <summary>Okul sunucusu yedeği: yanıt vermiyorsa derlenmiş halini başlatır.</summary>
    public sealed class SunucuOrtami : IDisposable
    {
        /// <summary>
        /// Stays null when a server was already answering, so Dispose leaves that server running.
        /// </summary>
        private readonly Process _surec;

        public SunucuOrtami()
        {
            // If the health probe already succeeds, no process is started.
            if (Calisiyor()) return;
            // Searches every folder under the server's bin directory and takes the first
            // OkulSunucusu.dll found. First throws when there is no build output.
            string dll = Directory.GetFiles(Path.Combine(Ortam.Kok, "stubs", "OkulSunucusu", "bin"), "OkulSunucusu.dll", SearchOption.AllDirectories).First();
            // Runs the dll through the dotnet host. The path is quoted so that spaces survive, and
            // the listen address is passed with --urls.
            _surec = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" --urls " + Ortam.SunucuAdresi) { UseShellExecute = false });
            // Startup gets up to 60 seconds. If it fails, the fixture throws and every test in the
            // collection fails.
            if (!Ortam.Bekle(Calisiyor, 60))
                throw new InvalidOperationException("Okul sunucusu yedeği başlamadı.");
        }

        private static bool Calisiyor()
        {
            // Any success status on this POST means the server is up. Connection errors, timeouts
            // and error statuses all yield false.
            try { return Ortam.Http.PostAsync(Ortam.SunucuAdresi + "/api/health/x", new StringContent("")).Result.IsSuccessStatusCode; }
            catch { return false; }
        }

        public void Dispose()
        {
            // Only a process this fixture started, and that is still running, gets killed.
            if (_surec != null && !_surec.HasExited)
                _surec.Kill();
        }
    }

    /// <summary>
    /// Both classes that need the server join this xUnit collection. They share one SunucuOrtami
    /// and do not run in parallel with each other.
    /// </summary>
    [CollectionDefinition("Sunucu")]
    public class SunucuKoleksiyonu : ICollectionFixture<SunucuOrtami> { }

    public class AdaGoreSirala : ITestCaseOrderer
    {
        public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase
        {
            // An ordinal sort on method names runs tests prefixed A_, B_ … Z_ in that order.
            // TahtaTestleri names this type in its TestCaseOrderer attribute.
            return testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
        }
    }
}
