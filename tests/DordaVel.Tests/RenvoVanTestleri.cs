/*
 * The class library's jobs: the serializers, the school-data snapshot (parse, compare, MEB code
 * rule, study list), the sync request check and response result, and the board contracts.
 */
using RenvoVan.Models.HddSynchronization;
using RenvoVan.Models.InteractiveBoard;
using RenvoVan.Serializers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace DordaVel.Tests
{
    public class RenvoVanTestleri
    {
        private static HddWebServiceResult Ornek(string ad)
        {
            // Reads a sample XML file from the library's example folder under the repository root
            // and parses it into a snapshot.
            return HddWebServiceResult.Create(File.ReadAllText(Path.Combine(Ortam.Kok, "002_RenvoVan", "example", ad)));
        }

        [Fact]
        public void Serilestiriciler_GidipGelir_XmlHatasiIcHatayiVerir()
        {
            // A Guid and an enum are set alongside strings, so the JSON round trip is checked for
            // more than text fields.
            var ayar = new BoardSetting { PrivateGuid = Guid.NewGuid(), Branch = "9-A", MebCode = 999999, EducationType = EducationType.TwiceaDay };
            var geri = JsonClassSerializer.Deserialize<BoardSetting>(JsonClassSerializer.Serialize(ayar));
            Assert.Equal(ayar.PrivateGuid, geri.PrivateGuid);
            Assert.Equal(999999, geri.MebCode);
            Assert.Equal(EducationType.TwiceaDay, geri.EducationType);

            var cal = new Calismalar { Calisma_Kod = 3, Calisma_Adi = "Ana" };
            // An XML round trip must keep the string field.
            Assert.Equal("Ana", XmlClassSerializer.Deserialize<Calismalar>(XmlClassSerializer.Serialize(cal)).Calisma_Adi);
            // A non-numeric Calisma_Kod is expected to surface as FormatException, not as some
            // other exception or a default value.
            Assert.Throws<FormatException>(() => XmlClassSerializer.Deserialize<Calismalar>("<Calismalar><Calisma_Kod>x</Calisma_Kod></Calismalar>"));
        }

        [Fact]
        public void AnlikGoruntu_KarsilastirmaYeniDegisenSilineniIsaretler()
        {
            var eski = Ornek("eski.xml");
            // The older snapshot receives the newer one. Every assertion below reads flags and
            // statuses from the older object, so the comparison marks the receiver.
            eski.CompareGetChanges(Ornek("yeni.xml"));

            Assert.True(eski.NewFound && eski.UpdateFound && eski.DeletedFound);
            var durum = eski.Ogretmenler.ToDictionary(o => o.OgretmenKodu, o => o.Status);
            // The expected statuses: teacher code 1 changed, code 2 deleted and code 3 new
            // relative to the old file.
            Assert.Equal(ChangeStatus.Changed, durum[1]);
            Assert.Equal(ChangeStatus.Deleted, durum[2]);
            Assert.Equal(ChangeStatus.New, durum[3]);
            Assert.Equal("Demir", eski.Ogretmenler.Single(o => o.OgretmenKodu == 1).Soyadi);
            Assert.Equal(ChangeStatus.NotChanged, eski.Dersler.Single().Status);
            Assert.Equal(2, eski.Siniflar.Count);
            // The lesson list's own flags stay false because no lesson differs, even though the
            // whole snapshot reports changes.
            Assert.False(eski.Dersler.NewFound || eski.Dersler.UpdateFound || eski.Dersler.DeletedFound);
            // The timetable entry's lesson length must still read 40 after comparison.
            Assert.Equal(40, eski.Zamanlar.Single().DersSuresi);

            string metin = File.ReadAllText(Path.Combine(Ortam.Kok, "002_RenvoVan", "example", "eski.xml"));
            var nobetOnce = HddWebServiceResult.Create(metin);
            // The second snapshot is the same text with "Bahçe" replaced by "Koridor", so only
            // that duty text differs.
            nobetOnce.CompareGetChanges(HddWebServiceResult.Create(metin.Replace("Bahçe", "Koridor")));
            Assert.True(nobetOnce.UpdateFound);
            // The receiving snapshot now holds "Koridor", so updated values are copied onto the
            // receiver, not only flagged.
            Assert.Equal("Koridor", nobetOnce.OgretmenNobetleri.Single().NobetYeri);
        }

        [Fact]
        public void ListeKarsilastirma_DesteklenmeyenTurVeSiraKurali()
        {
            var taban = new ListEquatable<HddResultXmlAttributeBase> { new HddResultXmlAttributeBase() };
            // Comparing lists of the bare base attribute type is expected to throw
            // ArrayTypeMismatchException.
            Assert.Throws<ArrayTypeMismatchException>(() => taban.CompareGetChanges(new ListEquatable<HddResultXmlAttributeBase>()));
            // Two entries with equal teacher and pay codes collapse into one HashSet entry, so
            // their equality and hash code depend on those fields.
            Assert.Single(new HashSet<MaasUcretXml> { new MaasUcretXml { OgretmenKodu = 1, MaasUcretKodu = 2 }, new MaasUcretXml { OgretmenKodu = 1, MaasUcretKodu = 2 } });

            // Each class gets its own SinifId, so the two elements can never be equal to each
            // other.
            var a = new SinifXml { SinifId = Guid.NewGuid(), SinifKodu = "9-A", SeviyeKodu = "9" };
            var b = new SinifXml { SinifId = Guid.NewGuid(), SinifKodu = "9-B", SeviyeKodu = "9" };
            // The same elements in the same order compare equal with ==.
            Assert.True(new List<SinifXml> { a, b }.ToListEquatable() == new List<SinifXml> { a, b }.ToListEquatable());
            // The same elements in swapped order do not compare equal, so list equality depends on
            // order.
            Assert.False(new List<SinifXml> { a, b }.ToListEquatable() == new List<SinifXml> { b, a }.ToListEquatable());
            // On a null sequence the extension returns null instead of throwing.
            Assert.Null(((IEnumerable<SinifXml>)null).ToListEquatable());
        }

        [Fact]
        public void MebKodu_KisaysaSifirlaDoldurulur_UzunsaReddedilir()
        {
            // MebKodu is static, so this value stays in force for later code in the same process.
            HddWebServiceResult.MebKodu = " 1234 ";
            // The surrounding spaces are trimmed and the result is padded on the right with zeros
            // to six characters: " 1234 " becomes "1234", then "123400".
            Assert.Equal("123400", HddWebServiceResult.MebKodu);
            // A ten-character code throws ArgumentException.
            Assert.Throws<ArgumentException>(() => HddWebServiceResult.MebKodu = "1234567890");
            // The rejected value leaves the stored code unchanged.
            Assert.Equal("123400", HddWebServiceResult.MebKodu);
            // The generated virtual ID begins with the current MEB code, so it depends on the
            // static value set above.
            Assert.StartsWith("123400", new OgretmenXml().CreateTcKimlikSanal());
            // A four-digit ID is replaced by the fixed text "bostcno".
            Assert.Equal("bostcno", new OgretmenXml { TCKimlikNo = "1234" }.TCKimlikNo);
            // The same four-digit ID is reported as not real.
            Assert.False(new OgretmenXml { TCKimlikNo = "1234" }.TcKimlikGercek);
        }

        [Fact]
        public void CalismaListesi_OkunurBozukKayittaYarimKalir()
        {
            // The second element has a non-numeric code. Only the first element comes back, so
            // parsing stops at the bad record and keeps what it had.
            var liste = HddCalismaXmlResult.Create("<root><Calismalar Calisma_Adi=\"A\" Calisma_Kod=\"1\"/><Calismalar Calisma_Adi=\"B\" Calisma_Kod=\"x\"/></root>");
            Assert.Equal("A", liste.Single().Calisma_Adi);
            // Input that is not XML yields an empty list instead of an exception.
            Assert.Empty(HddCalismaXmlResult.Create("bozuk"));
        }

        [Fact]
        public void EsitlemeIstegi_VeriTabaniVeKimlikAlanlariniDenetler()
        {
            // A connection string is set, so the separate database fields are not needed for the
            // request to be valid.
            var istek = new HddSyncApiRequest<DevamDevamsizlikParameter> { MebKodu = "999999", ServicePassword = "p", OkulId = Guid.NewGuid(), ConnectionString = "cs" };
            Assert.True(istek.CheckRequestIsValid());
            istek.ConnectionString = null;
            istek.DbServerAddress = "s"; istek.DbName = "d"; istek.DbUserName = "u";
            // Without a connection string, server, name and user are not enough; the password is
            // also required.
            Assert.False(istek.CheckRequestIsValid());
            istek.DbPassword = "p";
            Assert.True(istek.CheckRequestIsValid());
            istek.OkulId = Guid.Empty;
            // An empty OkulId makes the request invalid even with every database field filled.
            Assert.False(istek.CheckRequestIsValid());
        }

        [Fact]
        public void EsitlemeYaniti_SonucHatalardanCikarVeGeriAlmaListeleriBosaltir()
        {
            var yanit = new HddSyncApiResponse<SinifXml>();
            // A new response with no errors reports Successful.
            Assert.Equal(ApiResultType.Successful, yanit.ResultType);
            var sinif = new SinifXml();
            yanit.AllList.Add(sinif); yanit.NewAddedList.Add(sinif); yanit.UpdatedList.Add(sinif);
            yanit.AddErrorToList(new HddSyncException<SinifXml>("hata") { HddObject = sinif });
            // One recorded error turns the result into CompletedWithErrors.
            Assert.Equal(ApiResultType.CompletedWithErrors, yanit.ResultType);
            yanit.ServerError = new Exception("sunucu");
            // A server error outranks the error list and gives Failed.
            Assert.Equal(ApiResultType.Failed, yanit.ResultType);
            yanit.ResultType = ApiResultType.RequestIsNotValid;
            // An explicit assignment overrides the derived result.
            Assert.Equal(ApiResultType.RequestIsNotValid, yanit.ResultType);

            // Rollback empties the added and updated lists. AllList and ErrorList keep their
            // single entries.
            yanit.SetDbRollback();
            Assert.Empty(yanit.NewAddedList);
            Assert.Empty(yanit.UpdatedList);
            Assert.Single(yanit.AllList);
            Assert.Single(yanit.ErrorList);
        }

        [Fact]
        public void TahtaSozlesmeleri_KopyaBagimsizVeKilitDurumuIstegiVar()
        {
            var ayar = new BoardSetting { PrivateGuid = Guid.NewGuid(), Description = "Tahta", MebCode = 5, LocationIsClassPm = false };
            var kopya = ayar.Clone();
            // The copy is a separate object…
            Assert.NotSame(ayar, kopya);
            Assert.Equal(ayar.MebCode, kopya.MebCode);
            // …and it carries the same values, including a false boolean.
            Assert.False(kopya.LocationIsClassPm);
            // The ICloneable path produces the same kind of copy.
            Assert.Equal("Tahta", ((BoardSetting)((ICloneable)ayar).Clone()).Description);
            // Pins GetLockStatus to 16, so renumbering the enum fails this test.
            Assert.Equal(16, (int)RequestType.GetLockStatus);
        }
    }
}
