/*
 * Names the database clients the models can tell apart, with Other for the rest.
 */
namespace RenvoVan.Models
{
    public enum DbClientType
    {
        Bilsanet,
        Okulsis,
        Other
    }
}
