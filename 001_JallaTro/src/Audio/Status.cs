/*
 * Audio player state report; the generic form adds nothing beyond its type argument.
 */
namespace JallaTro.Audio
{
    public class Status
    {
        public AudioStatus PlayerStatus { get; set; }
    }

    public class Status<T> : Status
    {
        public Status() : base()
        {
        }
    }
}
