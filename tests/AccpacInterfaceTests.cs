/*
 * Checks the Accpac ERP interface against test companies. Each test builds setup data through
 * Setup, gets an interface over a period from Company.Interface, and then checks either what it
 * reads (customers, sales persons, smart fields, invoices, payments) or what CreatePaymentsAsync
 * posts and marks on the totals it receives. Posted results are read back from the company's
 * tables through Company.Rows. Tests that post compare row counts taken before and after the call
 * rather than absolute counts. A test that changes process-wide settings restores them in a
 * finally block.
 */
using ErpInterface;
using Model.ERP;
using Model.Report;
using Model.Setup;
using Model.Smart;
using Xunit;
using ZENVIVO.Accpac;

namespace Tests;

public class AccpacInterfaceTests
{
    /// <summary>
    /// Bounds of the period most tests read; the due-date and payment tests pass February bounds of
    /// their own.
    /// </summary>
    private static readonly DateTime January1 = new DateTime(2026, 1, 1), January31 = new DateTime(2026, 1, 31);

    /// <summary>
    /// Starts from TestData.Setup with the given options, then removes every ID in leaveOut from
    /// both the customer list and the sales person list, so a removed ID is one the interface must
    /// treat as not synchronized.
    /// </summary>
    private static SetupData Setup(Action<Options> options = null, params string[] leaveOut)
    {
        SetupData setup = TestData.Setup(options);
        // Each customer carries only its external ID; the refusal test removes one of these IDs to
        // trigger its error.
        setup.Customers = new[] { "C1", "C2" }.Except(leaveOut).Select(id => new Customer { ExternalId = id }).ToList();
        setup.SalesPersons = setup.SalesPersons.Where(s => !leaveOut.Contains(s.ExternalId)).ToList();
        return setup;
    }

    [Fact]
    public async Task CustomersAndSalesPersonsAreRead()
    {
        IErpInterface erp = Company.Interface(January1, January31);

        List<Customer> customers = await erp.GetCustomersAsync();
        List<SalesPerson> salesPersons = await erp.GetSalesPersonsAsync();

        Assert.Equal([("C1", "Acme", "WHL"), ("C2", "Bolt", "RTL")], customers.Select(c => (c.ExternalId, c.Name, c.GroupID)));
        Assert.Equal([("SP1", "Ann"), ("SP2", "Bob")], salesPersons.Select(s => (s.ExternalId, s.Name)));
    }

    [Fact]
    public async Task SmartFieldsListTheOptionalFieldsOfEachLocation()
    {
        List<SmartFieldLocation> locations = await Company.Interface(January1, January31).GetSmartFieldsAsync();

        // The later tests and SetupWithSmartFields index locations by this order: 0 is the
        // customer, 1 and 3 hold optional fields, and 4 is the ship-to location.
        Assert.Equal(["Customer", "Customer Optional Fields", "Invoice", "Invoice Optional Fields", "Ship-To Location Optional Fields"], locations.Select(l => l.Description));
        Assert.Equal([("ARCUSO.VALUE.SINCE", SmartFieldDataTypeEnum.Date), ("ARCUSO.VALUE.VIP", SmartFieldDataTypeEnum.Boolean)], locations[1].Fields.Select(f => (f.Code, f.DataType)).OrderBy(f => f.Code));
        Assert.Equal([("AROBLO.VALUE.REGION", SmartFieldDataTypeEnum.Text), ("AROBLO.VALUE.SCORE", SmartFieldDataTypeEnum.Number)], locations[3].Fields.Select(f => (f.Code, f.DataType)).OrderBy(f => f.Code));
        SmartField dock = locations[4].Fields.Single();
        // The ship-to field is custom and is described by a table, a field and a condition rather
        // than by a typed code.
        Assert.Equal(("ARCSPO", "VALUE", "OPTFIELD = 'DOCK'", SmartFieldTypeEnum.Custom), (dock.Table, dock.Field, dock.Condition, dock.FieldType));
    }

    /// <summary>
    /// The customer group and the invoice's region, selected as the program saves them.
    /// </summary>
    private static async Task<SetupData> SetupWithSmartFields(Action<Options> options = null, params string[] leaveOut)
    {
        SetupData setup = Setup(options, leaveOut);
        List<SmartFieldLocation> locations = await Company.Interface(January1, January31).GetSmartFieldsAsync();
        // Fields come back from the interface without Id or SmartFieldLocationId, so these are set
        // by hand; region is found in location index 3 and gets location id 4.
        SmartField group = locations[0].Fields.Single(f => f.Field == "IDGRP"), region = locations[3].Fields.Single(f => f.Code.EndsWith("REGION"));
        (group.Id, group.SmartFieldLocationId, region.Id, region.SmartFieldLocationId) = (1, 1, 2, 4);
        // Region is listed first, yet the invoice test expects the group's value first, so the
        // value order does not follow this list.
        setup.SmartFieldsSelections = [new SmartFieldSelection { SmartField = region }, new SmartFieldSelection { SmartField = group }];
        return setup;
    }

    [Fact]
    public async Task InvoicesOfThePeriodAreReadWithSplitsSchedulesAndSmartFields()
    {
        // Invoice-date mode uses the default options, so the January period yields the invoices
        // dated in it and no payments.
        ErpData data = await Company.Interface(January1, January31).GetDataAsync(await SetupWithSmartFields());

        Assert.Equal(["IN1", "IN2"], data.Invoices.Select(i => i.InvoiceNo));
        Invoice in1 = data.Invoices[0];
        Assert.Equal(("C1", new DateTime(2026, 1, 15), 3300m, 3000m, "Tools"), (in1.Customer.ExternalId, in1.InvoiceDate, in1.SalesAmountWithTaxes, in1.SalesAmountWithoutTaxes, in1.Description));
        Assert.Equal([("SP1", 60m), ("SP2", 40m)], in1.SalesSplits.Select(s => (s.SalesPerson.ExternalId, s.SplitPercentage)));
        // Values line up with the selections: WHL is C1's customer group, WEST is IN1's region,
        // and the third value has no selection behind it.
        Assert.Equal(["WHL", "WEST", null], in1.SmartFieldValues.Take(3));
        Assert.Equal([550m, 550m], data.Invoices[1].PaymentSchedules.Select(s => s.DueAmount));
        // IN2 has no region, which comes back as an empty string, not null.
        Assert.Equal(["RTL", ""], data.Invoices[1].SmartFieldValues.Take(2));
        Assert.Empty(data.Payments);
    }

    [Fact]
    public async Task DueDateModeReadsTheSchedulesDueInThePeriod()
    {
        // In due-date mode an invoice is read by its payment schedules that fall due in the
        // period, not by its invoice date.
        SetupData setup = Setup(o => o.CommissionPaidOn = CommissionPaidOnEnum.InvoiceDueDate);

        ErpData data = await Company.Interface(new DateTime(2026, 2, 1), new DateTime(2026, 2, 28)).GetDataAsync(setup);

        // Only one of IN2's two 550 schedules falls due in February, so each invoice carries a
        // single schedule here.
        Assert.Equal([("IN1", new DateTime(2026, 2, 14), 3300m), ("IN2", new DateTime(2026, 2, 10), 550m)],
            data.Invoices.Select(i => (i.InvoiceNo, i.PaymentSchedules.Single().DueDate, i.PaymentSchedules.Single().DueAmount)));
    }

    /// <summary>
    /// The payment is dated the 5th and applied on the 7th; payment-date mode finds it in days 1 to
    /// 6, while apply-date mode needs a window holding the 7th.
    /// </summary>
    [Theory]
    [InlineData(CommissionPaidOnEnum.PaymentDate, 1, 6, true)]
    [InlineData(CommissionPaidOnEnum.PaymentApplyDate, 1, 6, false)]
    [InlineData(CommissionPaidOnEnum.PaymentApplyDate, 7, 28, true)]
    public async Task PaymentModesReadPaymentsByTheirDate(CommissionPaidOnEnum paidOn, int fromDay, int toDay, bool found)
    {
        SetupData setup = Setup(o => o.CommissionPaidOn = paidOn);

        ErpData data = await Company.Interface(new DateTime(2026, 2, fromDay), new DateTime(2026, 2, toDay)).GetDataAsync(setup);

        Assert.Equal(found ? 1 : 0, data.Payments.Count);
        if (found)
        {
            Payment payment = data.Payments.Single();
            Assert.Equal(("PY1", "CHK77", new DateTime(2026, 2, 5), 1400m), (payment.DocumentNo, payment.CheckReceiptNo, payment.PaymentDate, payment.Amount));
            // The payment of 1400 splits as 300 to IN1 and 1100 to IN3, and those applied invoices
            // are read with their sales amounts.
            Assert.Equal([("IN1", 300m, new DateTime(2026, 2, 7)), ("IN3", 1100m, new DateTime(2026, 2, 7))], payment.PaymentApplies.Select(a => (a.AppliedToInvoiceNo, a.AmountApplied, a.AppliedDate)).OrderBy(a => a.AppliedToInvoiceNo));
            Assert.Equal([("IN1", 3000m), ("IN3", 2000m)], data.Invoices.Select(i => (i.InvoiceNo, i.SalesAmountWithoutTaxes)).OrderBy(i => i.InvoiceNo));
        }
    }

    /// <summary>
    /// Sales of IN1 start at 3000 of order-entry lines; excluding every misc charge leaves 2800, so
    /// its misc charges total 200, and excluding FRT alone leaves 2850, a 150 charge.
    /// </summary>
    [Theory]
    [InlineData(false, "", 3000)]
    [InlineData(true, "", 2800)]
    [InlineData(false, " 'FRT' ,, ", 2850)]
    public async Task CostsComeFromOrderEntryWithoutTheExcludedMiscCharges(bool excludeAll, string excludeSome, decimal sales)
    {
        // These settings are shared by the whole process, hence the Reload in finally, which puts
        // back their saved values for the other tests.
        AccpacInterface.Properties.Settings.Default.ExcludeAllMiscCharges = excludeAll;
        AccpacInterface.Properties.Settings.Default.ExcludeSomeMiscChargesList = excludeSome;
        try
        {
            ErpData data = await Company.Interface(January1, January31).GetDataAsync(Setup(o => o.CommissionBase = CommissionBaseEnum.ProfitAmount));

            Assert.Equal((sales, 1500m), (data.Invoices[0].SalesAmountWithoutTaxes, data.Invoices[0].CostAmount));
            // IN2 has no OE lines and keeps its AR amounts.
            Assert.Equal((1000m, 0m), (data.Invoices[1].SalesAmountWithoutTaxes, data.Invoices[1].CostAmount));
        }
        finally
        {
            AccpacInterface.Properties.Settings.Default.Reload();
        }
    }

    [Theory]
    [InlineData(CommissionPaidOnEnum.InvoiceDate, "C2", "customer 'C2', but the customer is not synchronized")]
    [InlineData(CommissionPaidOnEnum.InvoiceDate, "SP2", "Sales person ID 'SP2' is assigned to invoice 'IN1'")]
    [InlineData(CommissionPaidOnEnum.PaymentDate, "C1", "payment for customer 'C1', but the customer is not synchronized")]
    public async Task DocumentsOfUnsynchronizedCustomersOrSalesPersonsAreRefused(CommissionPaidOnEnum paidOn, string leftOut, string message)
    {
        // The period spans both months, so the January invoices and the February payment both fall
        // in it.
        IErpInterface erp = Company.Interface(January1, new DateTime(2026, 2, 28));

        Exception error = await Assert.ThrowsAnyAsync<Exception>(() => erp.GetDataAsync(Setup(o => o.CommissionPaidOn = paidOn, leftOut)));

        Assert.Contains(message, error.Message);
    }

    [Fact]
    public void AnUnknownCompanyIsRefused()
    {
        // Opening a session on a company ID that does not exist must throw.
        Assert.ThrowsAny<Exception>(() => new AccpacConnection().OpenSessionWithLogin("ADMIN", "ADMIN", "NOSUCH", January1));
    }

    /// <summary>
    /// One total per tuple, with the sales person's ID doubling as its name and the amount as the
    /// variable commission.
    /// </summary>
    private static Calculation Totals(params (string salesPerson, decimal amount)[] totals) =>
        new Calculation { Totals = totals.Select(t => new CalculationTotal { SalesPersonExternalId = t.salesPerson, SalesPersonName = t.salesPerson, CommissionAmountVariable = t.amount }).ToList() };

    [Fact]
    public async Task BillsPayEachSalesPersonInOneBatch()
    {
        // Prefix CB, a four-digit number and next number 7 give CB0007 for the first bill.
        SetupData setup = Setup(o => { o.DefaultPaymentMethod = PaymentMethodEnum.Bill; o.DefaultLiabilityAccount = "2100"; o.BillPrefix = "CB"; o.BillNextNumber = 7; o.BillNumericLength = 4; });
        (setup.SalesPersons[0].VendorId, setup.SalesPersons[1].VendorId, setup.SalesPersons[1].LiabilityAccount) = ("V1", "V2", "2150");
        // SP1's two totals, 50 and 200, become one bill of 250 that both totals share, so only
        // numbers 7 and 8 are used and the next number ends at 9.
        Calculation calculation = Totals(("SP1", 50), ("SP1", 200), ("SP2", 70));
        // Taken before posting because AP0020 may already hold rows from other tests.
        int batches = Company.Rows("AP0020").Count;

        await Company.Interface(January1, January31).CreatePaymentsAsync(calculation, setup.Options, setup.SalesPersons, January31);

        Assert.Equal([("CB0007", PostingStatusEnum.Success, PaymentMethodEnum.Bill), ("CB0007", PostingStatusEnum.Success, PaymentMethodEnum.Bill), ("CB0008", PostingStatusEnum.Success, PaymentMethodEnum.Bill)],
            calculation.Totals.Select(t => (t.ErpDocumentId, t.PostingStatus, t.PaymentMethod)));
        Assert.Equal(9, setup.Options.BillNextNumber);
        object[] batch = Company.Rows("AP0020").Last();
        Assert.Equal((batches + 1, "Commission Payments"), (Company.Rows("AP0020").Count, batch[1]));
        // Amounts are compared as integers and the date as an eight-digit number; SP2's own
        // liability account 2150 overrides the default 2100.
        Assert.Equal([("V1", "CB0007", 1L, 20260131L, 250L, "2100", 250L), ("V2", "CB0008", 1L, 20260131L, 70L, "2150", 70L)],
            Company.Rows("AP0021", "SELECT h.IDVEND, h.IDINVC, h.TEXTTRX, h.DATEINVC, h.AMTGROSTOT, d.IDGLACCT, d.AMTDIST FROM AP0021 h JOIN AP0022 d ON d.CNTBTCH = h.CNTBTCH AND d.CNTITEM = h.CNTITEM WHERE h.CNTBTCH = $p0 ORDER BY h.CNTITEM", batch[0])
                .Select(r => ((string)r[0], (string)r[1], (long)r[2], (long)r[3], Convert.ToInt64(r[4]), (string)r[5], Convert.ToInt64(r[6]))));
    }

    [Fact]
    public async Task ABillTheAccountingRefusesIsMarkedWithItsError()
    {
        // V9 is a vendor the company does not know, so only SP2's bill is refused.
        SetupData setup = Setup(o => { o.DefaultPaymentMethod = PaymentMethodEnum.Bill; o.DefaultLiabilityAccount = "2100"; o.BillNextNumber = 1; });
        (setup.SalesPersons[0].VendorId, setup.SalesPersons[1].VendorId) = ("V1", "V9");
        Calculation calculation = Totals(("SP1", 50), ("SP2", 70));

        await Company.Interface(January1, January31).CreatePaymentsAsync(calculation, setup.Options, setup.SalesPersons, January31);

        Assert.Equal(PostingStatusEnum.Success, calculation.Totals[0].PostingStatus);
        Assert.Equal((PostingStatusEnum.Error, null), (calculation.Totals[1].PostingStatus, calculation.Totals[1].ErpDocumentId));
        Assert.Contains("Vendor 'V9' does not exist", calculation.Totals[1].ErrorMessages);
        // Only the accepted bill takes a number, moving the next number from 1 to 2.
        Assert.Equal(2, setup.Options.BillNextNumber);
    }

    [Fact]
    public async Task WhenEveryBillIsRefusedTheBatchIsRolledBack()
    {
        // Both vendors are unknown, so no bill is accepted.
        SetupData setup = Setup(o => { o.DefaultPaymentMethod = PaymentMethodEnum.Bill; o.DefaultLiabilityAccount = "2100"; o.BillNextNumber = 5; });
        (setup.SalesPersons[0].VendorId, setup.SalesPersons[1].VendorId) = ("V8", "V9");
        int batches = Company.Rows("AP0020").Count;

        await Company.Interface(January1, January31).CreatePaymentsAsync(Totals(("SP1", 50), ("SP2", 70)), setup.Options, setup.SalesPersons, January31);

        // With no bill accepted, the batch count and the next bill number stay as they were.
        Assert.Equal((batches, 5), (Company.Rows("AP0020").Count, setup.Options.BillNextNumber));
    }

    [Fact]
    public async Task TimecardsPayEmployeesAndARepostUpdatesTheLine()
    {
        SetupData setup = Setup(o => { o.DefaultPaymentMethod = PaymentMethodEnum.Timecard; o.DefaultEarningCode = "COMM"; });
        setup.SalesPersons[0].EmployeeId = "E1";
        DateTime periodEnd = new DateTime(2026, 4, 30);
        IErpInterface erp = Company.Interface(January1, January31);
        // Reads the active timecard's lines for E1 in the April period.
        string lines = "SELECT d.LINENUM, d.EARNDED, d.RATE FROM CP0032 d JOIN CP0031 h ON h.EMPLOYEE = d.EMPLOYEE AND h.PEREND = d.PEREND AND h.TIMECARD = d.TIMECARD WHERE h.EMPLOYEE = 'E1' AND h.PEREND = 20260430 AND h.ACTIVE = 1";

        Calculation calculation = Totals(("SP1", 50), ("SP1", 200));
        await erp.CreatePaymentsAsync(calculation, setup.Options, setup.SalesPersons, periodEnd);
        // The document ID of a timecard is the period end's short date behind a fixed label.
        Assert.All(calculation.Totals, t => Assert.Equal((PostingStatusEnum.Success, PaymentMethodEnum.Timecard, "Timecard Date: " + periodEnd.ToShortDateString()), (t.PostingStatus, t.PaymentMethod, t.ErpDocumentId)));
        // The two SP1 totals, 50 and 200, post as a single line with rate 250.
        Assert.Equal([(1L, "COMM", 250L)], Company.Rows("CP0032", lines).Select(r => ((long)r[0], (string)r[1], Convert.ToInt64(r[2]))));

        await erp.CreatePaymentsAsync(Totals(("SP1", 30)), setup.Options, setup.SalesPersons, periodEnd);
        Assert.Equal([(1L, "COMM", 30L)], Company.Rows("CP0032", lines).Select(r => ((long)r[0], (string)r[1], Convert.ToInt64(r[2]))));
    }

    [Fact]
    public async Task WithoutPayrollTheTimecardsAreRefusedAndTheBillsKept()
    {
        // The NOPAY company is created with vendor V1 and nothing else.
        Company.Create("NOPAY", "INSERT INTO APVEN VALUES ('V1', 'Ann');");
        SetupData setup = Setup(o => { o.DefaultLiabilityAccount = "2100"; o.DefaultEarningCode = "COMM"; o.BillPrefix = "CB"; o.BillNextNumber = 3; o.BillNumericLength = 4; });
        (setup.SalesPersons[0].PaymentMethod, setup.SalesPersons[0].VendorId) = (PaymentMethodEnum.Bill, "V1");
        (setup.SalesPersons[1].PaymentMethod, setup.SalesPersons[1].EmployeeId) = (PaymentMethodEnum.Timecard, "E2");
        Calculation calculation = Totals(("SP1", 50), ("SP2", 70));
        IErpInterface erp = Company.Interface(January1, January31);
        // Points the same interface at NOPAY by swapping the company ID in its connection
        // settings.
        erp.ConnectionJson = erp.ConnectionJson.Replace(Company.Id, "NOPAY");

        await erp.CreatePaymentsAsync(calculation, setup.Options, setup.SalesPersons, January31);

        // The timecard is refused while the bill still posts as CB0003, so one failure does not
        // stop the other method.
        Assert.Equal([(PostingStatusEnum.Success, "CB0003", null), (PostingStatusEnum.Error, null, "Neither UP nor CP payroll is installed in the company.")],
            calculation.Totals.Select(t => (t.PostingStatus, t.ErpDocumentId, t.ErrorMessages)));
        Assert.Equal(4, setup.Options.BillNextNumber);
    }

    [Theory]
    [InlineData(PaymentMethodEnum.Default, null, null, "Payment method cannot be set to Default")]
    [InlineData(PaymentMethodEnum.Bill, null, null, "the vendor is not specified")]
    [InlineData(PaymentMethodEnum.Bill, "V2", null, "the liability account is not specified")]
    [InlineData(PaymentMethodEnum.Timecard, null, "COMM", "the employee ID is not specified")]
    [InlineData(PaymentMethodEnum.Timecard, "E2", null, "the earning code is not specified")]
    public async Task PaymentsAreRefusedBeforeAnythingIsPosted(PaymentMethodEnum method, string id, string accountOrCode, string message)
    {
        // SP1 is always a complete bill; only SP2 changes from case to case, getting a vendor or
        // an employee ID and the matching account or code depending on the method.
        SetupData setup = Setup();
        SalesPerson sp1 = setup.SalesPersons[0], sp2 = setup.SalesPersons[1];
        (sp1.PaymentMethod, sp1.VendorId, sp1.LiabilityAccount) = (PaymentMethodEnum.Bill, "V1", "2100");
        (sp2.PaymentMethod, sp2.VendorId, sp2.EmployeeId) = (method, method == PaymentMethodEnum.Bill ? id : null, method == PaymentMethodEnum.Timecard ? id : null);
        (sp2.LiabilityAccount, sp2.EarningCode) = (method == PaymentMethodEnum.Bill ? accountOrCode : null, method == PaymentMethodEnum.Timecard ? accountOrCode : null);
        Calculation calculation = Totals(("SP1", 50), ("SP2", 70));
        int bills = Company.Rows("AP0021").Count;

        Exception error = await Assert.ThrowsAnyAsync<Exception>(() => Company.Interface(January1, January31).CreatePaymentsAsync(calculation, setup.Options, setup.SalesPersons, January31));

        Assert.Contains(message, error.Message);
        // Neither the valid SP1 bill nor anything else reaches AP0021, and every total stays
        // Pending, because the check runs before any posting.
        Assert.Equal(bills, Company.Rows("AP0021").Count);
        Assert.All(calculation.Totals, t => Assert.Equal(PostingStatusEnum.Pending, t.PostingStatus));
    }
}
