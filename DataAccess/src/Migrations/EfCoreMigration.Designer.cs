using DataAccess;
using Microsoft.EntityFrameworkCore.Infrastructure;
#nullable disable
namespace DataAccess.Migrations
{
    [DbContext(typeof(CCContext))]
    [global::Microsoft.EntityFrameworkCore.Migrations.Migration("20240522223246_EfCoreMigration")]
    public partial class EfCoreMigration : global::Microsoft.EntityFrameworkCore.Migrations.Migration
    {
    }
}
