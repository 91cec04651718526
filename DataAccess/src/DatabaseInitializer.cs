/*
 * Brings the CCContext database to the latest Entity Framework migration defined by
 * Migrations.Configuration.
 */
using System.Data.Entity;

namespace DataAccess
{
    public class DatabaseInitializer : MigrateDatabaseToLatestVersion<CCContext, Migrations.Configuration>
    {
        public DatabaseInitializer()
        {
        }
    }
}
