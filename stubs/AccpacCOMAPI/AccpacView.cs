// Stand-in for Sage 300's AccpacCOMAPI views (see README). View CS0120 runs the project's SQL on the company
// database as written; NULL reads as a blank for text columns and as zero otherwise, as Sage views have no nulls.
// The other views the project opens keep their records in company database tables named after the view ID
// (ViewDefinitions.cs); a view composed with its parent follows the parent's current record.
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace AccpacCOMAPI
{
    public class AccpacView
    {
        private const string QueryViewId = "CS0120";
        private readonly AccpacDBLink _link;
        private readonly ViewDefinition _definition;
        private readonly string _table;
        private AccpacView[] _composed = new AccpacView[0];
        private Queue<object[]> _rows = new Queue<object[]>();

        internal AccpacView(AccpacDBLink link, string viewId)
        {
            _link = link;
            _table = viewId;
            if (viewId == QueryViewId)
            {
                Fields = new AccpacViewFields(new List<AccpacViewField>());
                return;
            }

            _definition = ViewDefinition.Find(viewId) ?? throw link.Session.Errors.Fail($"View {viewId} is not available.");
            Fields = new AccpacViewFields(_definition.Fields.Select(f => new AccpacViewField(f, Validate)).ToList());
            if (_definition.Keys.Length > 0)
            {
                string columns = string.Join(", ", Stored.Select(f => $"{f.Name} {f.ColumnType}"));
                _link.Command($"CREATE TABLE IF NOT EXISTS {_table} ({columns}, PRIMARY KEY ({string.Join(", ", _definition.Keys)}))").ExecuteNonQuery();
            }
            Init();
        }

        public AccpacViewFields Fields { get; private set; }

        private IEnumerable<FieldDefinition> Stored => _definition.Fields.Where(f => f.Stored);

        private AccpacView Parent => _composed.FirstOrDefault(v => v._definition != null && v._definition == _definition.Parent);

        public void Compose(object views)
        {
            _composed = ((IEnumerable<AccpacView>)views).ToArray();
        }

        public void InternalSet(int option)
        {
        }

        /// <summary>
        /// Clears the current record to the field defaults.
        /// </summary>
        public void Init()
        {
            foreach (AccpacViewField field in Fields.All)
                field.Value = field.Definition?.Default;
            _rows.Clear();
        }

        public void Cancel() => Init();

        /// <summary>
        /// Starts a new record under the parent's current record; a numbered key gets the next number there.
        /// </summary>
        public void RecordCreate(tagViewRecordCreateEnum mode)
        {
            Init();
            string[] parentKeys = _definition.Keys.Take(_definition.ParentKeyCount).ToArray();
            foreach (string key in parentKeys)
                Fields[key].Value = Parent?.Fields[key].Value;

            if (_definition.NumberedKey)
            {
                string numbered = _definition.Keys.Last();
                SqliteCommand command = _link.Command($"SELECT COALESCE(MAX({numbered}), 0) + 1 FROM {_table}{Where(parentKeys)}");
                AddValues(command, parentKeys);
                Fields[numbered].Value = Convert.ToInt32(command.ExecuteScalar());
            }

            if (mode == tagViewRecordCreateEnum.VIEW_RECORD_CREATE_INSERT)
                Insert();
        }

        /// <summary>
        /// Selects the records that match the filter; on the query view the filter is the SQL statement. A composed
        /// view only sees the records under its parent's current record.
        /// </summary>
        public void Browse(string filter, bool ascending)
        {
            if (_definition == null)
            {
                BrowseQuery(filter);
                return;
            }

            _rows.Clear();
            if (_definition.Keys.Length == 0)
                return;

            string[] parentKeys = Parent == null ? new string[0] : _definition.Keys.Take(_definition.ParentKeyCount).ToArray();
            SqliteCommand command = _link.Command("");
            List<string> conditions = parentKeys.Select(k => $"{k} = @{k}").ToList();
            foreach (string key in parentKeys)
                command.Parameters.AddWithValue("@" + key, ToDatabase(Parent.Fields[key]));

            // Text between double quotes is a value: it goes in as a parameter.
            int count = 0;
            string condition = Regex.Replace(filter ?? "", "\"([^\"]*)\"", m =>
            {
                command.Parameters.AddWithValue("@f" + count, m.Groups[1].Value);
                return "@f" + count++;
            });
            if (!string.IsNullOrWhiteSpace(condition))
                conditions.Add($"({condition})");

            string order = string.Join(", ", _definition.Keys.Select(k => k + (ascending ? "" : " DESC")));
            command.CommandText = $"SELECT {string.Join(", ", Stored.Select(f => f.Name))} FROM {_table}" +
                (conditions.Any() ? " WHERE " + string.Join(" AND ", conditions) : "") + " ORDER BY " + order;
            ReadRows(command);
        }

        private void BrowseQuery(string sql)
        {
            _rows.Clear();
            using SqliteDataReader reader = _link.Command(sql).ExecuteReader();
            List<AccpacViewField> fields = new List<AccpacViewField>();
            for (int i = 0; i < reader.FieldCount; i++)
                fields.Add(new AccpacViewField(reader.GetName(i)));
            Fields = new AccpacViewFields(fields);

            while (reader.Read())
            {
                object[] row = new object[reader.FieldCount];
                for (int i = 0; i < row.Length; i++)
                {
                    string type = reader.GetDataTypeName(i).ToUpperInvariant();
                    bool isText = type.Contains("CHAR") || type.Contains("TEXT") || type.Contains("CLOB");
                    bool isDecimal = type.Contains("DEC") || type.Contains("NUM");
                    object value = reader.GetValue(i);
                    row[i] = value is DBNull ? (isText ? "" : isDecimal ? 0m : 0)
                        : value is double || isDecimal ? Convert.ToDecimal(value, CultureInfo.InvariantCulture)
                        : value;
                }
                _rows.Enqueue(row);
            }
        }

        public bool Fetch()
        {
            if (_rows.Count == 0)
                return false;

            object[] row = _rows.Dequeue();
            if (_definition == null)
                Fields.All.Select((f, i) => f.Value = row[i]).ToList();
            else
                Stored.Select((f, i) => { Fields[f.Name].Set(row[i]); return f; }).ToList();
            return true;
        }

        /// <summary>
        /// Reads the record whose key is in the key fields.
        /// </summary>
        public bool Read()
        {
            if (_definition.Keys.Length == 0)
                return false;

            SqliteCommand command = _link.Command($"SELECT {string.Join(", ", Stored.Select(f => f.Name))} FROM {_table}{Where(_definition.Keys)}");
            AddValues(command, _definition.Keys);
            ReadRows(command);
            return Fetch();
        }

        public void Insert()
        {
            if (_definition.Keys.Length == 0)
                return;
            if (Exists())
                throw _link.Session.Errors.Fail($"{_table}: the record already exists.");

            string[] names = Stored.Select(f => f.Name).ToArray();
            SqliteCommand command = _link.Command($"INSERT INTO {_table} ({string.Join(", ", names)}) VALUES ({string.Join(", ", names.Select(n => "@" + n))})");
            AddValues(command, names);
            command.ExecuteNonQuery();
        }

        public void Update()
        {
            if (_definition.Keys.Length == 0)
                return;

            string[] names = Stored.Select(f => f.Name).Where(n => !_definition.Keys.Contains(n)).ToArray();
            SqliteCommand command = _link.Command($"UPDATE {_table} SET {string.Join(", ", names.Select(n => $"{n} = @{n}"))}{Where(_definition.Keys)}");
            AddValues(command, names.Concat(_definition.Keys));
            if (command.ExecuteNonQuery() == 0)
                throw _link.Session.Errors.Fail($"{_table}: the record does not exist.");
        }

        public void Delete()
        {
            if (_definition.Keys.Length == 0)
                return;

            SqliteCommand command = _link.Command($"DELETE FROM {_table}{Where(_definition.Keys)}");
            AddValues(command, _definition.Keys);
            command.ExecuteNonQuery();
        }

        public void Process()
        {
        }

        public void Post()
        {
        }

        public void Close()
        {
            _rows.Clear();
        }

        private bool Exists()
        {
            SqliteCommand command = _link.Command($"SELECT COUNT(*) FROM {_table}{Where(_definition.Keys)}");
            AddValues(command, _definition.Keys);
            return Convert.ToInt32(command.ExecuteScalar()) > 0;
        }

        private static string Where(IEnumerable<string> keys) =>
            keys.Any() ? " WHERE " + string.Join(" AND ", keys.Select(k => $"{k} = @{k}")) : "";

        private void AddValues(SqliteCommand command, IEnumerable<string> names)
        {
            foreach (string name in names)
                command.Parameters.AddWithValue("@" + name, ToDatabase(Fields[name]));
        }

        private void ReadRows(SqliteCommand command)
        {
            _rows.Clear();
            using SqliteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                object[] row = new object[reader.FieldCount];
                reader.GetValues(row);
                _rows.Enqueue(row);
            }
        }

        /// <summary>
        /// Dates are kept as yyyyMMdd numbers and yes/no as 1/0, as Sage keeps them.
        /// </summary>
        private static object ToDatabase(AccpacViewField field) => (object)field.Value switch
        {
            null => field.Definition?.Type == typeof(DateTime) ? 0 : DBNull.Value,
            DateTime date => int.Parse(date.ToString("yyyyMMdd")),
            bool yes => yes ? 1 : 0,
            object value => value
        };

        /// <summary>
        /// A verified value of a field that names a lookup table must exist there.
        /// </summary>
        private void Validate(AccpacViewField field)
        {
            (string table, string column, string what)? lookup = field.Definition.Lookup;
            if (lookup == null)
                return;

            SqliteCommand command = _link.Command($"SELECT COUNT(*) FROM {lookup.Value.table} WHERE {lookup.Value.column} = @value");
            command.Parameters.AddWithValue("@value", (object)field.Value ?? DBNull.Value);
            if (Convert.ToInt32(command.ExecuteScalar()) == 0)
                throw _link.Session.Errors.Fail($"{lookup.Value.what} '{field.Value}' does not exist.");
        }
    }

    public class AccpacViewFields
    {
        private readonly List<AccpacViewField> _fields;

        internal AccpacViewFields(List<AccpacViewField> fields)
        {
            _fields = fields;
            FieldByID = new AccpacFieldsById(fields);
        }

        internal IEnumerable<AccpacViewField> All => _fields;

        public int Count => _fields.Count;

        /// <summary>
        /// A field by its name, or by its position from 0.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Field")]
        public AccpacViewField this[object index] => index is string name
            ? _fields.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)) ?? throw new System.Runtime.InteropServices.COMException($"Field {name} is not in the view.")
            : _fields[Convert.ToInt32(index)];

        public AccpacViewField Item(ref object index) => this[index];

        public AccpacFieldsById FieldByID { get; }
    }

    /// <summary>
    /// Fields by their ID, which here is their position from 1.
    /// </summary>
    public class AccpacFieldsById
    {
        private readonly List<AccpacViewField> _fields;

        internal AccpacFieldsById(List<AccpacViewField> fields) => _fields = fields;

        public AccpacViewField this[int id] => _fields[id - 1];
    }

    public class AccpacViewField
    {
        private readonly Action<AccpacViewField> _validate;

        /// <summary>
        /// The current value: a string, int, decimal, bool or DateTime (null for no date) as the field's type says;
        /// a query view column holds what the database gives.
        /// </summary>
        public dynamic Value;

        internal AccpacViewField(string name)
        {
            Name = name;
        }

        internal AccpacViewField(FieldDefinition definition, Action<AccpacViewField> validate)
        {
            Name = definition.Name;
            Definition = definition;
            _validate = validate;
        }

        internal FieldDefinition Definition { get; }

        public string Name { get; }

        public tagFieldAttributeEnum Attributes =>
            tagFieldAttributeEnum.FLD_ENABLED | tagFieldAttributeEnum.FLD_EDITABLE | (Definition?.IsKey == true ? tagFieldAttributeEnum.FLD_KEY : 0);

        public object get_Value() => Value;

        /// <summary>
        /// Puts the value after checking it, as the view does on an ordinary put.
        /// </summary>
        public void set_Value(object value)
        {
            Set(value);
            _validate?.Invoke(this);
        }

        public void PutWithoutVerification(object value) => Set(value);

        /// <summary>
        /// Converts the value to the field's type: a date may come as a yyyyMMdd text or number (0 for no date), a
        /// yes/no as 1/0, a number as text.
        /// </summary>
        internal void Set(object value)
        {
            Type type = Definition?.Type;
            CultureInfo invariant = CultureInfo.InvariantCulture;
            if (value == null || value is DBNull || type == null)
                Value = value is DBNull ? null : value;
            else if (type == typeof(string))
                Value = Convert.ToString(value, invariant);
            else if (type == typeof(int))
                Value = Convert.ToInt32(value, invariant);
            else if (type == typeof(decimal))
                Value = Convert.ToDecimal(value, invariant);
            else if (type == typeof(bool))
                Value = value is bool yes ? yes : Convert.ToDecimal(value, invariant) != 0;
            else if (value is DateTime date)
                Value = date.Date;
            else
            {
                string text = Convert.ToString(value, invariant);
                Value = text == "0" || text == "" ? null : (DateTime?)DateTime.ParseExact(text, "yyyyMMdd", invariant);
            }
        }
    }
}
