/*
 * Response data contract that echoes the sender, target and request GUIDs with a success flag and
 * a message, so the reply can be matched to its request.
 */
using System;
using System.Runtime.Serialization;

namespace RenvoVan.Models.InteractiveBoard
{
    [DataContract]
    public class SignalRResponse
    {
        [DataMember] public Guid SenderId { get; set; }
        [DataMember] public Guid TargetId { get; set; }
        [DataMember] public Guid RequestId { get; set; }
        [DataMember] public bool RequestSuccessful { get; set; }
        [DataMember] public string Message { get; set; }
    }

}
