/*
 * Reads customers, salespersons, invoices and payments from the ERP database through SQL query
 * views, and writes commission payments back as AP invoices or payroll timecards. GetDataAsync
 * must run before the statement builders and GetInvoiceFromView, because it stores the setup and
 * the selected smart fields in instance fields that all of them read. The chosen date basis
 * decides the path: invoice dates load invoices with their payment schedules, while payment dates
 * load payments with their applies and the invoices they pay. Either path can then overwrite
 * invoice amounts and costs from the order-entry audit tables. CreatePaymentsAsync groups unposted
 * calculation totals by salesperson into one payment each, posts them by payment method and copies
 * the outcome back onto the totals.
 */
using Commission_Calculator.Helpers;
using ErpInterface;
using Helpers;
using Microsoft.CSharp.RuntimeBinder;
using Model.ERP;
using Model.Report;
using Model.Setup;
using Model.Smart;
using Newtonsoft.Json;
using ZENVIVO.Accpac;
using ZENVIVO.Accpac.AP.Invoice;
using ZENVIVO.Accpac.Payroll.Timecard;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Accpac.Payroll;

namespace AccpacInterface
{
    /// <summary>
    /// Implements the ERP interface for one company database; connection, selection and feedback
    /// settings live in the static Factory and General classes rather than in this object.
    /// </summary>
    public class AccpacInterface : IErpInterface
    {
        /// <summary>
        /// Set by GetDataAsync; supplies customers, salespersons, options and smart field
        /// selections to the invoice and payment loaders.
        /// </summary>
        private SetupData _setupData;
        /// <summary>
        /// Set by GetDataAsync; its order fixes both the SMFLDVALnn column aliases in the select
        /// statements and which SmartFieldValuenn property each value lands in.
        /// </summary>
        private List<SmartField> _selectedFields;

        /// <summary>
        /// Forwards to static state, so every instance shares one progress receiver for the
        /// messages sent through General.ProvideFeedback.
        /// </summary>
        public IProgress<FeedbackUpdateStatusDataModel> FeedbackProvider
        {
            get { return General.FeedbackProvider; }

            set { General.FeedbackProvider = value; }
        }

        /// <summary>
        /// Forwards to Factory, which every method here asks for its connection, so setting it on
        /// one instance affects all instances.
        /// </summary>
        public string ConnectionJson
        {
            get { return Factory.ConnectionJson; }

            set { Factory.ConnectionJson = value; }
        }

        /// <summary>
        /// Forwards to Factory; GetDataAsync deserializes it into the from and to dates of the
        /// load.
        /// </summary>
        public string SelectionJson
        {
            get { return Factory.SelectionJson; }

            set { Factory.SelectionJson = value; }
        }

        /// <summary>
        /// Counts the customers first, so an empty table returns an empty list without opening the
        /// data view and each progress message can show "n of total".
        /// </summary>
        public async Task<List<Customer>> GetCustomersAsync()
        {
            List<Customer> customers = new List<Customer>();

            // Stays null if the count query fails, so the wrapping exception then gets no
            // connection.
            ZENVIVO.Accpac.AccpacConnection accpac = null;

            try
            {
                General.ProvideFeedback("Getting the number of customers...", false, TraceEventType.Information);
                // The count is dynamic because it comes straight from the first column of the
                // query's first row.
                dynamic recordCount = await GetScalarValueAsync("select count(IDCUST) NUMCUST from ARCUS");
                if (recordCount == 0)
                    return customers;

                accpac = Factory.GetAccpacConnection();

                var view = await accpac.OpenQueryViewAsync("select IDCUST, IDGRP, NAMECUST from ARCUS");

                // Starts at 1 so the first message reads "Reading customer 1 of N".
                int recordCounter = 1;
                while (await view.FetchAsync())
                {
                    General.ProvideFeedback($"Reading customer {recordCounter} of {recordCount}...", false, TraceEventType.Information);
                    recordCounter++;

                    customers.Add(new Customer()
                    {
                        Name = view.Fields["NAMECUST"].Value,
                        ExternalId = view.Fields["IDCUST"].Value,
                        GroupID = view.Fields["IDGRP"].Value
                    });
                }

                // Reached only when every row was read; on an exception the view is not closed
                // here.
                accpac.CloseView(view);
            }
            catch (Exception ex)
            {
                // Any failure, including one in the count query, is rethrown wrapped together with
                // the connection, asking that the ERP's pending errors be cleared.
                throw new AccpacException(ex, accpac, clearAccpacErrors: true);
            }

            return customers;
        }

        /// <summary>
        /// Follows the same count, fetch and wrap steps as GetCustomersAsync, reading salesperson
        /// code and employee name.
        /// </summary>
        public async Task<List<SalesPerson>> GetSalesPersonsAsync()
        {
            List<SalesPerson> salesPersons = new List<SalesPerson>();

            ZENVIVO.Accpac.AccpacConnection accpac = null;

            try
            {
                General.ProvideFeedback("Getting the number of salespersons...", false, TraceEventType.Information);
                // A zero count returns the empty list without opening the second view.
                dynamic recordCount = await GetScalarValueAsync("select COUNT(CODESLSP) NUMSLSP from ARSAP");
                if (recordCount == 0)
                    return salesPersons;

                accpac = Factory.GetAccpacConnection();

                var view = await accpac.OpenQueryViewAsync("select CODESLSP, NAMEEMPL from ARSAP");

                int recordCounter = 1;
                while (await view.FetchAsync())
                {
                    General.ProvideFeedback($"Reading salesperson {recordCounter} of {recordCount}...", false, TraceEventType.Information);
                    recordCounter++;

                    salesPersons.Add(new SalesPerson()
                    {
                        Name = view.Fields["NAMEEMPL"].Value,
                        ExternalId = view.Fields["CODESLSP"].Value
                    });
                }

                accpac.CloseView(view);
            }
            catch (Exception ex)
            {
                throw new AccpacException(ex, accpac, clearAccpacErrors: true);
            }

            return salesPersons;
        }

        /// <summary>
        /// Builds the catalogue of fields a user can pick: five groups, fixed customer and invoice
        /// columns plus optional fields read from the database for customers, invoices and ship-to
        /// locations.
        /// </summary>
        public async Task<List<SmartFieldLocation>> GetSmartFieldsAsync()
        {
            List<SmartFieldLocation> locations = new List<SmartFieldLocation>();

            // The fixed fields have no condition and the default field type, so they are joined
            // and selected as plain columns.
            SmartFieldLocation locationCustomer = new SmartFieldLocation() { Description = "Customer" };
            locationCustomer.Fields.Add(new SmartField() { Code = "ARCUS.IDCUST", Description = "Customer External ID", Table = "ARCUS", Field = "IDCUST", Condition = null, FieldType = default });
            locationCustomer.Fields.Add(new SmartField() { Code = "ARCUS.IDNATACCT", Description = "National Account Code", Table = "ARCUS", Field = "IDNATACCT", Condition = null, FieldType = default });
            locationCustomer.Fields.Add(new SmartField() { Code = "ARCUS.IDGRP", Description = "Customer Group", Table = "ARCUS", Field = "IDGRP", Condition = null, FieldType = default });
            locationCustomer.Fields.Add(new SmartField() { Code = "ARCUS.IDACCTSET", Description = "Account Set", Table = "ARCUS", Field = "IDACCTSET", Condition = null, FieldType = default });
            locationCustomer.Fields.Add(new SmartField() { Code = "ARCUS.CODESTTE", Description = "State/Province", Table = "ARCUS", Field = "CODESTTE", Condition = null, FieldType = default });
            locationCustomer.Fields.Add(new SmartField() { Code = "ARCUS.CODEPSTL", Description = "Zip/Postal Code", Table = "ARCUS", Field = "CODEPSTL", Condition = null, FieldType = default });
            locationCustomer.Fields.Add(new SmartField() { Code = "ARCUS.CODECTRY", Description = "Country", Table = "ARCUS", Field = "CODECTRY", Condition = null, FieldType = default });
            locationCustomer.Fields.Add(new SmartField() { Code = "ARCUS.PRICLIST", Description = "Price List", Table = "ARCUS", Field = "PRICLIST", Condition = null, FieldType = default });
            locationCustomer.Fields.Add(new SmartField() { Code = "ARCUS.PRIMSHIPTO", Description = "Primary Ship-To Location", Table = "ARCUS", Field = "PRIMSHIPTO", Condition = null, FieldType = default });
            locations.Add(locationCustomer);

            SmartFieldLocation locationCustomerOf = new SmartFieldLocation() { Description = "Customer Optional Fields" };
            // Each optional-field table is paired with its own location code in the query filter:
            // ARCUSO with 0, AROBLO with 2, ARCSPO with 1.
            locationCustomerOf.Fields.AddRange(await GetArOptionalFieldsAsync("ARCUSO", 0));
            locations.Add(locationCustomerOf);

            SmartFieldLocation locationInvoice = new SmartFieldLocation() { Description = "Invoice" };
            locationInvoice.Fields.Add(new SmartField() { Code = "AROBL.IDCUSTSHPT", Description = "Ship-To Location Code", Table = "AROBL", Field = "IDCUSTSHPT", Condition = null, FieldType = default });
            locations.Add(locationInvoice);

            SmartFieldLocation locationInvoiceOf = new SmartFieldLocation() { Description = "Invoice Optional Fields" };
            locationInvoiceOf.Fields.AddRange(await GetArOptionalFieldsAsync("AROBLO", 2));
            locations.Add(locationInvoiceOf);

            SmartFieldLocation locationShipToOf = new SmartFieldLocation() { Description = "Ship-To Location Optional Fields" };
            locationShipToOf.Fields.AddRange(await GetArOptionalFieldsAsync("ARCSPO", 1));
            locations.Add(locationShipToOf);

            return locations;
        }

        /// <summary>
        /// Reads the optional fields defined for one location, each as a smart field that selects
        /// the VALUE column of the given table for one optional field code.
        /// </summary>
        private async Task<List<SmartField>> GetArOptionalFieldsAsync(string tableName, int optionalFieldsLocationCode)
        {
            List<SmartField> fields = new List<SmartField>();

            ZENVIVO.Accpac.AccpacConnection accpac = Factory.GetAccpacConnection();
            // The left join to the definition table is restricted by the where clause on cs.TYPE,
            // so optional fields without a definition row drop out; TYPE 4 is excluded as well.
            string stmt = "select ar.OPTFIELD, cs.[TYPE], cs.FDESC\r\nfrom AROFD ar\r\n" +
                $"\tleft join CSOPTFH cs on ar.OPTFIELD = cs.OPTFIELD\r\nwhere cs.[TYPE] <> 4 and ar.[LOCATION] = {optionalFieldsLocationCode}";
            AccpacCOMAPI.AccpacView view = await accpac.OpenQueryViewAsync(stmt);

            while (await view.FetchAsync())
            {
                // Any type other than 1, 9 or 3 falls to Number, so an unlisted type still yields
                // a field.
                int accpacType = view.GetFieldValue<int>("TYPE");
                // we only work with CHAR, INT, BOOL and DATE data types...
                // 1 - charater; 2 - image; 9 - date; 3 - boolean
                SmartFieldDataTypeEnum fieldDataType = accpacType switch { 1 => SmartFieldDataTypeEnum.Text, 9 => SmartFieldDataTypeEnum.Date, 3 => SmartFieldDataTypeEnum.Boolean, _ => SmartFieldDataTypeEnum.Number };

                // For an optional field named F1 in ARCUSO this yields Code "ARCUSO.VALUE.F1" and
                // Condition "OPTFIELD = 'F1'".
                string fieldName = view.GetFieldValue<string>("OPTFIELD");
                string description = view.GetFieldValue<string>("FDESC");

                // The Condition is appended to the join by GetTableLink, so each selected optional
                // field joins its own row of the optional-field table.
                fields.Add(
                    new SmartField()
                    {
                        Code = tableName + ".VALUE." + fieldName,
                        Description = description,
                        Table = tableName,
                        Field = "VALUE",
                        Condition = "OPTFIELD = '" + fieldName + "'",
                        FieldType = SmartFieldTypeEnum.Custom,
                        DataType = fieldDataType
                    });
            }

            // The view is closed only after all rows are read; an exception in the loop leaves it
            // open and propagates to the caller.
            accpac.CloseView(view);

            return fields;
        }

        /// <summary>
        /// Returns the first column of the first row, or null when the query returns no rows.
        /// </summary>
        private async Task<object> GetScalarValueAsync(string stmt)
        {
            var accpac = Factory.GetAccpacConnection();
            AccpacCOMAPI.AccpacView view = await accpac.OpenQueryViewAsync(stmt);

            object ret = null;
            if (await view.FetchAsync())
            {
                ret = view.Fields[0].Value;
            }

            // Closes the view through a connection obtained again from Factory rather than through
            // the local one.
            Factory.GetAccpacConnection().CloseView(view);

            return ret;
        }

        /// <summary>
        /// Entry point for loading: it must store the setup before building any statement, because
        /// the builders and GetInvoiceFromView read _setupData and _selectedFields.
        /// </summary>
        public async Task<ErpData> GetDataAsync(SetupData setup)
        {
            _setupData = setup;
            _selectedFields = setup.SmartFieldsSelections.GetSelectedFields();

            ErpData data = new ErpData();

            // The dates come from the selection JSON held by Factory, not from the setup.
            AccpacSelectionInformation selection = JsonConvert.DeserializeObject<AccpacSelectionInformation>(Factory.SelectionJson);
            // The invoice date and invoice due date bases load invoices directly; the other bases
            // load payments and fill both Payments and Invoices on data.
            if (_setupData.Options.CommissionPaidOn == CommissionPaidOnEnum.InvoiceDate || _setupData.Options.CommissionPaidOn == CommissionPaidOnEnum.InvoiceDueDate)
                data.Invoices = await LoadARInvoicesAsync(selection.FromDate, selection.ToDate, _setupData.Options.CommissionPaidOn);
            else
                await GetPaymentDataAsync(data, selection.FromDate, selection.ToDate, _setupData.Options.CommissionPaidOn);

            // Either option sends every loaded invoice through the order-entry audit query, which
            // can replace its pre-tax sales amount and set its cost.
            if (_setupData.Options.CostsRequired || Properties.Settings.Default.SalesAmountsFromOE)
                await UpdateInvoicesFromOe(data.Invoices);

            return data;
        }

        /// <summary>
        /// Loads invoices whose invoice date or schedule due date falls in the range, with one
        /// payment schedule per joined schedule row.
        /// </summary>
        private async Task<List<Invoice>> LoadARInvoicesAsync(DateTime fromDate, DateTime toDate, CommissionPaidOnEnum commissionPaidOn)
        {
            // The payment date bases are rejected, because the where clause here can only filter
            // on invoice dates.
            if (commissionPaidOn == CommissionPaidOnEnum.PaymentDate || commissionPaidOn == CommissionPaidOnEnum.PaymentApplyDate)
                throw new ArgumentException("This value in commissionPaidOn is not supported.");

            General.ProvideFeedback("Loading AR invoices...", false, TraceEventType.Information);

            // With InvoiceDueDate the filter is on the schedule row, so an invoice keeps only the
            // schedules due inside the range.
            string dateField = commissionPaidOn == CommissionPaidOnEnum.InvoiceDate ? "AROBL.DATEINVC" : "AROBS.DATEDUE";
            // ToAccpacDate produces the date literal that is placed unquoted in the between
            // clause.
            string stmt = $"{GetInvoicesSelectStatement()} \r\n" +
                $"where AROBL.TRXTYPETXT in (1,2,3) and {dateField} between {fromDate.ToAccpacDate()} and {toDate.ToAccpacDate()}";

            List<Invoice> invoices = new List<Invoice>();

            ZENVIVO.Accpac.AccpacConnection accpac = Factory.GetAccpacConnection();

            var view = await accpac.OpenQueryViewAsync(stmt);
            // The join to schedules returns one row per schedule, so an invoice with 3 schedules
            // arrives as 3 rows.
            while (await view.FetchAsync())
            {
                string customerId = view.GetFieldValue<string>("IDCUST");
                string invoiceId = view.GetFieldValue<string>("IDINVC");

                General.ProvideFeedback($"Loading AR invoice '{invoiceId}' for customer '{customerId}'...", false, TraceEventType.Information);

                // Passing true makes those 3 rows yield one invoice with 3 payment schedules,
                // because GetInvoiceFromView reuses an invoice it already built.
                GetInvoiceFromView(invoices, view, true);
            }

            accpac.CloseView(view);

            return invoices;
        }

        /// <summary>
        /// Builds the invoice query: fixed invoice, salesperson split and schedule columns, then
        /// one aliased column per selected smart field, then an extra join for each table not yet
        /// joined.
        /// </summary>
        private string GetInvoicesSelectStatement()
        {
            var fieldSelections = _setupData.SmartFieldsSelections;

            // TAXBASE is the sum of the taxable and nontaxable amounts and becomes the invoice's
            // amount without taxes.
            string selectFields = "AROBL.IDCUST, AROBL.IDINVC, AROBL.DATEINVC, AROBL.AMTINVCHC, AROBL.AMTTXBLHC + AROBL.AMTNONTXHC as TAXBASE, AROBL.DESCINVC, AROBL.IDORDERNBR, AROBL.IDCUSTPO, \r\n" +
                "AROBL.CODESLSP1, AROBL.CODESLSP2, AROBL.CODESLSP3, AROBL.CODESLSP4, AROBL.CODESLSP5, \r\n" +
                "AROBL.PCTSASPLT1, AROBL.PCTSASPLT2, AROBL.PCTSASPLT3, AROBL.PCTSASPLT4, AROBL.PCTSASPLT5, \r\n" +
                "AROBS.CNTPAYM, AROBS.DATEDUE, AROBS.AMTDUEHC";

            // The test is on the selections, but the columns are built from _selectedFields, whose
            // order must match what GetInvoiceFromView reads back.
            if (fieldSelections.Any())
            {
                int fieldCount = 1;
                List<string> smartFieldsSelect = new List<string>();
                foreach (SmartField field in _selectedFields)
                {
                    // The first selected field is aliased SMFLDVAL01, the second SMFLDVAL02, and
                    // so on.
                    smartFieldsSelect.Add($"[{field.GetTableAlias()}].[{field.Field}] as [{GetFieldAlias(fieldCount)}]");
                    fieldCount++;
                }
                selectFields += ", " + smartFieldsSelect.ToString(", ");
            }

            // The four base tables are always joined, so fields on them need no further join.
            string fromTables = "AROBL\r\n    left join AROBS on AROBL.IDCUST = AROBS.IDCUST and AROBL.IDINVC = AROBS.IDINVC \r\n" +
                    "    left join ARCUS on AROBL.IDCUST = ARCUS.IDCUST  \r\n" +
                    "    left join ARCSP on AROBL.IDCUST = ARCSP.IDCUST and AROBL.IDCUSTSHPT = ARCSP.IDCUSTSHPT ";
            // Holds table aliases, so a table used by several selections, or a base table, is
            // joined only once.
            List<string> usedTables = new List<string>() { "AROBL", "AROBS", "ARCUS", "ARCSP" };
            foreach (SmartFieldSelection selection in fieldSelections)
            {
                string tableAlias = selection.SmartField.GetTableAlias();
                // Several optional fields from one table skip the join here only when
                // GetTableAlias gives them the same alias.
                if (usedTables.Contains(tableAlias))
                    continue;

                fromTables += $"\n\tleft join {selection.SmartField.Table} [{tableAlias}] on {GetTableLink(selection.SmartField)}";
                usedTables.Add(tableAlias);
            }

            return $"select {selectFields} \nfrom {fromTables} ";
        }

        /// <summary>
        /// Loads payments in the date range, one Payment per document, one apply per paid invoice,
        /// and the paid invoices without schedules.
        /// </summary>
        private async Task GetPaymentDataAsync(ErpData data, DateTime fromDate, DateTime toDate, CommissionPaidOnEnum commissionPaidOn)
        {
            if (commissionPaidOn == CommissionPaidOnEnum.InvoiceDate || commissionPaidOn == CommissionPaidOnEnum.InvoiceDueDate)
                throw new ArgumentException("This value in commissionPaidOn is not supported.");

            General.ProvideFeedback("Loading AR payments and related invoices...", false, TraceEventType.Information);

            // PaymentDate filters on the remittance date; the other payment basis filters on the
            // business date of each row.
            string dateField = commissionPaidOn == CommissionPaidOnEnum.PaymentDate ? "p.DATERMIT" : "p.DATEBUS";
            string fromDateStr = fromDate.ToAccpacDate();
            string toDateStr = toDate.ToAccpacDate();

            // Only rows whose payment document has transaction type 5, 10 or 11 are loaded.
            string stmt = $"{GetPaymentsSelectStatement()}\r\n" +
                $"where ph.TRXTYPETXT in (5,10,11) \r\n   and {dateField} between {fromDateStr} and {toDateStr} ";

            var accpac = Factory.GetAccpacConnection();

            var view = await accpac.OpenQueryViewAsync(stmt);
            while (await view.FetchAsync())
            {
                string paymentId = view.GetFieldValue<string>("PMTDOCNUM");
                string customerId = view.GetFieldValue<string>("IDCUST");
                string invoiceId = view.GetFieldValue<string>("IDINVC");

                General.ProvideFeedback($"Loading payment '{paymentId}' applied to invoice '{invoiceId}' for customer '{customerId}'...", false, TraceEventType.Information);

                // find the payment
                Customer customer = _setupData.Customers.FirstOrDefault(c => c.ExternalId == customerId);
                // A payment for a customer missing from the setup stops the whole load rather than
                // being skipped.
                if (customer == null)
                    throw new System.Exception($"There is a payment for customer '{customerId}', but the customer is not synchronized. Use the Synchronize icon in Setup folder and then try again.");

                // Payments are keyed by document number and customer together, so equal numbers
                // for two customers stay separate.
                var payment = data.Payments.FirstOrDefault(p => p.DocumentNo == paymentId && p.Customer.ExternalId == customerId);
                if (payment == null)
                {
                    payment = new Payment()
                    {
                        Customer = customer,
                        DocumentNo = paymentId,
                        CheckReceiptNo = view.GetFieldValue<string>("CHECKNUM"),
                        PaymentDate = view.GetDateValue("PMTDATE").Value
                    };
                    data.Payments.Add(payment);
                }
                // A payment spans several rows, one per applied invoice, and each row carries the
                // payment document's total, so the amount is set from the row rather than summed.
                payment.Amount = view.GetFieldValue<decimal>("PMTAMOUNT");

                // Rows with no invoice number create no apply and no invoice.
                if (!String.IsNullOrWhiteSpace(invoiceId))
                {
                    // add the information about the invoice
                    var paymentApply = payment.PaymentApplies.FirstOrDefault(pa => pa.AppliedToInvoiceNo == invoiceId);
                    // An apply is keyed by invoice number within the payment, so several rows for
                    // the same invoice add to one apply.
                    if (paymentApply == null)
                    {
                        paymentApply = new PaymentApply()
                        {
                            AppliedToInvoiceNo = view.GetFieldValue<string>("IDINVC"),
                            AmountApplied = 0m,
                            AppliedDate = view.GetDateValue("APPLYDATETIME").Value
                        };
                        payment.PaymentApplies.Add(paymentApply);
                    }
                    // For rows applying 30 and 20 to the same invoice the apply ends at 50.
                    paymentApply.AmountApplied += view.Fields["AMTAPPLIED"].Value;

                    // Passing false skips schedules; the payment query selects no schedule
                    // columns.
                    GetInvoiceFromView(data.Invoices, view, false);
                }
            }

            accpac.CloseView(view);
        }

        /// <summary>
        /// Builds the payment query, with the smart field columns and extra joins built the same
        /// way as in GetInvoicesSelectStatement.
        /// </summary>
        private string GetPaymentsSelectStatement()
        {
            var fieldSelections = _setupData.SmartFieldsSelections;

            // The payment's own document number, check number and dates come from the apply row p,
            // while PMTAMOUNT is the total of the payment document row ph.
            string selectFields = "p.IDINVC as PMTDOCNUM, p.IDRMIT as CHECKNUM, p.DATERMIT as PMTDATE, p.DATEBUS as APPLYDATETIME, p.AMTPAYMHC as AMTAPPLIED, ph.AMTINVCHC as PMTAMOUNT, \r\n" +
                $"    p.IDCUST, AROBL.IDINVC, AROBL.DATEINVC, AROBL.AMTINVCHC, AROBL.AMTTXBLHC + AROBL.AMTNONTXHC as TAXBASE, AROBL.DESCINVC, AROBL.IDORDERNBR, AROBL.IDCUSTPO, \r\n" +
                $"    AROBL.CODESLSP1, AROBL.CODESLSP2, AROBL.CODESLSP3, AROBL.CODESLSP4, AROBL.CODESLSP5, \r\n" +
                $"    AROBL.PCTSASPLT1, AROBL.PCTSASPLT2, AROBL.PCTSASPLT3, AROBL.PCTSASPLT4, AROBL.PCTSASPLT5 ";

            if (fieldSelections.Any())
            {
                int fieldCount = 1;
                List<string> smartFieldsSelect = new List<string>();
                foreach (SmartField field in _selectedFields)
                {
                    smartFieldsSelect.Add($"[{field.GetTableAlias()}].[{field.Field}] as [{GetFieldAlias(fieldCount)}]");
                    fieldCount++;
                }
                selectFields += ", " + smartFieldsSelect.ToString(", ");
            }

            // AROBL is joined through the memo cross-reference to the invoice being paid; ph is a
            // second join to the same table for the payment document.
            string fromTables = "AROBP p \r\n" +
                $"    left join AROBL on p.IDCUST = AROBL.IDCUST and p.IDMEMOXREF = AROBL.IDINVC \r\n" +
                $"    left join AROBL ph on p.IDCUST = ph.IDCUST and p.IDINVC = ph.IDINVC \r\n" +
                $"    left join ARCUS on AROBL.IDCUST = ARCUS.IDCUST  \r\n" +
                $"    left join ARCSP on AROBL.IDCUST = ARCSP.IDCUST and AROBL.IDCUSTSHPT = ARCSP.IDCUSTSHPT ";
            // AROBS is not in this list, unlike the invoice query, because the payment query does
            // not join it.
            List<string> usedTables = new() { "AROBP", "AROBL", "ARCUS", "ARCSP" };
            foreach (SmartFieldSelection selection in fieldSelections)
            {
                string tableAlias = selection.SmartField.GetTableAlias();
                if (usedTables.Contains(tableAlias))
                    continue;

                fromTables += $"\n\tleft join {selection.SmartField.Table} [{tableAlias}] on {GetTableLink(selection.SmartField)}";
                usedTables.Add(tableAlias);
            }

            return $"select {selectFields} \nfrom {fromTables} ";
        }

        /// <summary>
        /// Returns the join condition for a smart field's table; the optional-field tables match on
        /// customer, invoice or ship-to keys and then on the field's Condition.
        /// </summary>
        private string GetTableLink(SmartField field)
        {
            // Any table not listed throws, so a new smart field table needs a case here before it
            // can be selected.
            switch (field.Table)
            {
                case "ARCUS":
                    return "AROBL.IDCUST = ARCUS.IDCUST";
                // Customer optional fields reach the invoice through the ARCUS join, so that join
                // must precede this one in the from clause.
                case "ARCUSO":
                    return $"ARCUS.IDCUST = [{field.GetTableAlias()}].IDCUST and [{field.GetTableAlias()}].{field.Condition}";
                case "AROBL":
                    return "AROBL";
                case "AROBLO":
                    // Invoice optional fields match on both invoice number and customer, since
                    // invoice numbers are matched per customer throughout.
                    return $"AROBL.IDINVC = [{field.GetTableAlias()}].IDINVC and AROBL.IDCUST = [{field.GetTableAlias()}].IDCUST and [{field.GetTableAlias()}].{field.Condition}";
                case "ARCSPO":
                    return $"AROBL.IDCUST = [{field.GetTableAlias()}].IDCUST and AROBL.IDCUSTSHPT = [{field.GetTableAlias()}].IDCUSTSHPT and [{field.GetTableAlias()}].{field.Condition}";
                default:
                    throw new InvalidOperationException($"Table name {field.Table} used in smart fields does not have its table links defined.");
            }
        }

        /// <summary>
        /// Formats the index with two digits: 3 gives "SMFLDVAL03" and 12 gives "SMFLDVAL12".
        /// </summary>
        private string GetFieldAlias(int index)
        {
            return $"SMFLDVAL{index:00}";
        }

        /// <summary>
        /// Adds the current row's invoice to the list unless an invoice with the same number and
        /// customer is already there, then adds the row's schedule when asked.
        /// </summary>
        private void GetInvoiceFromView(List<Invoice> invoices, AccpacCOMAPI.AccpacView view, bool loadSchedules)
        {
            string customerId = view.GetFieldValue<string>("IDCUST");
            string invoiceId = view.GetFieldValue<string>("IDINVC");

            // The null-conditional lets the lookup go past invoices that have no customer.
            var invoice = invoices.FirstOrDefault(i => i.InvoiceNo == invoiceId && i.Customer?.ExternalId == customerId);
            if (invoice == null)
            {
                // An invoice for an unsynchronized customer stops the load, as in the payment
                // loader.
                Customer customer = _setupData.Customers.FirstOrDefault(c => c.ExternalId == customerId);
                if (customer == null)
                    throw new System.Exception($"There is an invoice number '{invoiceId}' for customer '{customerId}', but the customer is not synchronized. Use the Synchronize icon in Setup folder and then try again.");

                invoice = new Invoice()
                {
                    Customer = customer,
                    InvoiceNo = invoiceId,
                    InvoiceDate = view.GetDateValue("DATEINVC").Value,
                    SalesAmountWithTaxes = view.GetFieldValue<decimal>("AMTINVCHC"),
                    SalesAmountWithoutTaxes = view.GetFieldValue<decimal>("TAXBASE"),
                    Description = view.GetFieldValue<string>("DESCINVC"),
                    OrderNo = view.GetFieldValue<string>("IDORDERNBR"),
                    PONo = view.GetFieldValue<string>("IDCUSTPO")
                };

                // Smart field values are read only when the invoice is first created; later rows
                // for the same invoice do not change them.
                int fieldCount = 1;
                foreach (var field in _selectedFields)
                {
                    // Only the first 10 selected fields are stored, matching properties
                    // SmartFieldValue01 to SmartFieldValue10; later columns are selected but left
                    // unread.
                    if (fieldCount > 10)
                        break;

                    // Values are read as strings whatever their smart field data type.
                    string stringValue = view.GetFieldValue<string>(GetFieldAlias(fieldCount));
                    System.Reflection.PropertyInfo propInfo = invoice.GetType().GetProperty($"SmartFieldValue{fieldCount:00}");
                    propInfo.SetValue(invoice, stringValue, null);
                    fieldCount++;
                }

                // Checks all five salesperson slots; blank codes are skipped, so an invoice can
                // end with no sales splits.
                for (int spCounter = 1; spCounter <= 5; spCounter++)
                {
                    string salesPersonExternalId = view.GetFieldValue<string>($"CODESLSP{spCounter}");
                    decimal percentage = view.GetFieldValue<decimal>($"PCTSASPLT{spCounter}");
                    // The percentage is read before the blank check, but only used when the slot
                    // has a code.
                    if (String.IsNullOrWhiteSpace(salesPersonExternalId))
                        continue;

                    var salesPerson = _setupData.SalesPersons.FirstOrDefault(s => s.ExternalId == salesPersonExternalId);
                    if (salesPerson == null)
                        throw new System.Exception($"Sales person ID '{salesPersonExternalId}' is assigned to invoice '{invoiceId}' for customer '{customerId}', but the sales person has not been synchronized with the application. " +
                            "Use the Synchronize icon in the Setup folder to download all sales persons and customers, then try again.");

                    invoice.SalesSplits.Add(new InvoiceSalesSplit() { SalesPerson = salesPerson, SalesPersonId = salesPerson.Id, SplitPercentage = percentage });
                }

                invoices.Add(invoice);
            }

            // Runs for every row, including rows that found an existing invoice, which is how
            // multi-schedule invoices gather all their schedules.
            if (loadSchedules)
            {
                // A schedule number already on the invoice is not added again, so repeated rows do
                // not duplicate schedules.
                int paymentScheduleNo = (int)view.Fields["CNTPAYM"].Value;
                var schedule = invoice.PaymentSchedules.FirstOrDefault(ps => ps.PaymentScheduleNo == paymentScheduleNo);
                if (schedule == null)
                {
                    invoice.PaymentSchedules.Add(
                        new PaymentSchedule()
                        {
                            PaymentScheduleNo = paymentScheduleNo,
                            DueDate = view.GetDateValue("DATEDUE").Value,
                            DueAmount = view.GetFieldValue<decimal>("AMTDUEHC")
                        });
                }
            }
        }

        /// <summary>
        /// Runs one order-entry audit query per invoice and, when it returns a row, replaces the
        /// invoice's pre-tax sales amount and sets its cost.
        /// </summary>
        private async Task UpdateInvoicesFromOe(List<Invoice> invoices)
        {
            // Built once before the loop, since the setting does not change between invoices.
            List<string> excludeMiscCharges = GetExcludeSomeMiscChargesList();

            var accpac = Factory.GetAccpacConnection();
            foreach (var invoice in invoices)
            {
                General.ProvideFeedback($"Updating amount and cost from OE modules for invoice '{invoice.InvoiceNo}' for customer '{invoice.Customer?.ExternalId}'...", false, TraceEventType.Information);

                // Rows with TRANSTYPE 2 are subtracted: detail rows with revenue 100 under type 1
                // and 30 under type 2 give SALES 70.
                string stmt = $"select sum(case when h.TRANSTYPE = 2 then -d.EXTCOSTH else d.EXTCOSTH end) as COST, sum(case when h.TRANSTYPE = 2 then -d.REVAMTH else d.REVAMTH end) as SALES ";
                stmt += "from OEAUDH h left join OEAUDD d on h.TRANSTYPE = d.TRANSTYPE and h.DAYENDNUM = d.DAYENDNUM and h.ENTRYNUM = d.ENTRYNUM ";
                stmt += $"where h.TRANSTYPE in (1, 2, 4) and CUSTOMER = '{invoice.Customer?.ExternalId?.Replace("'", "''")}' and h.DOCNUM = '{invoice.InvoiceNo?.Replace("'", "''")}' ";
                // Excluding all miscellaneous charges takes precedence; then the exclusion list is
                // not applied.
                if (Properties.Settings.Default.ExcludeAllMiscCharges)
                    stmt += "and d.LINETYPE = 1 ";
                else if (excludeMiscCharges.Count > 0)
                {
                    // The codes from GetExcludeSomeMiscChargesList go into a not in list; an empty
                    // list adds no clause.
                    stmt += "and d.MISCCHARGE not in (" + excludeMiscCharges.ToString(",", "'", "'") + ") ";
                }

                // Grouped by document, so an invoice with no OE audit rows (one entered in AR)
                // gives no row and keeps its AR amounts.
                stmt += "group by h.DOCNUM ";

                // The customer and invoice numbers in the statement have their single quotes
                // doubled.
                var view = await accpac.OpenQueryViewAsync(stmt);
                // Without a row both amounts stay as loaded from AR, and CostAmount is left unset.
                if (await view.FetchAsync())
                {
                    invoice.SalesAmountWithoutTaxes = view.GetFieldValue<decimal>("SALES");
                    invoice.CostAmount = view.GetFieldValue<decimal>("COST");
                }

                accpac.CloseView(view);
            }
        }

        /// <summary>
        /// Splits the setting on commas, runs Cleanup on each entry and drops blanks, so an empty
        /// setting gives an empty list.
        /// </summary>
        private List<string> GetExcludeSomeMiscChargesList()
        {
            var misc = Properties.Settings.Default.ExcludeSomeMiscChargesList.Split(',').ToList();
            misc = misc.Select(s => s.Cleanup("' ", "")).ToList();
            misc = misc.Where(s => !String.IsNullOrWhiteSpace(s)).ToList();
            return misc;
        }

        #region Payments

        /// <summary>
        /// Validates every payment before posting any, so a configuration error throws with nothing
        /// written to the ERP.
        /// </summary>
        public async Task CreatePaymentsAsync(Calculation calculation, Options options, List<SalesPerson> salesPersons, DateTime paymentDate)
        {
            // each sales person with commission has a total per bracket; one payment pays the sum of them. Determine the payment method, validate it and create the payment models
            List<CalculationPaymentModel> payments = [];
            // Totals already posted are left out, so rerunning after a partial failure posts only
            // what is still outstanding.
            foreach (IGrouping<string, CalculationTotal> personTotals in calculation.Totals.Where(t => t.PostingStatus != PostingStatusEnum.Success).GroupBy(t => t.SalesPersonExternalId))
            {
                // The first total supplies the name and the starting posting status for the whole
                // group.
                CalculationTotal total = personTotals.First();
                SalesPerson sp = salesPersons.FirstOrDefault(s => s.ExternalId == total.SalesPersonExternalId);
                if (sp == null)
                    throw new InvalidOperationException($"Trying to create a payment for sales person external ID={total.SalesPersonExternalId}, but the sales person is not defined in the settings.");

                CalculationPaymentModel payment = new CalculationPaymentModel();
                payment.SalesPersonExternalId = total.SalesPersonExternalId;
                payment.SalesPersonName = total.SalesPersonName;
                // A Default method on the salesperson falls back to the options default; if that
                // is also Default the check after the loop throws.
                payment.PaymentMethod = (sp.PaymentMethod == PaymentMethodEnum.Default ? options.DefaultPaymentMethod : sp.PaymentMethod);
                payment.VendorId = sp.VendorId;
                payment.EmployeeId = sp.EmployeeId;
                // Blank liability account and earning code fall back to the option defaults.
                payment.LiabilityAccount = String.IsNullOrWhiteSpace(sp.LiabilityAccount) ? options.DefaultLiabilityAccount : sp.LiabilityAccount;
                payment.EarningCode = String.IsNullOrWhiteSpace(sp.EarningCode) ? options.DefaultEarningCode : sp.EarningCode;
                payment.PaymentDate = paymentDate;
                // For a salesperson with totals of 100 and 50 in two brackets, one payment of 150
                // is made.
                payment.PaymentAmount = personTotals.Sum(t => t.CommissionAmountDue);
                payment.PostingStatus = total.PostingStatus;
                payment.Totals = personTotals.ToList();
                
                // Bills require a vendor and a liability account; timecards require an employee
                // and an earning code.
                if (payment.PaymentMethod == PaymentMethodEnum.Bill)
                {
                    if (String.IsNullOrWhiteSpace(payment.VendorId))
                        throw new InvalidOperationException("Sales person external ID " + payment.SalesPersonExternalId + " is configured to be paid via AP bill, but the vendor is not specified.");
                    if (String.IsNullOrWhiteSpace(payment.LiabilityAccount))
                        throw new InvalidOperationException("Sales person external ID " + payment.SalesPersonExternalId + " is configured to be paid via AP bill, but the liability account is not specified.");
                }
                if (payment.PaymentMethod == PaymentMethodEnum.Timecard)
                {
                    if (String.IsNullOrWhiteSpace(payment.EmployeeId))
                        throw new InvalidOperationException("Sales person external ID " + payment.SalesPersonExternalId + " is configured to be paid via payroll timecard, but the employee ID is not specified.");
                    if (String.IsNullOrWhiteSpace(payment.EarningCode))
                        throw new InvalidOperationException("Sales person external ID " + payment.SalesPersonExternalId + " is configured to be paid via payroll timecard, but the earning code is not specified.");
                }

                payments.Add(payment);
            }

            // Reached only after every group passed validation, and still before anything is
            // posted.
            if (payments.Any(p => p.PaymentMethod == PaymentMethodEnum.Default))
                throw new InvalidOperationException("Payment method cannot be set to Default");

            // process the payments depending on the payment method; we process AP and payroll timecards payment methods
            List<CalculationPaymentModel> apPayments = payments.Where(p => p.PaymentMethod == PaymentMethodEnum.Bill).ToList();
            // Payments with a method other than Bill or Timecard are posted by neither branch and
            // keep the status taken from their first total.
            if (apPayments.Any())
            {
                General.ProvideFeedback("Creating AP payments...", false, TraceEventType.Information);
                await CreateApPayments(apPayments, options);
            }

            List<CalculationPaymentModel> payrollPayments = payments.Where(p => p.PaymentMethod == PaymentMethodEnum.Timecard).ToList();
            if (payrollPayments.Any())
            {
                General.ProvideFeedback("Creating payroll timecards...", false, TraceEventType.Information);
                await CreatePayrollPayments(payrollPayments);
            }

            // update the calculation and totals
            foreach(CalculationPaymentModel payment in payments)
            foreach (CalculationTotal total in payment.Totals)
            {
                // only update PaymentMethod when the payment was posted
                if (payment.PostingStatus == PostingStatusEnum.Success)
                    total.PaymentMethod = payment.PaymentMethod;

                // Status, document id and messages are copied onto every total of the payment, so
                // all its brackets share one outcome.
                total.PostingStatus = payment.PostingStatus;
                total.ErpDocumentId = payment.ErpDocumentId;
                total.ErrorMessages = payment.ErrorMessages;
            }
        }

        /// <summary>
        /// Posts every bill payment into one new batch inside one transaction; each invoice that
        /// fails is marked and skipped while the rest go on.
        /// </summary>
        private async Task CreateApPayments(List<CalculationPaymentModel> payments, Options options)
        {
            var accpac = Factory.GetAccpacConnection();

            // save the bill number in case we need to rollback
            int savedBillNextNumber = options.BillNextNumber;

            // Checked before any view is opened, so missing numbering throws before a batch
            // exists.
            if (options.BillNumericLength == 0 || options.BillNextNumber == 0)
                throw new InvalidOperationException("AP invoice numbering options are not configured.");

            // The controller is disposed in the finally block on every path.
            ApInvoiceController ap = new ApInvoiceController(accpac);
            try
            {
                ap.OpenViews();

                try
                {
                    // The batch and all invoices share this transaction, so a rollback removes the
                    // batch too.
                    accpac.TransactionBegin();
                    General.ProvideFeedback("Creating AP invoice batch...", true, TraceEventType.Information);
                    await ap.CreateBatchAsync("Commission Payments");

                    // Counts attempts, not successes, for the progress message.
                    int counter = 1;
                    foreach (CalculationPaymentModel payment in payments)
                    {
                        try
                        {
                            General.ProvideFeedback($"Creating invoice {counter++} of {payments.Count} for sales person {payment.SalesPersonExternalId} - {payment.SalesPersonName}...", true, TraceEventType.Information);

                            ApInvoice invoice = new ApInvoice();
                            invoice.VendorNo = payment.VendorId;
                            invoice.DocumentDate = payment.PaymentDate;
                            // GeneratedBillNumber is read for each invoice while BillNextNumber is
                            // advanced after each success.
                            invoice.DocumentNo = options.GeneratedBillNumber;
                            invoice.DocumentTotal = payment.PaymentAmount;

                            ApInvoiceDetail detail = new ApInvoiceDetail();
                            detail.AccountNo = payment.LiabilityAccount;
                            detail.Amount = payment.PaymentAmount;
                            invoice.Details.Add(detail);

                            await ap.CreateInvoiceAsync(invoice);

                            payment.PostingStatus = PostingStatusEnum.Success;
                            payment.ErpDocumentId = invoice.DocumentNo;
                            payment.ErrorMessages = null;
                            // Only successes advance the counter, so a failed invoice does not use
                            // a number.
                            options.BillNextNumber++;
                        }
                        catch (Exception exc)
                        {
                            payment.PostingStatus = PostingStatusEnum.Error;
                            payment.ErrorMessages = exc.Message;
                            General.ProvideFeedback(exc.ToString(), true, TraceEventType.Error);
                        }
                    }

                    // One success is enough to commit, keeping the successful invoices and the
                    // batch even when others failed.
                    if (payments.Any(p => p.PostingStatus == PostingStatusEnum.Success))
                        accpac.TransactionCommit();
                    else
                    {
                        // With no success the whole batch is undone and the saved counter
                        // restored, since no bill number was used.
                        accpac.TransactionRollback();
                        options.BillNextNumber = savedBillNextNumber;
                    }
                }
                catch (Exception)
                {
                    // Reached when opening the batch or the commit throws; the exception is
                    // rethrown after rollback.
                    accpac.TransactionRollback();
                    throw;
                }
            }
            finally
            {
                ap?.Dispose();
            }
        }

        /// <summary>
        /// Creates or updates one timecard per payment, each in its own call with no shared
        /// transaction, so one failure does not undo the others.
        /// </summary>
        private async Task CreatePayrollPayments(List<CalculationPaymentModel> payments)
        {
            // This returns null when neither UP nor CP payroll is installed; then no timecard can
            // be made, and each payment is marked with that error as a refused timecard is.
            PayrollInfo payrollInfo = await GetPayrollInfoAsync();
            if (payrollInfo == null)
            {
                // Marks every payment as failed and returns without opening any view.
                payments.ForEach(p => (p.PostingStatus, p.ErrorMessages) = (PostingStatusEnum.Error, "Neither UP nor CP payroll is installed in the company."));
                return;
            }

            var accpac = Factory.GetAccpacConnection();

            // The payroll type read from the installed applications selects which payroll the
            // controller writes to.
            PayrollTimecardController payrollController = new PayrollTimecardController(accpac, payrollInfo.PayrollType);
            try
            {
                payrollController.OpenViews();

                int counter = 1;
                foreach (CalculationPaymentModel payment in payments)
                {
                    try
                    {
                        General.ProvideFeedback($"Creating or updating timecard {counter++} of {payments.Count} for sales person {payment.SalesPersonExternalId} - {payment.SalesPersonName}...", true, TraceEventType.Information);

                        // create (or update) the timecard for the selected sales person
                        List<PayrollTimecardHeader> timecards = await payrollController.LoadTimecardsAsync(payment.EmployeeId, null, payment.PaymentDate, false, true);
                        // since we search for the employee, if there are any timecards they are all for the same employee; we can just work with the first timecard
                        PayrollTimecardHeader? timecard = timecards.FirstOrDefault();
                        // With no timecard for the employee on the payment date, a new one
                        // numbered "1" is built with one earning line.
                        if (timecard == null)
                        {
                            timecard = new PayrollTimecardHeader();
                            timecard.EmployeeNo = payment.EmployeeId;
                            timecard.PeriodEndDate = payment.PaymentDate;
                            timecard.ReuseTimecard = false;
                            timecard.TimecardNo = "1";
                            PayrollTimecardDetail detail = new PayrollTimecardDetail();
                            detail.EarnDed = payment.EarningCode;
                            detail.RateAmtPct = payment.PaymentAmount;
                            timecard.Details.Add(detail);
                        }
                        else
                        {
                            // create a new detail if the earning code doesn't exist in the timecard or update the amount if it does
                            PayrollTimecardDetail? detail = timecard.Details.FirstOrDefault(d => d.EarnDed.TrimEnd() == payment.EarningCode?.TrimEnd());
                            // Earning codes are compared with trailing spaces ignored on both
                            // sides, so a stored code with trailing spaces still matches.
                            if (detail == null)
                            {
                                detail = new PayrollTimecardDetail();
                                detail.EarnDed = payment.EarningCode;
                                timecard.Details.Add(detail);
                            }
                            // An existing line's amount is replaced, not added to, so posting the
                            // same payment twice leaves the amount unchanged.
                            detail.RateAmtPct = payment.PaymentAmount;
                        }

                        // A single call covers both the new and the existing timecard.
                        await payrollController.UpsertTimecardAsync(timecard);

                        payment.PostingStatus = PostingStatusEnum.Success;
                        // The document id records only the timecard date, formatted with the
                        // current culture's short date.
                        payment.ErpDocumentId = "Timecard Date: " + payment.PaymentDate.ToShortDateString();
                        payment.ErrorMessages = null;
                    }
                    catch (Exception exc)
                    {
                        payment.PostingStatus = PostingStatusEnum.Error;
                        payment.ErrorMessages = exc.Message;
                        General.ProvideFeedback(exc.ToString(), true, TraceEventType.Error);
                    }
                }
            }
            finally
            {
                payrollController?.Dispose();
            }
        }

        /// <summary>
        /// Queries the installed applications for UP or CP and returns the first row found, or null
        /// when neither is present.
        /// </summary>
        public async Task<PayrollInfo?> GetPayrollInfoAsync()
        {
            var accpac = Factory.GetAccpacConnection();

            PayrollInfo? info = null;

            // The synchronous open and fetch calls run through Task.Run, which keeps them off the
            // calling thread.
            var view = await Task.Run(() => accpac.OpenQueryView("select SELECTOR, PGMVER from CSAPP where SELECTOR in ('UP', 'CP')"));
            // With both applications present only the first fetched row is used, and the query
            // sets no order.
            if (await Task.Run(() => view.Fetch()))
            {
                info = new PayrollInfo()
                {
                    PayrollType = view.Fields["SELECTOR"].Value,
                    Version = view.Fields["PGMVER"].Value
                };
            }

            accpac.CloseView(view);
            return info;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Holds one salesperson's combined payment: its resolved settings, the totals it pays and
        /// the posting result copied back to them.
        /// </summary>
        private class CalculationPaymentModel
        {
            public string SalesPersonExternalId { get; set; }
            public string SalesPersonName { get; set; }
            public PaymentMethodEnum PaymentMethod { get; set; }
            public string VendorId { get; set; }
            public string EmployeeId { get; set; }
            public string LiabilityAccount { get; set; }
            public string EarningCode { get; set; }
            public DateTime PaymentDate { get; set; }
            public decimal PaymentAmount { get; set; }
            public PostingStatusEnum PostingStatus { get; set; }
            public string ErrorMessages { get; set; }
            public string ErpDocumentId { get; set; }
            public List<CalculationTotal> Totals { get; set; }
        }

        #endregion
    }
}
