/*
 * Declares an empty account response type that carries no data.
 */
namespace JallaTro.Account
{
    public class GetMojeResponseData
    {
    }
}
