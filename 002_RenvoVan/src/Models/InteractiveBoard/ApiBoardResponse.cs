/*
 * Reply to a board request that echoes its RequestId with a success flag and a text message.
 */
using System;
using System.Runtime.Serialization;

namespace RenvoVan.Models.InteractiveBoard
{
    [DataContract]
    public class ApiBoardResponse
    {
        [DataMember] public Guid RequestId { get; set; }
        [DataMember] public bool RequestSuccessful{ get; set; }
        [DataMember] public string Message { get; set; }
    }
}
