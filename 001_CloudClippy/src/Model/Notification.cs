using System;
using System.Xml.Serialization;

namespace CloudClippy.Model
{
    public enum NotificationType
    {
        PostedNewElement,
        DeletedElement,
        AutomaticDeleteByDownloadLimit,
        AutomaticDeleteByTime
    }

    /// <summary>
    /// A change on the account, as the service reports it; PrivateId is the id of the element it concerns.
    /// </summary>
    [Serializable]
    public class Notification
    {
        public string Id { get; set; }

        public string PrivateId { get; set; }

        public NotificationType Type { get; set; }

        public int Read { get; set; }

        [XmlIgnore]
        public CloudElement CloudElement { get; set; }
    }
}
