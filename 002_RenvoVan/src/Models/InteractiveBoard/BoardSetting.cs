/*
 * Stores one board's settings as a data contract. They cover where its server is (the address,
 * whether that address is an IP, and the port) and an education type. There are two parallel
 * placement groups, the second marked by the Pm suffix, and each has a class flag, a class level,
 * a branch and a location. Clone copies every property one by one, so any property added later
 * must also be added to that initializer, or copies will silently lose it.
 */
using System;
using System.Runtime.Serialization;

namespace RenvoVan.Models.InteractiveBoard
{
    [DataContract]
    public class BoardSetting : ICloneable
    {
        [DataMember]
        public Guid PrivateGuid { get; set; }
        [DataMember]
        public bool ServerAddressIsIp { get; set; }
        [DataMember]
        public string ServerAddress { get; set; }
        [DataMember]
        public int ServerPort { get; set; }
        [DataMember]
        public EducationType EducationType { get; set; }
        /// <summary>
        /// Defaults to true only for objects built with new; data contract deserialization skips
        /// constructors and initializers, so a member missing from the payload arrives as false.
        /// </summary>
        [DataMember]
        public bool LocationIsClass { get; set; } = true;

        [DataMember]
        public int ClassLevelId { get; set; }
        [DataMember]
        public string Branch { get; set; }
        [DataMember]
        public string Location { get; set; }


        [DataMember]
        public bool LocationIsClassPm{ get; set; } = true;
        [DataMember]
        public int ClassLevelIdPm { get; set; }
        [DataMember]
        public string BranchPm { get; set; }
        [DataMember]
        public string LocationPm { get; set; }
        
        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public long MebCode { get; set; }

        /// <summary>
        /// Explicit ICloneable member that forwards to the typed Clone, so callers that hold the
        /// class itself get a BoardSetting without a cast.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        public virtual BoardSetting Clone()
        {
            return new BoardSetting()
            {
                PrivateGuid = this.PrivateGuid,
                ServerAddressIsIp = this.ServerAddressIsIp,
                ServerAddress = this.ServerAddress,
                ServerPort = this.ServerPort,
                EducationType = this.EducationType,
                LocationIsClass = this.LocationIsClass,
                ClassLevelId = this.ClassLevelId,
                Branch = this.Branch,
                Location = this.Location,
                LocationIsClassPm = this.LocationIsClassPm,
                ClassLevelIdPm = this.ClassLevelIdPm,
                BranchPm = this.BranchPm,
                LocationPm = this.LocationPm,
                Description = this.Description,
                MebCode = this.MebCode
            };
        }
    }
}
