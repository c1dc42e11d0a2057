/*
 * Serializable board request in which every property is a DataMember, so all of them are
 * serialized; the nullable RequestId and KisiId may be left unset, and Parameter carries any
 * argument as a single string.
 */
using System;
using System.Runtime.Serialization;

namespace RenvoVan.Models.InteractiveBoard

{
    [DataContract]
    public class ApiBoardRequest
    {
        [DataMember] public Guid? RequestId { get; set; }
        [DataMember] public Guid OkulId { get; set; }
        [DataMember] public Guid TahtaId { get; set; }
        [DataMember] public RequestType Request { get; set; }
        [DataMember] public TargetType Target { get; set; }
        [DataMember] public string Parameter { get; set; }
        [DataMember] public string pw { get; set; }
        [DataMember] public Guid? KisiId { get; set; }
    }
}
