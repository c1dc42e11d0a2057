/*
 * Copies the items of a List into a new ListEquatable in their order; for a List argument the
 * compiler picks this overload over the IEnumerable one, and a null List gives null as there.
 */
using RenvoVan.Models.HddSynchronization;
// ReSharper disable once CheckNamespace
namespace System.Collections.Generic
{
    public static class ListExtension
    {
        public static ListEquatable<T> ToListEquatable<T>(this List<T> ThisItem) where T: HddResultXmlAttributeBase
        {
            if (ThisItem == null)
                return null;
            var le = new ListEquatable<T>();
            le.AddRange(ThisItem);
            return le;
        }
    }
}
