/*
 * Generic request envelope that pairs an OkulId with a payload of any serializable type T.
 */
using System;
using System.Runtime.Serialization;

namespace RenvoVan.Models.InteractiveBoard
{
    [Serializable]
    [DataContract]
    public class ApiRequest<T>
    {
        [DataMember] public Guid OkulId { get; set; }
        [DataMember] public T Parameters { get; set; }
    }
}
