/*
 * Example for the library: reads two school-data snapshot XML files named on the command line
 * with HddWebServiceResult.Create, compares the first with the second through CompareGetChanges
 * and prints, for each collection, the records that are new, changed or deleted.
 */
using RenvoVan.Models.HddSynchronization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RenvoVan.Ornek
{
    public static class Program
    {
        /// <summary>
        /// Returns 2 for a wrong argument count and 0 after printing. File or parse errors are not
        /// caught.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Kullanım: RenvoVan.Ornek.exe eski.xml yeni.xml");
                return 2;
            }

            var eski = HddWebServiceResult.Create(File.ReadAllText(args[0]));
            var yeni = HddWebServiceResult.Create(File.ReadAllText(args[1]));
            // Everything printed below is read from eski, not from yeni.
            eski.CompareGetChanges(yeni);

            Yaz("Ogretmenler", eski.Ogretmenler, o => o.Adi + " " + o.Soyadi);
            Yaz("Dersler", eski.Dersler, d => d.Adi);
            Yaz("Siniflar", eski.Siniflar, s => s.SinifKodu);
            // The Programlar collection is printed under the heading "Bloklar".
            Yaz("Bloklar", eski.Programlar, p => "gün " + p.GunSirasi + ", saat " + p.DersSirasi);
            Yaz("Zamanlar", eski.Zamanlar, z => z.GunAdi + " " + z.DersSirasi + ". ders " + z.Baslangic + "-" + z.Bitis);
            Yaz("OgretmenMaasUcretleri", eski.OgretmenMaasUcretleri, m => "öğretmen " + m.OgretmenKodu + ", kod " + m.MaasUcretKodu);
            Yaz("OgretmenNobetleri", eski.OgretmenNobetleri, n => "öğretmen " + n.OgrKod + ", gün " + n.NobetGun + ", " + n.NobetYeri);
            Console.WriteLine("Yeni: {0}, Değişen: {1}, Silinen: {2}", eski.NewFound, eski.UpdateFound, eski.DeletedFound);
            return 0;
        }

        /// <summary>
        /// Prints records grouped as New, then Changed, then Deleted, one pass per status. Records
        /// with any other status are not listed. {0,-8} pads the status to 8 characters,
        /// left-aligned.
        /// </summary>
        private static void Yaz<T>(string baslik, IEnumerable<T> kayitlar, Func<T, string> ad) where T : HddResultXmlAttributeBase
        {
            Console.WriteLine(baslik + ":");
            foreach (var durum in new[] { ChangeStatus.New, ChangeStatus.Changed, ChangeStatus.Deleted })
                foreach (var kayit in kayitlar.Where(k => k.Status == durum))
                    Console.WriteLine("  {0,-8} {1}", durum, ad(kayit));
        }
    }
}
