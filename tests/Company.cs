using ErpInterface;
using Helpers;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;

namespace Tests;

/// <summary>
/// The Sage 300 company database of the tests, made once per run from company.sql (the plug-in keeps its login while
/// the login stays the same): customers C1 and C2, salespersons SP1 and SP2, vendors V1 and V2, CP payroll, optional
/// fields, invoices IN1 (C1, January 15, split 60/40, shipped from WH1, region WEST), IN2 (C2, January 20, two
/// schedules, no OE lines) and IN3 (C1, December 20), and receipt PY1 of 1,400 that pays 1,100 of IN3 and 300 of IN1,
/// remitted on February 5 and applied on February 7. IN1 has OE lines of 2,800 (cost 1,500) and misc charges FRT 150 and
/// INS 50.
/// </summary>
internal static class Company
{
    public const string Id = "SAMINC";
    private static readonly Lazy<string> File = new Lazy<string>(() => Create(Id, @"
            INSERT INTO ARCUS (IDCUST, NAMECUST, IDGRP) VALUES ('C1', 'Acme', 'WHL'), ('C2', 'Bolt', 'RTL');
            INSERT INTO ARCSP VALUES ('C1', 'WH1', 'Warehouse');
            INSERT INTO ARSAP VALUES ('SP1', 'Ann'), ('SP2', 'Bob');
            INSERT INTO APVEN VALUES ('V1', 'Ann'), ('V2', 'Bob');
            INSERT INTO CSAPP VALUES ('CP', '67A');
            INSERT INTO CSOPTFH VALUES ('VIP', 'Key account', 3), ('PHOTO', 'Photo', 4), ('REGION', 'Region', 1), ('DOCK', 'Dock', 1), ('SINCE', 'Since', 9), ('SCORE', 'Score', 100);
            INSERT INTO AROFD VALUES (0, 'VIP'), (0, 'PHOTO'), (0, 'SINCE'), (2, 'REGION'), (2, 'SCORE'), (1, 'DOCK');
            INSERT INTO AROBLO VALUES ('C1', 'IN1', 'REGION', 'WEST');
            INSERT INTO AROBL (IDCUST, IDINVC, TRXTYPETXT, DATEINVC, IDCUSTSHPT, DESCINVC, AMTINVCHC, AMTTXBLHC, AMTNONTXHC, CODESLSP1, PCTSASPLT1, CODESLSP2, PCTSASPLT2) VALUES
                ('C1', 'IN1', 1, 20260115, 'WH1', 'Tools', 3300, 2500, 500, 'SP1', 60, 'SP2', 40),
                ('C2', 'IN2', 1, 20260120, '', '', 1100, 1000, 0, 'SP2', 100, '', 0),
                ('C1', 'IN3', 1, 20251220, '', '', 2200, 2000, 0, 'SP1', 100, '', 0),
                ('C1', 'PY1', 11, 20260205, '', '', 1400, 0, 0, '', 0, '', 0);
            INSERT INTO AROBS VALUES ('C1', 'IN1', 1, 20260214, 3300), ('C2', 'IN2', 1, 20260210, 550), ('C2', 'IN2', 2, 20260310, 550), ('C1', 'IN3', 1, 20260119, 2200);
            INSERT INTO AROBP VALUES ('C1', 'PY1', 'IN3', 'CHK77', 20260205, 20260207, 1100), ('C1', 'PY1', 'IN1', 'CHK77', 20260205, 20260207, 300);
            INSERT INTO OEAUDH VALUES (1, 1, 1, 'C1', 'IN1');
            INSERT INTO OEAUDD VALUES (1, 1, 1, 1, 1, '', 1500, 2800), (1, 1, 1, 2, 2, 'FRT', 0, 150), (1, 1, 1, 3, 2, 'INS', 0, 50);"));

    /// <summary>
    /// Makes the company database of this ID from company.sql and the rows, in place of an earlier one.
    /// </summary>
    public static string Create(string id, string rows = "")
    {
        string folder = Path.GetDirectoryName(typeof(Company).Assembly.Location);
        string file = Path.Combine(folder, id + ".sqlite");
        System.IO.File.Delete(file);
        Execute(file, System.IO.File.ReadAllText(Path.Combine(folder, "company.sql")) + rows);
        return file;
    }

    /// <summary>
    /// The plug-in that AppConfig names, created and handed its login and period as the program does.
    /// </summary>
    public static IErpInterface Interface(DateTime from, DateTime to)
    {
        _ = File.Value;
        AppConfig config = new AppConfig();
        IErpInterface erp = (IErpInterface)Activator.CreateInstance(config.ErpEngineAssembly, config.ErpEngineTypeName).Unwrap();
        erp.ConnectionJson = JsonConvert.SerializeObject(new { Company = Id, User = "admin", Password = "admin", SessionDate = DateTime.Today, Version = "67A" });
        erp.SelectionJson = JsonConvert.SerializeObject(new { FromDate = from, ToDate = to });
        return erp;
    }

    /// <summary>
    /// The rows of a query on the company database, its values taking the places $p0, $p1, ...; a table that no view has
    /// made yet has none.
    /// </summary>
    public static List<object[]> Rows(string table, string sql = null, params object[] values)
    {
        using SqliteConnection connection = new SqliteConnection("Data Source=" + File.Value);
        connection.Open();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE name = $table";
        command.Parameters.AddWithValue("$table", table);
        List<object[]> rows = new List<object[]>();
        if (Convert.ToInt32(command.ExecuteScalar()) == 0)
            return rows;

        command.CommandText = sql ?? "SELECT * FROM " + table;
        for (int i = 0; i < values.Length; i++)
            command.Parameters.AddWithValue("$p" + i, values[i]);
        using SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read())
        {
            object[] row = new object[reader.FieldCount];
            reader.GetValues(row);
            rows.Add(row);
        }
        return rows;
    }

    private static void Execute(string file, string sql)
    {
        using SqliteConnection connection = new SqliteConnection("Data Source=" + file);
        connection.Open();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = sql;
        command.ExecuteNonQuery();
    }
}
