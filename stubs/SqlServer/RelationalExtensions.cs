// Part of the SQL Server stand-in (see README): members of EF Core 5 to 8 that the project calls and EF Core 3.1
// lacks, doing the same work on 3.1.
using System.Data.Common;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Storage;

namespace Microsoft.EntityFrameworkCore;

public static class RelationalExtensions
{
    /// <summary>
    /// Sets the column type to decimal(precision, scale).
    /// </summary>
    public static PropertyBuilder<TProperty> HasPrecision<TProperty>(this PropertyBuilder<TProperty> propertyBuilder, int precision, int scale)
    {
        return propertyBuilder.HasColumnType($"decimal({precision}, {scale})");
    }

    /// <summary>
    /// Runs a query that returns one column; the interpolated values are passed as parameters.
    /// </summary>
    public static List<T> SqlQuery<T>(this DatabaseFacade database, FormattableString sql)
    {
        object[] arguments = sql.GetArguments();
        string[] names = arguments.Select((_, i) => "@p" + i).ToArray();

        database.OpenConnection();
        try
        {
            using DbCommand command = database.GetDbConnection().CreateCommand();
            command.CommandText = string.Format(sql.Format, names);
            command.Transaction = database.CurrentTransaction?.GetDbTransaction();
            for (int i = 0; i < arguments.Length; i++)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = names[i];
                parameter.Value = arguments[i] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }

            List<T> result = new List<T>();
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                    result.Add(reader.IsDBNull(0) ? default : (T)Convert.ChangeType(reader.GetValue(0), Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T)));
            }
            return result;
        }
        finally
        {
            database.CloseConnection();
        }
    }
}
