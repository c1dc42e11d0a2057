/*
 * Names three data back ends: two SQL databases and a web service.
 */
namespace RenvoVan.Models
{
    public enum DbProviderType
    {
        MsSql,
        PostgreSql,
        WebServiceDb
    }
}
