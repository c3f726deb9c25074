/*
 * A play request that sets PlayShortBeep and supplies no audio data of its own.
 */
using JallaTro.Data.DTO;
using System.IO;
using System.Threading.Tasks;

namespace JallaTro.Audio
{
    public class PlayEventDangerBeep : Play
    {
        public PlayEventDangerBeep()
        {
            PlayShortBeep = true;
        }

        public override Task<MemoryStream> GetStream()
        {
            // Completes after a one-millisecond delay with an empty stream.
            return Task.Delay(1).ContinueWith(a => new MemoryStream());
        }
    }
}
