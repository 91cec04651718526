// Stand-in for Sage 300's AccpacCOMAPI (see README): Sage 300 is a whole accounting host that can't be had here.
// This file holds the session, its error list and the company database link. The company database is a SQLite
// file named after the company ID ("<COMPANY>.sqlite") in the application's folder; company.sql creates the
// tables that the project's queries read. Only the members the project calls are here.
using System.Runtime.InteropServices;
using Microsoft.Data.Sqlite;

namespace AccpacCOMAPI
{
    public class AccpacSession
    {
        private SqliteConnection _connection;

        public AccpacErrors Errors { get; } = new AccpacErrors();

        public bool IsOpened => _connection != null;

        public void Init(string objectHandle, string appId, string programName, string appVersion)
        {
        }

        /// <summary>
        /// Logs in to the company; a company without a database is refused like a wrong sign-on.
        /// </summary>
        public void Open(string userId, string password, string companyId, DateTime sessionDate, int flags, string reserved)
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(AccpacSession).Assembly.Location), companyId + ".sqlite");
            if (string.IsNullOrWhiteSpace(userId) || !File.Exists(file))
                throw Errors.Fail($"Invalid signon information for company '{companyId}'.");

            _connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file }.ToString());
            _connection.Open();
        }

        public void Close()
        {
            _connection?.Dispose();
            _connection = null;
        }

        public AccpacDBLink GetDBLink(tagDBLinkTypeEnum linkType, tagDBLinkFlagsEnum flags)
        {
            return new AccpacDBLink(this, _connection);
        }
    }

    public class AccpacErrors
    {
        private readonly List<string> _messages = new List<string>();

        public int Count => _messages.Count;

        public string Item(int index) => _messages[index];

        public void Get(int index, out string text, out tagErrorPriority priority, out string location, out string returnStatus, out string returnSource, out int numericError)
        {
            text = _messages[index];
            priority = tagErrorPriority.ERRPRI_ERROR;
            location = returnStatus = returnSource = "";
            numericError = 0;
        }

        public void Clear() => _messages.Clear();

        /// <summary>
        /// Records the message as Sage does and gives the exception to throw.
        /// </summary>
        internal COMException Fail(string message)
        {
            _messages.Add(message);
            return new COMException(message);
        }
    }

    /// <summary>
    /// The link to the company database: it opens views and holds the transaction they all write in.
    /// </summary>
    public class AccpacDBLink : IAccpacDBLink
    {
        private int _level;

        internal AccpacDBLink(AccpacSession session, SqliteConnection connection)
        {
            Session = session;
            Connection = connection;
        }

        internal AccpacSession Session { get; }
        internal SqliteConnection Connection { get; }
        internal SqliteTransaction Transaction { get; private set; }

        public int TransactionBegin(out int pTransLevel)
        {
            if (_level++ == 0)
                Transaction = Connection.BeginTransaction();
            return pTransLevel = _level;
        }

        public int TransactionCommit(out int pTransLevel)
        {
            if (_level > 0 && --_level == 0)
            {
                Transaction.Commit();
                Transaction = null;
            }
            return pTransLevel = _level;
        }

        /// <summary>
        /// Undoes the whole transaction; without one it does nothing.
        /// </summary>
        public int TransactionRollback(out int pTransLevel)
        {
            Transaction?.Rollback();
            Transaction = null;
            return pTransLevel = _level = 0;
        }

        public AccpacView OpenView2(string ViewID, out object pExtErrInfo)
        {
            pExtErrInfo = null;
            return new AccpacView(this, ViewID);
        }

        internal SqliteCommand Command(string sql)
        {
            SqliteCommand command = Connection.CreateCommand();
            command.CommandText = sql;
            command.Transaction = Transaction;
            return command;
        }

        void IAccpacDBLink._VtblGap1_5() { }
        void IAccpacDBLink._VtblGap2_1() { }
        void IAccpacDBLink._VtblGap3_15() { }
    }
}
