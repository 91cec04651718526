// Part of the Sage 300 stand-in (see README): the fields of the views the project opens, other than the query
// view CS0120. Each view with keys keeps its records in a company database table named after the view ID. A view
// whose first keys come from a parent takes them from the parent view it was composed with; a numbered view gives
// its last key the next number under those. Views the project only composes keep nothing here.
namespace AccpacCOMAPI
{
    internal class FieldDefinition
    {
        public string Name;
        public Type Type;
        public bool IsKey;
        public bool Stored = true;
        public object Default;
        public (string table, string column, string what)? Lookup;

        public string ColumnType =>
            Type == typeof(string) ? "TEXT" : Type == typeof(decimal) ? "DECIMAL(19, 6)" : Type == typeof(DateTime) ? "DECIMAL(9, 0)" : "INTEGER";
    }

    internal class ViewDefinition
    {
        public string[] Keys = new string[0];
        public int ParentKeyCount;
        public bool NumberedKey;
        public ViewDefinition Parent;
        public List<FieldDefinition> Fields = new List<FieldDefinition>();

        private static readonly Dictionary<string, ViewDefinition> Views = new Dictionary<string, ViewDefinition>();

        static ViewDefinition()
        {
            // AP invoice batch, header and detail
            ViewDefinition batch = View("AP0020", null, true, Key("CNTBTCH", typeof(int)), Text("BTCHDESC"), Field("BTCHSTTS", typeof(int)), Command());
            ViewDefinition header = View("AP0021", batch, true, Key("CNTITEM", typeof(int)), Text("IDVEND", ("APVEN", "VENDORID", "Vendor")), Text("IDINVC"),
                Field("TEXTTRX", typeof(int)), Field("DATEINVC", typeof(DateTime)), Field("DATEBUS", typeof(DateTime)), Text("IDRMITTO"), Field("SWHOLD", typeof(bool)),
                Text("INVCDESC"), Text("PONBR"), Text("ORDRNBR"), Text("TERMCODE"), Field("DATEDUE", typeof(DateTime)), Field("AMTGROSTOT", typeof(decimal)), Command());
            header.Fields.AddRange(Taxes());
            ViewDefinition detail = View("AP0022", header, true, Key("CNTLINE", typeof(int)), Text("IDDIST"), Text("IDGLACCT"), Text("TEXTDESC"),
                Field("AMTDIST", typeof(decimal)), Text("COMMENT"), Command());
            detail.Fields.AddRange(Taxes());

            // Payroll timecard header and detail; the module prefix (CP or UP) is the payroll type.
            ViewDefinition timecard = View("??0031", null, false, Key("EMPLOYEE", typeof(string)), Key("PEREND", typeof(DateTime)), Key("TIMECARD", typeof(string)),
                Field("REUSECARD", typeof(bool)), Text("TCARDDESC"), Field("TIMESLATE", typeof(int)), Field("ACTIVE", typeof(bool), true), Field("SEPARATECK", typeof(bool)),
                Field("OTOVERRIDE", typeof(bool)), Command());
            View("??0032", timecard, true, Key("LINENUM", typeof(int)), Text("EARNDED"), Field("EARDEDDATE", typeof(DateTime)), Field("STARTTIME", typeof(int)),
                Field("STOPTIME", typeof(int)), Field("HOURS", typeof(decimal)), Field("RATE", typeof(decimal)), Text("DISTCODE"), Text("EXPACCT"), Text("OTSCHED"),
                Text("SHIFTSCHED"), Field("DAYS", typeof(int)), Text("WORKCODE"), Command());

            foreach (string id in new[] { "AP0023", "AP0039", "AP0401", "AP0402", "??0042", "??0127", "??0128", "??0141" })
                View(id, null, false);
        }

        public static ViewDefinition Find(string viewId)
        {
            return Views.TryGetValue(viewId, out ViewDefinition view) || Views.TryGetValue("??" + viewId.Substring(2), out view) ? view : null;
        }

        private static ViewDefinition View(string id, ViewDefinition parent, bool numbered, params FieldDefinition[] fields)
        {
            ViewDefinition view = new ViewDefinition { Parent = parent, NumberedKey = numbered };
            if (parent != null)
                view.Fields.AddRange(parent.Fields.Where(f => f.IsKey).Select(f => Key(f.Name, f.Type)));
            view.Fields.AddRange(fields);
            view.Keys = view.Fields.Where(f => f.IsKey).Select(f => f.Name).ToArray();
            view.ParentKeyCount = parent?.Keys.Length ?? 0;
            Views[id] = view;
            return view;
        }

        private static FieldDefinition Field(string name, Type type, object defaultValue = null) =>
            new FieldDefinition { Name = name, Type = type, Default = defaultValue ?? (type == typeof(DateTime) ? null : Activator.CreateInstance(type)) };

        private static FieldDefinition Text(string name, (string, string, string)? lookup = null) =>
            new FieldDefinition { Name = name, Type = typeof(string), Default = "", Lookup = lookup };

        private static FieldDefinition Key(string name, Type type)
        {
            FieldDefinition key = type == typeof(string) ? Text(name) : Field(name, type);
            key.IsKey = true;
            return key;
        }

        /// <summary>
        /// PROCESSCMD tells Process what to do; it is not kept.
        /// </summary>
        private static FieldDefinition Command() => new FieldDefinition { Name = "PROCESSCMD", Type = typeof(int), Default = 0, Stored = false };

        private static IEnumerable<FieldDefinition> Taxes() =>
            Enumerable.Range(1, 5).Select(i => Field("TAXCLASS" + i, typeof(int))).Concat(Enumerable.Range(1, 5).Select(i => Field("AMTTAX" + i, typeof(decimal))));
    }
}
