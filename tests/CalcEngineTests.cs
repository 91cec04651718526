/*
 * Tests for the commission calculation: each test builds a SetupData through TestData, changes one
 * option, adds invoices or payments, runs TestData.Calculate and checks the details and totals of
 * the resulting Calculation. Most invoices use a net of 3000 and a cost of 1800, so the numbers
 * can be traced by hand through the two-bracket progressive table that the first test describes.
 * Each test checks one setting against that baseline: paid-on mode, range type, rate application,
 * split priority, smart rules or smart field slots. Due sums the amount due over all totals, so
 * per-salesperson and multi-line results can be compared with one number.
 */
using Model.ERP;
using Model.Report;
using Model.Setup;
using Model.Smart;
using Xunit;

namespace Tests;

public class CalcEngineTests
{
    /// <summary>
    /// Sums CommissionAmountDue over all totals, or only over those of one salesperson when
    /// salesPerson is given; with no matching totals it gives 0.
    /// </summary>
    private static decimal Due(Calculation calculation, string salesPerson = null) =>
        calculation.Totals.Where(t => salesPerson == null || t.SalesPersonExternalId == salesPerson).Sum(t => t.CommissionAmountDue);

    [Fact]
    public void CalculatesInvoicesPerBracketWithSmartFieldSlots()
    {
        SetupData setup = TestData.Setup();
        // The selected smart field with Id 7 should land in the calculation's first slot, and its
        // code with it, as the last assert checks.
        setup.SmartFieldsSelections.Add(new SmartFieldSelection { SmartField = new SmartField { Id = 7, Code = "ARCUS.IDGRP", DataType = SmartFieldDataTypeEnum.Text } });
        Invoice invoice = TestData.Invoice(setup, "IN1", 3300, 3000, 1800, ("SP1", 100));
        // The value written to slot 01 of the invoice is expected back on every detail line.
        invoice.SmartFieldValue01 = "WEST";

        Calculation calculation = TestData.Calculate(setup, invoice);

        // Progressive: 1,000 at 5% and 2,000 at 10%.
        Assert.Equal([50m, 200m], calculation.Details.Select(d => d.CommissionAmountVariable.Value));
        // In the default paid-on mode each detail is split by invoice date and carries the whole
        // invoice, 100%.
        Assert.All(calculation.Details, d => Assert.Equal(("Invoice Date", 100m, "WEST"), (d.DateSplitBy, d.DateSplitPercentage.Value, d.SmartFieldValue01)));
        Assert.Equal(250m, Due(calculation));
        Assert.Equal((7, "ARCUS.IDGRP"), (calculation.SmartFieldId01.Value, calculation.SmartFieldCode01));
    }

    [Fact]
    public void DueDateModeSplitsByPaymentSchedule()
    {
        SetupData setup = TestData.Setup(o => o.CommissionPaidOn = CommissionPaidOnEnum.InvoiceDueDate);
        Invoice invoice = TestData.Invoice(setup, "IN1", 3300, 3000, 1800, ("SP1", 100));
        // The schedules divide the 3300 total into 1100 and 2200, so each due date carries one
        // third and two thirds of the commission base.
        invoice.PaymentSchedules = [new PaymentSchedule { PaymentScheduleNo = 1, DueDate = new DateTime(2026, 1, 31), DueAmount = 1100 }, new PaymentSchedule { PaymentScheduleNo = 2, DueDate = new DateTime(2026, 2, 28), DueAmount = 2200 }];

        Calculation calculation = TestData.Calculate(setup, invoice);

        // Each schedule yields one detail per bracket, ordered by schedule and then by bracket.
        Assert.Equal([1, 1, 2, 2], calculation.Details.Select(d => d.DateSplitId));
        Assert.Equal([new DateTime(2026, 1, 31), new DateTime(2026, 2, 28)], calculation.Details.Select(d => d.DateSplitDate.Value).Distinct());
        // The 1000 of the first bracket splits into 333.333333 and 666.666667, and the 2000 of the
        // second into 666.666667 and 1333.333333, rounded to six decimals; the commission due and
        // the base stay 250 and 3000.
        Assert.Equal([333.333333m, 666.666667m, 666.666667m, 1333.333333m], calculation.Details.Select(d => d.CommissionBaseInBracketForDateSplit.Value));
        Assert.Equal((250m, 3000m), (Due(calculation), calculation.Totals.Single().SalesSplitCommissionBase));
    }

    [Theory]
    [InlineData(CommissionPaidOnEnum.PaymentDate, "Payment Date", 5)]
    [InlineData(CommissionPaidOnEnum.PaymentApplyDate, "Payment Apply Date", 10)]
    public void PaymentModesPayTheAppliedShare(CommissionPaidOnEnum paidOn, string splitBy, int day)
    {
        SetupData setup = TestData.Setup(o => o.CommissionPaidOn = paidOn);
        ErpData data = new ErpData { Invoices = [TestData.Invoice(setup, "IN1", 3300, 3000, 1800, ("SP1", 100))] };
        // The payment applies 1650 of the 3300 invoice, 50%, so half of the 250 is due; the split
        // date is the payment date, March 5, or the apply date, March 10, depending on the mode.
        data.Payments.Add(new Payment { DocumentNo = "PY1", PaymentDate = new DateTime(2026, 3, 5), PaymentApplies = [new PaymentApply { AppliedToInvoiceNo = "IN1", AmountApplied = 1650, AppliedDate = new DateTime(2026, 3, 10) }] });

        Calculation calculation = TestData.Calculate(setup, data);

        Assert.All(calculation.Details, d => Assert.Equal((splitBy, new DateTime(2026, 3, day), "PY1", 50m), (d.DateSplitBy, d.DateSplitDate.Value, d.DateSplitDocumentNo, d.DateSplitPercentage.Value)));
        Assert.Equal(125m, Due(calculation));
    }

    [Fact]
    public void PaymentOfAnInvoiceOutsideTheDataStopsTheCalculation()
    {
        SetupData setup = TestData.Setup(o => o.CommissionPaidOn = CommissionPaidOnEnum.PaymentDate);
        ErpData data = new ErpData();
        data.Payments.Add(new Payment { DocumentNo = "PY1", PaymentApplies = [new PaymentApply { AppliedToInvoiceNo = "IN9", AmountApplied = 10 }] });

        // A payment applied to an invoice that the data does not contain throws, and the message
        // names that invoice.
        Assert.Contains("'IN9'", Assert.ThrowsAny<Exception>(() => TestData.Calculate(setup, data)).Message);
    }

    [Theory]
    [InlineData(RateTableRangeTypeEnum.Progressive, 3000, 250)]
    [InlineData(RateTableRangeTypeEnum.Cumulative, 3000, 300)]
    [InlineData(RateTableRangeTypeEnum.Progressive, -3000, -250)]
    public void RangesAreProgressiveOrCumulativeAndCreditNotesNegative(RateTableRangeTypeEnum rangeType, decimal net, decimal due)
    {
        SetupData setup = TestData.Setup(o => o.RateTableRangeType = rangeType);

        // The total is the net plus 10%, with zero cost; progressive pricing gives 50 + 200 = 250,
        // cumulative pricing prices the whole 3000 at the 10% bracket for 300, and a negative net
        // yields a negative commission.
        Calculation calculation = TestData.Calculate(setup, TestData.Invoice(setup, "IN1", net * 1.1m, net, 0, ("SP1", 100)));

        Assert.Equal(due, Due(calculation));
    }

    [Fact]
    public void TotalsForPeriodPriceTheSumOfThePeriod()
    {
        SetupData setup = TestData.Setup(o => o.RateApplyTo = RateApplyToEnum.TotalsForPeriod);

        Calculation calculation = TestData.Calculate(setup,
            TestData.Invoice(setup, "IN1", 3300, 3000, 1800, ("SP1", 100)),
            TestData.Invoice(setup, "IN2", 3300, 3000, 1800, ("SP1", 100)));

        // 6,000 together: 1,000 at 5% and 5,000 at 10%, where each invoice alone would give 250.
        Assert.Equal([50m, 500m], calculation.Totals.Select(t => t.CommissionAmountDue));
        // When pricing happens on the period's totals, no detail carries its own variable
        // commission.
        Assert.All(calculation.Details, d => Assert.Null(d.CommissionAmountVariable));
    }

    [Theory]
    [InlineData(SalesSplitPriorityEnum.InvoiceThanCustomer, true, "SP1")]
    [InlineData(SalesSplitPriorityEnum.InvoiceThanCustomer, false, "SP2")]
    [InlineData(SalesSplitPriorityEnum.OnlyInvoice, false, null)]
    [InlineData(SalesSplitPriorityEnum.OnlyCustomer, true, "SP2")]
    public void SplitPriorityChoosesInvoiceOrCustomerSplits(SalesSplitPriorityEnum priority, bool invoiceSplit, string paid)
    {
        SetupData setup = TestData.Setup(o => o.SalesSplitPriority = priority);
        // Without an invoice split, only the customer's split, which names SP2, can apply; with
        // OnlyInvoice no salesperson is found and no total line is produced.
        Invoice invoice = invoiceSplit ? TestData.Invoice(setup, "IN1", 3300, 3000, 1800, ("SP1", 100)) : TestData.Invoice(setup, "IN1", 3300, 3000, 1800);

        Calculation calculation = TestData.Calculate(setup, invoice);

        Assert.Equal(paid, calculation.Totals.SingleOrDefault()?.SalesPersonExternalId);
    }

    [Fact]
    public void SplitsShareTheInvoice()
    {
        SetupData setup = TestData.Setup();

        // The 60/40 split divides the 3000 net into 1800 and 1200, and each share is priced
        // through the brackets on its own, so together they give 200 rather than the 250 that one
        // salesperson would get.
        Calculation calculation = TestData.Calculate(setup, TestData.Invoice(setup, "IN1", 3300, 3000, 1800, ("SP1", 60), ("SP2", 40)));

        // 1,800 gives 50 + 80; 1,200 gives 50 + 20.
        Assert.Equal((130m, 70m), (Due(calculation, "SP1"), Due(calculation, "SP2")));
    }

    [Theory]
    [InlineData(RulesMatchingMethodEnum.StopAfterFirstMatch, null, 250, RateApplyToEnum.IndividualTransactions)]
    [InlineData(RulesMatchingMethodEnum.EvaluateAllRules, "R2", 600, RateApplyToEnum.IndividualTransactions)]
    [InlineData(RulesMatchingMethodEnum.EvaluateAllRules, "R2", 600, RateApplyToEnum.TotalsForPeriod)]
    public void SmartRulesOverrideSplitsAndRates(RulesMatchingMethodEnum method, string rateRule, decimal due, RateApplyToEnum applyTo)
    {
        // R1 matches the lower-case "west" against the invoice's "WEST" and moves the whole split
        // to SP2; R2 has no conditions and gives SP2 the second rate table, but only when every
        // rule is evaluated, not after the first match.
        SetupData setup = TestData.Setup(o => (o.RulesMatchingMethod, o.RateApplyTo) = (method, applyTo));
        SmartField region = new SmartField { Id = 1, Code = "AROBLO.VALUE.REGION", DataType = SmartFieldDataTypeEnum.Text };
        setup.SmartFieldsSelections.Add(new SmartFieldSelection { SmartField = region });
        SalesPerson sp2 = setup.SalesPersons[1];
        setup.SmartRules.Add(new SmartRule { Id = 1, Code = "R1", EvaluationOrder = 1, Conditions = [new SmartCondition { Field = region, FieldId = 1, Comparison = SmartComparisonEnum.Equal, Value1 = "west" }], SplitOverrides = [new SmartOverrideSplit { SalesPerson = sp2, SalesPersonId = 2, SplitPercentage = 100 }] });
        setup.SmartRules.Add(new SmartRule { Id = 2, Code = "R2", EvaluationOrder = 2, RateOverrides = [new SmartOverrideRate { SalesPerson = sp2, RateTable = setup.RateTables[1] }] });
        Invoice invoice = TestData.Invoice(setup, "IN1", 3300, 3000, 1800, ("SP1", 100));
        invoice.SmartFieldValue01 = "WEST";

        Calculation calculation = TestData.Calculate(setup, invoice);

        // Each detail records which rule chose its split and which chose its rate table; rateRule
        // is null when R2 was never reached.
        Assert.All(calculation.Details, d => Assert.Equal(("SP2", "R1", rateRule), (d.SalesPersonExternalId, d.SalesSplitSmartRuleCode, d.RateTableSmartRuleCode)));
        Assert.Equal(due, Due(calculation));
    }

    [Theory]
    [InlineData(SmartFieldDataTypeEnum.Boolean, SmartComparisonEnum.Equal, "true")]
    [InlineData(SmartFieldDataTypeEnum.Text, SmartComparisonEnum.StartsWith, "WE")]
    [InlineData(SmartFieldDataTypeEnum.Text, SmartComparisonEnum.Contains, "ES")]
    public void AConditionOnAMissingValueDoesNotMatch(SmartFieldDataTypeEnum dataType, SmartComparisonEnum comparison, string value)
    {
        SetupData setup = TestData.Setup();
        SmartField field = new SmartField { Id = 1, Code = "AROBLO.VALUE.X", DataType = dataType };
        setup.SmartFieldsSelections.Add(new SmartFieldSelection { SmartField = field });
        // The invoice leaves slot 01 unset, so the rule must not match and SP1 keeps the invoice.
        setup.SmartRules.Add(new SmartRule { Id = 1, Code = "R1", Conditions = [new SmartCondition { Field = field, FieldId = 1, Comparison = comparison, Value1 = value }], SplitOverrides = [new SmartOverrideSplit { SalesPerson = setup.SalesPersons[1], SalesPersonId = 2, SplitPercentage = 100 }] });

        Calculation calculation = TestData.Calculate(setup, TestData.Invoice(setup, "IN1", 3300, 3000, 1800, ("SP1", 100)));

        Assert.Equal("SP1", calculation.Totals.Single().SalesPersonExternalId);
    }

    [Fact]
    public void ZeroProfitSplitInDueDateModeIsPricedBySchedule()
    {
        SetupData setup = TestData.Setup(o => { o.CommissionPaidOn = CommissionPaidOnEnum.InvoiceDueDate; o.CommissionBase = CommissionBaseEnum.ProfitAmount; });
        // Cost equals net, so the profit base of the split is zero, yet the single 3300 schedule
        // still leads to 250 due, as the asserts check.
        Invoice invoice = TestData.Invoice(setup, "IN1", 3300, 3000, 3000, ("SP1", 100));
        invoice.PaymentSchedules = [new PaymentSchedule { PaymentScheduleNo = 1, DueDate = new DateTime(2026, 1, 31), DueAmount = 3300 }];

        Calculation calculation = TestData.Calculate(setup, invoice);

        Assert.All(calculation.Details, d => Assert.Equal(0m, d.SalesSplitCommissionBase));
        Assert.Equal(250m, Due(calculation));
    }

    [Fact]
    public void TotalsForPeriodWithNothingPaidGiveNothing()
    {
        SetupData setup = TestData.Setup(o => { o.CommissionPaidOn = CommissionPaidOnEnum.PaymentDate; o.RateApplyTo = RateApplyToEnum.TotalsForPeriod; });
        ErpData data = new ErpData { Invoices = [TestData.Invoice(setup, "IN1", 3300, 3000, 1800, ("SP1", 100))] };
        // A payment that applies 0 still yields one detail, but totals-for-period pricing produces
        // no total line from it.
        data.Payments.Add(new Payment { DocumentNo = "PY1", PaymentApplies = [new PaymentApply { AppliedToInvoiceNo = "IN1", AmountApplied = 0 }] });

        Calculation calculation = TestData.Calculate(setup, data);

        Assert.Single(calculation.Details);
        Assert.Empty(calculation.Totals);
    }
}
