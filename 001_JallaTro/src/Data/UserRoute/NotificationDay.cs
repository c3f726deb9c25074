/*
 * Weekday flags that combine with bitwise OR; for example, Monday | Friday is 17, and None is
 * zero.
 */
using System;

namespace JallaTro.Data.UserRoute
{
    [Flags]
    public enum NotificationDay
    {
        None = 0,
        Monday = 1,
        Tuesday = 2,
        Wednesday = 4,
        Thursday = 8,
        Friday = 16,
        Saturday = 32,
        Sunday = 64,
    }
}
