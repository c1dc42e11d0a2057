/*
 * Exception that names the sync item it concerns through HddObject, as used for the ErrorList
 * entries of HddSyncApiResponse. It offers the usual exception constructors, including the
 * protected serialization constructor that a Serializable exception needs to be deserialized.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace RenvoVan.Models.HddSynchronization
{
    [Serializable]
    [DataContract]
    [JsonObject]
    public class HddSyncException<T> : Exception where T:HddResultXmlAttributeBase
    {
        public T HddObject { get; set; }

        public HddSyncException()
        {
        }

        public HddSyncException(string message)
            : base(message)
        {
        }

        public HddSyncException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected HddSyncException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
