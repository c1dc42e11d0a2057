/*
 * Enum of the two countdown kinds, TeneffuseGiriliyor and DersBasliyor, without explicit values.
 */
namespace DordaVel.Models
{
    public enum GeriSayimTuru
    {
        TeneffuseGiriliyor,
        DersBasliyor
    }
}
