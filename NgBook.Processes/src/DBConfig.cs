/*
 * Reads the NgBook connection string from application configuration each time it is accessed.
 */
using System.Configuration;

namespace NgBook.Processes
{
    public class DBConfig
    {
        public static string GetConnectionString(string key)
        {
            // A key that is not configured makes the indexer return null, so ToString then throws
            // a NullReferenceException.
            return ConfigurationManager.ConnectionStrings[key].ToString();
        }

        public static string ConnNameForNgBook
        { get { return "NgBook"; } }

        public static string ConnStrForNgBook
        { get { return GetConnectionString(ConnNameForNgBook); } }
    }
}
