// Stand-in for SQL Server (see README): there is no SQL Server here, so UseSqlServer hands the context to SQLite.
// The database is one file named after the connection string's database, in the application's folder. SQL
// Server's OBJECT_ID(name, type) is registered on the connection so that queries written for SQL Server run as
// written, foreign keys are enforced, and [Index] attributes become real indexes.
using System.Data.SqlClient;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Microsoft.EntityFrameworkCore;

public static class SqlServerDbContextOptionsExtensions
{
    public static DbContextOptionsBuilder UseSqlServer(this DbContextOptionsBuilder optionsBuilder, string connectionString)
    {
        SqlConnectionStringBuilder sql = new SqlConnectionStringBuilder(connectionString);
        string database = !string.IsNullOrWhiteSpace(sql.InitialCatalog) ? sql.InitialCatalog : Path.GetFileNameWithoutExtension(sql.AttachDBFilename);
        if (string.IsNullOrWhiteSpace(database))
            throw new InvalidOperationException("Cannot open the database: no SQL Server database is set in the settings.");

        string folder = Path.GetDirectoryName(typeof(SqlServerDbContextOptionsExtensions).Assembly.Location);
        // Foreign keys are enforced, as SQL Server does.
        SqliteConnection connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Path.Combine(folder, database + ".sqlite"), ForeignKeys = true }.ToString());
        // OBJECT_ID gives the table's row id in the catalogue, or NULL when there is no such table.
        connection.CreateFunction("OBJECT_ID", (string name, string type) =>
        {
            using SqliteCommand command = connection.CreateCommand();
            command.CommandText = "SELECT rowid FROM sqlite_master WHERE type = 'table' AND name = $name";
            command.Parameters.AddWithValue("$name", name);
            return (long?)command.ExecuteScalar();
        });

        optionsBuilder.UseSqlite(connection);
        optionsBuilder.ReplaceService<Microsoft.EntityFrameworkCore.Infrastructure.IModelCustomizer, IndexAttributeModelCustomizer>();
        return optionsBuilder;
    }
}

/// <summary>
/// Adds the indexes that [Index] attributes declare on entity classes, as EF Core 5 and later do by convention.
/// </summary>
public class IndexAttributeModelCustomizer : RelationalModelCustomizer
{
    public IndexAttributeModelCustomizer(ModelCustomizerDependencies dependencies) : base(dependencies)
    {
    }

    public override void Customize(ModelBuilder modelBuilder, DbContext context)
    {
        base.Customize(modelBuilder, context);
        foreach (Type type in modelBuilder.Model.GetEntityTypes().Select(t => t.ClrType).ToList())
        {
            foreach (IndexAttribute index in type.GetCustomAttributes(typeof(IndexAttribute), true))
            {
                var builder = modelBuilder.Entity(type).HasIndex(index.PropertyNames).IsUnique(index.IsUnique);
                if (index.Name != null)
                    builder.HasName(index.Name);
            }
        }
    }
}
