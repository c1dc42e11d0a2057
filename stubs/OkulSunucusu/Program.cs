/*
 * STAND-IN for the school's server that the boards talk to (a server that commands boards, not
 * rebuilt here). It computes every answer from its data file (veri.json beside it, or --veri
 * PATH) and its own clock, and serves only what the board program calls:
 *   - the SignalR hub /hubs/tahta: boards call SendRequest (register, lock status, goodbye) and
 *     SendResponse; commands go to boards as ReceiveRequest (the names the board's settings hold);
 *   - POST /api/health/{id}, POST /api/boards/register (DataContractJsonSerializer's BoardSetting);
 *   - GET /api/boards/{id}: the board record of the data file, for any board;
 *   - GET /api/board-schedule/{id}: bell times generated from "zil" for days 1-7, with the
 *     school's code, the board's branch and the behaviour settings; 401 without a valid signature;
 *   - /api/yoklama/*: attendance; the lesson of a branch at hour h is its class's dersler[(h-1) % n]
 *     on every day, PINs are checked against the teacher's, the token lasts oturumDakika minutes.
 * For a person: POST /api/komut sends a command to the connected boards, GET /api/kayitlar lists
 * what the boards sent, in order. Every signed call (schedule, attendance) is checked with the
 * HMAC-SHA256 that the board's TahtaImza makes, keyed with ortakAnahtar.
 */
using Microsoft.AspNetCore.SignalR;
using RenvoVan.Models.InteractiveBoard;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://localhost:5080");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.AddSignalR();
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.Converters.Add(new JsonStringEnumConverter()));
var veriYolu = builder.Configuration["veri"] ?? Path.Combine(AppContext.BaseDirectory, "veri.json");
var veri = JsonSerializer.Deserialize<Veri>(File.ReadAllText(veriYolu), new JsonSerializerOptions(JsonSerializerDefaults.Web));
var kayitlar = new Kayitlar();
var oturumlar = new ConcurrentDictionary<string, (Ogretmen Ogretmen, DateTime Son)>();
builder.Services.AddSingleton(kayitlar);

var app = builder.Build();
app.MapHub<TahtaHub>("/hubs/tahta");

app.MapPost("/api/health/{id}", (string id) => Results.Ok("Sunucu çalışıyor"));

// The board's WebClient may leave out the Content-Type, so the body is read as it comes.
app.MapPost("/api/boards/register", async (HttpRequest istek) =>
{
    var ayar = JsonSerializer.Deserialize<BoardSetting>(await new StreamReader(istek.Body).ReadToEndAsync(), new JsonSerializerOptions(JsonSerializerDefaults.Web));
    kayitlar.Ekle("kayit", ayar);
    return Results.Ok("Kaydedildi: " + ayar.PrivateGuid);
});

app.MapGet("/api/boards/{id}", (string id) => Results.Ok(veri.Tahta));

app.MapGet("/api/board-schedule/{id}", (HttpRequest istek, string id) =>
{
    if (ImzaHatasi(istek) is { } imzaHatasi) return imzaHatasi;
    var dersler = new List<object>();
    for (int gun = 1; gun <= 7; gun++)
        for (int sira = 1; sira <= veri.Zil.DersSayisi; sira++)
        {
            var baslangic = TimeSpan.Parse(veri.Zil.IlkBaslangic) + TimeSpan.FromMinutes((sira - 1) * (veri.Zil.DersDakika + veri.Zil.TeneffusDakika));
            if (baslangic.TotalDays >= 1) break;
            var bitis = baslangic + TimeSpan.FromMinutes(veri.Zil.DersDakika);
            if (bitis.TotalDays >= 1) bitis = new TimeSpan(23, 59, 0);
            dersler.Add(new { Gun = gun, DersSirasi = sira, Baslangic = baslangic.ToString(@"hh\:mm"), Bitis = bitis.ToString(@"hh\:mm") });
        }
    return Results.Ok(new { MebKodu = veri.Okul.MebKodu, SubeAdi = veri.Tahta.SubeAdi, SunucuZamani = DateTimeOffset.Now, DersSaatleri = dersler, Ayarlar = veri.Ayarlar });
});

app.MapPost("/api/yoklama/ders-baglami", (HttpRequest istek, DersBaglamiIstegi govde) =>
{
    if (ImzaHatasi(istek) is { } imzaHatasi) return imzaHatasi;
    if (govde.MebKodu != veri.Okul.MebKodu) return Results.Ok(OkulYaniti(false, new { }));
    var secenekler = veri.Siniflar.Where(s => s.Dersler.Count > 0).Select(s => SaattekiDers(s, govde.Gun, govde.DersSirasi)).ToList();
    var onerilen = secenekler.FirstOrDefault(d => string.Equals(d.SinifKodu, govde.Sube, StringComparison.OrdinalIgnoreCase));
    return Results.Ok(OkulYaniti(onerilen != null, new { Onerilen = onerilen, Secenekler = secenekler }));
});

app.MapPost("/api/yoklama/ogretmenler", (HttpRequest istek, DersBaglamiIstegi govde) =>
{
    if (ImzaHatasi(istek) is { } imzaHatasi) return imzaHatasi;
    bool bulundu = govde.MebKodu == veri.Okul.MebKodu;
    return Results.Ok(OkulYaniti(bulundu, new { Ogretmenler = bulundu ? veri.Ogretmenler.Select(o => new { o.KisiID, o.AdSoyad, o.Brans }) : null }));
});

app.MapPost("/api/yoklama/pin", (HttpRequest istek, PinIstegi govde) =>
{
    if (ImzaHatasi(istek) is { } imzaHatasi) return imzaHatasi;
    var ogretmen = veri.Ogretmenler.FirstOrDefault(o => o.KisiID == govde.KisiID);
    if (govde.MebKodu != veri.Okul.MebKodu || ogretmen == null || ogretmen.Pin != govde.Pin)
        return Results.Json(new { mesaj = "PIN hatalı. Yeniden deneyin." }, statusCode: 401);
    string token = Guid.NewGuid().ToString("N");
    var son = DateTime.UtcNow.AddMinutes(veri.OturumDakika);
    oturumlar[token] = (ogretmen, son);
    return Results.Ok(new { Token = token, ogretmen.AdSoyad, SonGecerlilik = son });
});

app.MapGet("/api/yoklama/durumlar", (HttpRequest istek) =>
    OturumHatasi(istek) ?? Results.Ok(veri.Durumlar));

app.MapGet("/api/yoklama/ogrenciler", (HttpRequest istek, Guid sinifId, int dersSirasi) =>
    OturumHatasi(istek) ?? Results.Ok(veri.Siniflar.FirstOrDefault(s => s.SinifID == sinifId)?.Ogrenciler ?? new List<JsonElement>()));

app.MapPost("/api/yoklama/kaydet", (HttpRequest istek, JsonElement govde) =>
{
    var hata = OturumHatasi(istek);
    if (hata != null) return hata;
    kayitlar.Ekle("yoklama", new { Ogretmen = Oturum(istek).Value.Ogretmen.AdSoyad, Yoklama = govde });
    return Results.Ok(new { basarili = true });
});

app.MapPost("/api/komut", async (KomutIstegi komut, IHubContext<TahtaHub> hub) =>
{
    var istek = new SignalRRequest
    {
        RequestId = Guid.NewGuid(),
        TargetId = komut.Target ?? Guid.Parse(veri.OrtakAnahtar),
        SenderId = Guid.Empty,
        MebCode = komut.MebCode ?? long.MaxValue,
        Request = komut.Request,
        Parameters = komut.Parameters
    };
    await hub.Clients.All.SendAsync("ReceiveRequest", istek);
    kayitlar.Ekle("komut", istek);
    return Results.Ok(istek);
});

app.MapGet("/api/kayitlar", () => Results.Ok(kayitlar.Liste()));

app.Run();

bool ImzaGecerli(HttpRequest istek)
{
    string zaman = istek.Headers["X-Tahta-Zaman"], imza = istek.Headers["X-Tahta-Imza"];
    if (string.IsNullOrEmpty(zaman) || string.IsNullOrEmpty(imza) || string.IsNullOrEmpty(istek.Headers["X-Tahta-Id"])) return false;
    using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(veri.OrtakAnahtar));
    var beklenen = hmac.ComputeHash(Encoding.UTF8.GetBytes(istek.Method.ToUpperInvariant() + "\n" + istek.Path + "\n" + zaman));
    try { return CryptographicOperations.FixedTimeEquals(beklenen, Convert.FromBase64String(imza)); }
    catch (FormatException) { return false; }
}

(Ogretmen Ogretmen, DateTime Son)? Oturum(HttpRequest istek)
{
    string baslik = istek.Headers.Authorization;
    string token = baslik != null && baslik.StartsWith("Bearer ") ? baslik.Substring(7) : null;
    return token != null && oturumlar.TryGetValue(token, out var oturum) && oturum.Son > DateTime.UtcNow ? oturum : null;
}

IResult ImzaHatasi(HttpRequest istek) =>
    ImzaGecerli(istek) ? null : Results.Json(new { mesaj = "İmza geçersiz." }, statusCode: 401);

IResult OturumHatasi(HttpRequest istek)
{
    if (ImzaHatasi(istek) is { } imzaHatasi) return imzaHatasi;
    return Oturum(istek) == null ? Results.Json(new { mesaj = "Oturum geçersiz veya süresi dolmuş. PIN'i yeniden girin." }, statusCode: 401) : null;
}

Dictionary<string, object> OkulYaniti(bool bulundu, object ek)
{
    var yanit = new Dictionary<string, object>
    {
        ["found"] = bulundu, ["OkulID"] = veri.Okul.OkulID, ["DersYiliID"] = veri.Okul.DersYiliID,
        ["DonemID"] = veri.Okul.DonemID, ["DatabaseName"] = veri.Okul.DatabaseName, ["did"] = veri.Okul.Did
    };
    foreach (var alan in ek.GetType().GetProperties()) yanit[alan.Name] = alan.GetValue(ek);
    return yanit;
}

SaatDersi SaattekiDers(Sinif sinif, int gun, int sira)
{
    var ders = sinif.Dersler[(Math.Max(sira, 1) - 1) % sinif.Dersler.Count];
    var ogretmen = veri.Ogretmenler.FirstOrDefault(o => o.KisiID == ders.KisiID);
    return new SaatDersi(sinif.SinifID, sinif.SinifKodu, ders.SinifDersID, ders.DersID, ders.DersAdi, sira, gun, ders.KisiID, ogretmen?.AdSoyad);
}

public class TahtaHub(Kayitlar kayitlar) : Hub
{
    public void SendRequest(SignalRRequest istek) => kayitlar.Ekle(istek.Request.ToString(), istek);
    public void SendResponse(SignalRResponse yanit) => kayitlar.Ekle("yanit", yanit);
}

public class Kayitlar
{
    private readonly List<object> _liste = new();
    public void Ekle(string tur, object icerik) { lock (_liste) _liste.Add(new { Sira = _liste.Count + 1, Zaman = DateTimeOffset.Now, Tur = tur, Icerik = icerik }); }
    public List<object> Liste() { lock (_liste) return _liste.ToList(); }
}

public record Veri(string OrtakAnahtar, Okul Okul, TahtaKaydi Tahta, Zil Zil, JsonElement Ayarlar, int OturumDakika,
    List<Ogretmen> Ogretmenler, List<JsonElement> Durumlar, List<Sinif> Siniflar);
public record Okul(long MebKodu, Guid OkulID, Guid DersYiliID, int DonemID, string DatabaseName, int Did);
public record TahtaKaydi(string Aciklama, string Lokasyon, string SubeAdi, int SeviyeID);
public record Zil(string IlkBaslangic, int DersDakika, int TeneffusDakika, int DersSayisi);
public record Ogretmen(Guid KisiID, string AdSoyad, string Brans, string Pin);
public record Sinif(Guid SinifID, string SinifKodu, List<SinifDersi> Dersler, List<JsonElement> Ogrenciler);
public record SinifDersi(Guid SinifDersID, Guid DersID, string DersAdi, Guid KisiID);
public record SaatDersi(Guid SinifID, string SinifKodu, Guid SinifDersID, Guid DersID, string DersAdi, int DersSirasi, int HaftaGunu, Guid KisiID, string AdSoyad);
public record DersBaglamiIstegi(long MebKodu, string Sube, int Gun, int DersSirasi);
public record PinIstegi(string Pin, long MebKodu, Guid KisiID);
public record KomutIstegi(RequestType Request, Guid? Target, JsonElement? Parameters, long? MebCode);
