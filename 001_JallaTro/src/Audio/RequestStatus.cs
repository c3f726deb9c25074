/*
 * Message type with no members, so an instance carries only its type.
 */
namespace JallaTro.Audio
{
    public class RequestStatus
    {
        public RequestStatus() { }
    }
}
