/*
 * Generic response envelope that carries a payload of type T together with a text message.
 */
using System;
using System.Runtime.Serialization;

namespace RenvoVan.Models.InteractiveBoard
{
    [Serializable]
    [DataContract]
    public class ApiResponse<T>
    {
        [DataMember] public T Data { get; set; }
        [DataMember] public string Message { get; set; }
    }
}
