/*
 * Wraps a database file path given once to the constructor.
 */
namespace JallaTro.Data.Types
{
    public class DatabaseInfo
    {
        public string DBPath { get; set; }
        public DatabaseInfo(string DBPath)
        {
            this.DBPath = DBPath;
        }
    }
}
