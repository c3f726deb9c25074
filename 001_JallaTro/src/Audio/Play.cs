/*
 * Base request to play a sound: each subclass produces its audio as a MemoryStream, and the
 * generic form records its type argument in Playing.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace JallaTro.Audio
{
    public abstract class Play
    {
        public Type Playing { get; set; }

        public abstract Task<MemoryStream> GetStream();

        public bool PlayShortBeep { get; set; } = false;
    }

    public abstract class Play<T> : Play
    {
        public Play()
        {
            Playing = typeof(T);
        }
    }
} 
