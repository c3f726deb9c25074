/*
 * Stop request whose generic form records its type argument in Playing.
 */
using System;

namespace JallaTro.Audio
{
    public class Stop
    {
        public Type Playing { get; set; }
    }

    public class Stop<T> : Stop
    {
        public Stop()
        {
            Playing = typeof(T);
        }
    }
} 
