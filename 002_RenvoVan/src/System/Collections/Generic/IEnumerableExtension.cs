/*
 * Copies any sequence of HddResultXmlAttributeBase items into a new ListEquatable, keeping source
 * order through AddRange; a null source gives null rather than an empty list.
 */
using RenvoVan.Models.HddSynchronization;
// ReSharper disable once CheckNamespace
namespace System.Collections.Generic
{
    public static class IEnumerableExtension
    {
        public static ListEquatable<T> ToListEquatable<T>(this IEnumerable<T> ThisItem) where T : HddResultXmlAttributeBase
        {
            if (ThisItem != null)
            {
                var le = new ListEquatable<T>();
                le.AddRange(ThisItem);
                return le;
            }
            return null;
        }
    }
}
