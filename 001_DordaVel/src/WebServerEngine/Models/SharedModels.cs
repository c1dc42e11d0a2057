/*
 * Shared enums for the web server models: a three-way result kind and the school grade levels.
 * Each grade carries a Description attribute from System.ComponentModel holding its display text.
 */
using System.ComponentModel;

namespace DordaVel.WebServerEngine.Models
{
    /// <summary>
    /// Success is implicitly 0, so an unset value of this enum reads as Success.
    /// </summary>
    public enum ResponseResultType
    {
        Success,
        Warning,
        Failed
    }
    /// <summary>
    /// Values follow declaration order, not grade order. NotDefined is 0, Sınıf_Hazirlik is 10,
    /// Sınıf_12 is 14 and Anaokulu_3Yas, declared last, is 18. Reordering members would change the
    /// number that any stored value maps to.
    /// </summary>
    public enum ClassLevel
    {
        [Description("Seçiniz")]
        NotDefined,
        [Description("Ana Sınıfı")]
        AnaSınıf,
        [Description("1.Sınıf")]
        Sınıf_1,
        [Description("2.Sınıf")]
        Sınıf_2,
        [Description("3.Sınıf")]
        Sınıf_3,
        [Description("4.Sınıf")]
        Sınıf_4,
        [Description("5.Sınıf")]
        Sınıf_5,
        [Description("6.Sınıf")]
        Sınıf_6,
        [Description("7.Sınıf")]
        Sınıf_7,
        [Description("8.Sınıf")]
        Sınıf_8,
        [Description("Lise Hazırlık")]
        Sınıf_Hazirlik,
        [Description("9.Sınıf")]
        Sınıf_9,
        [Description("10.Sınıf")]
        Sınıf_10,
        [Description("11.Sınıf")]
        Sınıf_11,
        [Description("12.Sınıf")]
        Sınıf_12,
        [Description("Anaokulu 4 Yaş")]
        Anaokulu_4Yas,
        [Description("Anaokulu 5 Yaş")]
        Anaokulu_5Yas,
        [Description("Anaokulu 6 Yaş")]
        Anaokulu_6Yas,
        [Description("Anaokulu 3 Yaş")]
        Anaokulu_3Yas
    }
}
