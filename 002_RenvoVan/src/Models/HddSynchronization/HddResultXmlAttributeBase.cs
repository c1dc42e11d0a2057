/*
 * Base for sync result items that holds a ChangeStatus which XML serialization skips; UpdateFrom
 * copies just that status.
 */
using System.Xml.Serialization;

namespace RenvoVan.Models.HddSynchronization
{
    public class HddResultXmlAttributeBase : IUpdate<HddResultXmlAttributeBase>
    {
        [XmlIgnore]
        public ChangeStatus Status { get; set; }

        public void UpdateFrom(HddResultXmlAttributeBase NewObj)
        {
            Status = NewObj.Status;
        }
    }
}
