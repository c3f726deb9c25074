/*
 * Plain data holder for a device's platform, identifiers, notification token, version,
 * manufacturer and serial, all virtual, overridable string properties.
 */
using System;

namespace JallaTro.Data
{
    public class DeviceDTO
    {
        public virtual string Platform { get; set; }
        public virtual string UUID { get; set; }
        public virtual string NotificationToken { get; set; }
        public virtual string Version { get; set; }
        public virtual string Manufacturer { get; set; }
        public virtual string Serial { get; set; }
    }
}
