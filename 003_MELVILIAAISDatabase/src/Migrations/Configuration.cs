/*
 * Entity Framework migration settings for MELVILIAContext: automatic migrations are on and Seed
 * inserts no data.
 */
namespace MELVILIA.AIS.Database.Migrations
{
    using System.Data.Entity;
    using System.Data.Entity.Migrations;

    internal sealed class Configuration : DbMigrationsConfiguration<MELVILIAContext>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = true;
        }

        protected override void Seed(MELVILIAContext context)
        {
        }
    }
}
