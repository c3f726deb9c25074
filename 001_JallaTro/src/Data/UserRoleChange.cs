/*
 * Holds a role name with an accompanying comment.
 */
namespace JallaTro.Data
{
    public class UserRoleChange
    {
        public string Name { get; set; }
        public string Comment { get; set; }
    }
}
