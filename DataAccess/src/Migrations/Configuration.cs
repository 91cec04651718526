/*
 * Configures Entity Framework migrations for CCContext: schema changes need explicit migration
 * classes, and Seed adds no data after updates.
 */
using System.Data.Entity.Migrations;

namespace DataAccess.Migrations
{
    public sealed class Configuration : DbMigrationsConfiguration<CCContext>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = false;
        }

        protected override void Seed(CCContext context)
        {
            
        }
    }
}
