/*
 * Request data contract addressed by TargetId and SenderId that carries a MebCode and a request
 * kind. Parameters is typed object, so a data contract serializer can write it only for primitive
 * or known types.
 */
using System;
using System.Runtime.Serialization;

namespace RenvoVan.Models.InteractiveBoard

{
    [DataContract]
    public class SignalRRequest 
    {
        [DataMember]
        public Guid RequestId { get; set; }
        [DataMember]
        public Guid TargetId { get; set; }
        [DataMember]
        public Guid SenderId { get; set; }
        [DataMember]
        public long MebCode { get; set; }
        [DataMember]
        public RequestType Request { get; set; }
        [DataMember]
        public object Parameters { get; set; }
    }
}
