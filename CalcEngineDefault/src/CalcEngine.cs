/*
 * Computes sales commissions from setup data and ERP invoices or payments. Calculate first stores
 * the setup in CalcUtilities' static SetupData. It then picks one of two detail builders by
 * CommissionPaidOn. Each builder walks invoices, or payment applies, and resolves the sales split
 * and rate table, including any smart-rule overrides. It divides each invoice among salespeople
 * and emits one CalculationDetail per date split and commission bracket. CalculateTotals then
 * rolls the details up per salesperson: under IndividualTransactions it sums amounts already
 * priced on the details, otherwise it prices the aggregated sales on the rate table's brackets.
 * Smart-field metadata and values move by reflection into properties numbered 01 to 10.
 */
using CalcEngineInterface;
using Model;
using Model.ERP;
using Model.Report;
using Model.Setup;
using Model.Smart;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CalcEngineDefault
{
    /// <summary>
    /// Holds no instance state; the only state it touches is the static CalcUtilities.SetupData,
    /// which Calculate overwrites on every call.
    /// </summary>
    public class CalcEngine : ICalcEngine
    {
        /// <summary>
        /// Builds the details first, then derives the totals from those details, so the totals
        /// always reflect exactly the rows returned in Details.
        /// </summary>
        public Calculation Calculate(SetupData setupData, ErpData erpData)
        {
            // The assignment is static, so it is shared process-wide and holds whichever setup was
            // passed to the most recent Calculate call. It runs before any CalcUtilities helper
            // below is called.
            CalcUtilities.SetupData = setupData;

            // Only InvoiceDueDate and InvoiceDate take the invoice path; every other
            // CommissionPaidOn value, such as PaymentDate or PaymentApplyDate, goes to the payment
            // path.
            var details = (setupData.Options.CommissionPaidOn == CommissionPaidOnEnum.InvoiceDueDate
                || setupData.Options.CommissionPaidOn == CommissionPaidOnEnum.InvoiceDate)
                ? GetDetailsByInvoices(setupData, erpData)
                : GetDetailsByPayment(setupData, erpData);

            // Totals are computed from the already sorted details, and only after every detail has
            // been built, because non-individual pricing needs the whole set for a salesperson.
            var totals = CalculateTotals(setupData, details);

            // Totals are sorted by salesperson and then by bracket start. Totals for
            // IndividualTransactions leave the bracket start unset.
            totals = totals.OrderBy(t => t.SalesPersonExternalId).ThenBy(t => t.CommissionBracketFrom).ToList();

            // Details and totals are attached here; the smart-field metadata is filled in
            // afterwards on the same instance.
            var calculation = new Calculation
            {
                Details = details,
                Totals = totals
            };

            // The selected fields are enumerated in the order GetSelectedFields returns them, and
            // that order decides which numbered slot each field lands in.
            var fields = setupData.SmartFieldsSelections.GetSelectedFields();

            // The slot counter starts at 1 because the property names are numbered 01 to 10.
            var count = 1;
            foreach (var field in fields)
            {
                // Only the first ten selected fields are recorded; an eleventh field and any later
                // ones are ignored.
                if (count > 10) break;

                // The property name is built with a two-digit format, so count 3 yields
                // "SmartFieldId03". Id, code and data type for one field always share the same
                // slot number.
                calculation.GetType().GetProperty($"SmartFieldId{count:00}").SetValue(calculation, field.Id);
                calculation.GetType().GetProperty($"SmartFieldCode{count:00}").SetValue(calculation, field.Code);
                calculation.GetType().GetProperty($"SmartFieldDataType{count:00}").SetValue(calculation, field.DataType);

                // The counter advances only after all three properties of a slot are set.
                count++;
            }
            // The result carries details, totals and up to ten smart-field descriptors.
            return calculation;
        }

        /// <summary>
        /// i.e. CommissionPaidOnEnum.InvoiceDueDate and CommissionPaidOnEnum.InvoiceDate
        /// </summary>
        private List<CalculationDetail> GetDetailsByInvoices(SetupData setupData, ErpData erpData)
        {
            // Emits one detail per invoice, sales split, payment schedule and bracket. Under
            // RateApplyTo other than IndividualTransactions there is exactly one placeholder
            // bracket, so each split contributes one row per schedule.
            var details = new List<CalculationDetail>();

            // Smart rules are evaluated once per invoice against that invoice's smart-field
            // values, and the result is reused for every split of the invoice.
            foreach (var invoice in erpData.Invoices)
            {
                // Smart Rule
                var smartRuleMatching = setupData.SmartRules.Evaluate(
                    setupData.SmartFieldsSelections.GetSelectedFields(),
                    invoice.SmartFieldValues,
                    setupData.Options.RulesMatchingMethod == RulesMatchingMethodEnum.StopAfterFirstMatch);

                // The invoice's own split is the default; a matching sales-split rule below
                // replaces the whole list rather than merging with it.
                var salesSplit = CalcUtilities.GetSalesSplit(invoice);
                string? salesSplitRuleCode = null;
                int? salesSplitRuleId = null;
                // When a sales-split rule matches, its code and id are carried onto every detail
                // of the invoice. Otherwise both stay null.
                if (smartRuleMatching.SmartRuleForSalesSplit != null)
                {
                    var smartRuleForSalesSplit = smartRuleMatching.SmartRuleForSalesSplit;
                    salesSplit = smartRuleForSalesSplit.SplitOverrides.Cast<ISalesSplit>().ToList();
                    salesSplitRuleCode = smartRuleForSalesSplit.Code;
                    salesSplitRuleId = smartRuleForSalesSplit.Id;
                }

                // Commission base amount for the whole invoice
                var commissionAmount = setupData.Options.CommissionBase == CommissionBaseEnum.SalesAmount
                    ? invoice.SalesAmountWithoutTaxes
                    : invoice.ProfitAmount;

                // For Each Sales Split
                foreach (var split in salesSplit)
                {
                    // The split percentage is on a 0 to 100 scale; for example, 25 means a quarter
                    // of the invoice.
                    var salesSplitPercentage = split.SplitPercentage;

                    // Example: net sales 2,000 with a 25% split gives 500.
                    var salesSplitSalesAmount = Math.Round(invoice.SalesAmountWithoutTaxes * salesSplitPercentage / 100, 6);
                    // Skipping zero splits also keeps salesSplitSalesAmount from being zero when
                    // it is used as the divisor for the profit percentage a few lines below.
                    if (salesSplitPercentage == 0 || salesSplitSalesAmount == 0) continue;

                    // Cost uses the same split share. For example, cost 1,200 at 25% gives 300, so
                    // profit is 200 and profit percentage is 40.
                    var salesSplitCostAmount = Math.Round(invoice.CostAmount * salesSplitPercentage / 100, 6);
                    var salesSplitProfitAmount = salesSplitSalesAmount - salesSplitCostAmount;
                    var salesSplitProfitPercentage = Math.Round(salesSplitProfitAmount / salesSplitSalesAmount * 100, 6);

                    // This is the split's share of the invoice-level base chosen above. Under the
                    // profit base with invoice profit 800, a 25% split gives 200.
                    var salesSplitCommissionAmount = Math.Round(commissionAmount * salesSplitPercentage / 100, 6);

                    // The selector is computed from the split's own figures, not the invoice
                    // totals. It is the value used to look up brackets here and is stored on each
                    // detail.
                    var rateTableSelector = CalcUtilities.GetRateTableSelector(
                        salesSplitSalesAmount,
                        salesSplitProfitAmount,
                        salesSplitProfitPercentage);

                    // The salesperson's own table is used unless a rate-override rule supplies one
                    // for this salesperson.
                    var rateTable = split.SalesPerson.RateTable;

                    // Smart Rule
                    string? rateTableSmartRuleCode = null;
                    // A rate override applies per salesperson: the rule must contain an entry
                    // whose salesperson id equals this split's SalesPersonId. Otherwise the rule
                    // id and code stay null.
                    int? rateTableSmartRuleId = null;
                    if (smartRuleMatching.SmartRuleForRatesOverride != null)
                    {
                        // If a rule lists the same salesperson more than once, the first entry
                        // wins.
                        var ovrRate = smartRuleMatching.SmartRuleForRatesOverride.RateOverrides.FirstOrDefault(o => o.SalesPerson.Id == split.SalesPersonId);
                        if (ovrRate != null)
                        {
                            var smartRuleForRatesOverride = smartRuleMatching.SmartRuleForRatesOverride;
                            rateTableSmartRuleCode = smartRuleForRatesOverride.Code;
                            rateTableSmartRuleId = smartRuleForRatesOverride.Id;

                            // The override table replaces the default for both bracket lookup and
                            // the RateTableDescription stored on the detail.
                            rateTable = ovrRate.RateTable;
                        }
                    }

                    // The brackets are chosen once per split and reused for every payment schedule
                    // below.
                    List<CommissionBracket> commissionBrackets;
                    // With IndividualTransactions, brackets are priced per split. Otherwise a single
                    // placeholder bracket with zero rate is emitted, and pricing happens later in
                    // CalculateTotals.
                    if (setupData.Options.RateApplyTo == RateApplyToEnum.IndividualTransactions)
                        commissionBrackets = CalcUtilities.GetCommissionBrackets(rateTableSelector, rateTable);
                    else
                        commissionBrackets = //single line commision bracket if rate is on invoices
                                   new List<CommissionBracket>() {new CommissionBracket {
                            // The placeholder spans from zero to decimal.MaxValue so one row
                            // represents the whole split regardless of amount.
                            From = 0,
                            UpTo = decimal.MaxValue,
                            CommissionRate = 0,
                            CommissionAmountFixed = 0
                        } };

                    // For InvoiceDate, one synthetic schedule covers the full gross amount on
                    // the invoice date, which gives a 100% date split.
                    var paymentSchedules = setupData.Options.CommissionPaidOn == CommissionPaidOnEnum.InvoiceDueDate
                        ? invoice.PaymentSchedules
                        : new List<PaymentSchedule> { new PaymentSchedule
                        {
                            // Setting DueAmount to the full gross amount makes the schedule ratio
                            // exactly 1, so the synthetic schedule takes the whole split base.
                            DueAmount = invoice.SalesAmountWithTaxes,
                            DueDate = invoice.InvoiceDate,
                            PaymentScheduleNo = 1
                        }};

                    // Date-split ids restart at 1 for each sales split because the counter is
                    // declared inside the split loop.
                    var dateSplitId = 0;
                    foreach (var paymentSchedule in paymentSchedules)
                    {
                        // Schedules are numbered 1, 2, 3 in the order the invoice lists them.
                        dateSplitId++;

                        // Bracket ids restart at 1 for each schedule; with the placeholder bracket
                        // the id is always 1.
                        var bracketId = 0;
                        foreach (var commissionBracket in commissionBrackets)
                        {
                            bracketId++;
                            // Date-split figures use the gross (with-tax) amount as denominator
                            // because schedule amounts are gross. Example: gross 2,400 with a
                            // schedule of 600 gives 25%; a split base of 200 then gives a
                            // date-split base of 50.
                            var detail = new CalculationDetail
                            {
                                CustomerExternalId = invoice.Customer.ExternalId,
                                CustomerName = invoice.Customer.Name,
                                InvoiceNo = invoice.InvoiceNo,
                                InvoiceDate = invoice.InvoiceDate,
                                Description = invoice.Description,
                                Reference = invoice.Reference,
                                Comments = invoice.Comments,
                                OrderNo = invoice.OrderNo,
                                PONo = invoice.PONo,
                                InvoiceAmount = invoice.SalesAmountWithTaxes,
                                InvoiceAmountNoTaxes = invoice.SalesAmountWithoutTaxes,
                                InvoiceCostAmount = invoice.CostAmount,
                                InvoiceCommissionBase = commissionAmount,
                                SalesPersonExternalId = split.SalesPerson.ExternalId,
                                SalesPersonName = split.SalesPerson.Name,
                                SalesPersonRateTableDescription = rateTable.Description,
                                SalesSplitPercentage = salesSplitPercentage,
                                SalesSplitSalesAmount = salesSplitSalesAmount,
                                SalesSplitCostAmount = salesSplitCostAmount,
                                SalesSplitCommissionBase = salesSplitCommissionAmount,
                                SalesPersonRateTableRangeSelector = rateTableSelector,
                                DateSplitBy = setupData.Options.CommissionPaidOn == CommissionPaidOnEnum.InvoiceDueDate ? "Invoice Due Date" : "Invoice Date",
                                DateSplitId = dateSplitId,
                                DateSplitDate = paymentSchedule.DueDate,
                                DateSplitDocumentNo = invoice.InvoiceNo,
                                DateSplitAmount = paymentSchedule.DueAmount,
                                DateSplitPercentage = Math.Round(paymentSchedule.DueAmount / invoice.SalesAmountWithTaxes * 100, 6),
                                DateSplitCommissionBase = Math.Round(salesSplitCommissionAmount * paymentSchedule.DueAmount / invoice.SalesAmountWithTaxes, 6),
                                SalesSplitSmartRuleId = salesSplitRuleId,
                                SalesSplitSmartRuleCode = salesSplitRuleCode,
                                RateTableSmartRuleId = rateTableSmartRuleId,
                                RateTableSmartRuleCode = rateTableSmartRuleCode
                            };
                            // The smart-field values come from the invoice, so every row of the
                            // same invoice carries identical values.
                            CopySmartFieldValuesFromInvoice(detail, invoice);

                            // The bracket id is set in both modes; the bracket range and amounts
                            // below are filled only for IndividualTransactions and stay unset
                            // otherwise.
                            detail.CommissionBracketId = bracketId;
                            if (setupData.Options.RateApplyTo == RateApplyToEnum.IndividualTransactions)
                            {
                                // Ratio of this schedule's share of the invoice, so a split whose
                                // commission base is zero (for example zero profit under the
                                // profit base) still gets a ratio.
                                var dateSplitPercentage = paymentSchedule.DueAmount / invoice.SalesAmountWithTaxes;
                                // Bracket boundaries and base come from the per-split lookup, so
                                // the base is for the whole split and is scaled to the schedule
                                // next.
                                detail.CommissionBracketFrom = commissionBracket.From;
                                detail.CommissionBracketUpTo = commissionBracket.UpTo;
                                detail.CommissionBaseInBracket = commissionBracket.CommissionBaseInBracket;
                                // Example: a bracket base of 300 with schedule ratio 0.25 gives
                                // 75.
                                detail.CommissionBaseInBracketForDateSplit = Math.Round(commissionBracket.CommissionBaseInBracket * dateSplitPercentage, 6);
                                detail.CommissionRate = commissionBracket.CommissionRate;
                                // This uses the already rounded date-split base, so at a 5% rate
                                // the 75 above yields 3.75.
                                detail.CommissionAmountVariable = Math.Round(detail.CommissionBaseInBracketForDateSplit.Value * commissionBracket.CommissionRate / 100, 6);
                                // Fixed amounts are prorated by the same schedule ratio; for
                                // example, 10 at 0.25 gives 2.5.
                                detail.CommissionAmountFixed = Math.Round(commissionBracket.CommissionAmountFixed * dateSplitPercentage, 6);
                            }
                            // Rows are collected unsorted; ordering happens once after all
                            // invoices are processed.
                            details.Add(detail);
                        }
                    }
                }
            }

            // Placeholder rows have no bracket start, so under non-individual pricing the last key
            // never reorders anything.
            details = details.OrderBy(d => d.CustomerExternalId)
                             .ThenBy(d => d.InvoiceNo)
                             .ThenBy(d => d.SalesPersonExternalId)
                             .ThenBy(d => d.DateSplitId)
                             .ThenBy(d => d.CommissionBracketFrom)
                             .ToList();

            // Returned sorted by customer, invoice, salesperson, schedule and bracket.
            return details;
        }

        /// <summary>
        /// i.e. CommissionPaidOnEnum.PaymentApplyDate or CommissionPaidOnEnum.PaymentDate
        /// </summary>
        private List<CalculationDetail> GetDetailsByPayment(SetupData setupData, ErpData erpData)
        {
            // Emits one detail per payment apply, sales split and bracket. DateSplitId is assigned
            // only after the whole list is sorted.
            var details = new List<CalculationDetail>();

            // A payment can settle several invoices; each apply is handled independently.
            foreach (var payment in erpData.Payments)
            {
                foreach (var apply in payment.PaymentApplies)
                {
                    // Invoices are matched by InvoiceNo alone, and the first invoice with that
                    // number is used.
                    var invoice = erpData.Invoices.FirstOrDefault(i => i.InvoiceNo == apply.AppliedToInvoiceNo);
                    // A single missing invoice aborts the whole calculation instead of skipping
                    // the apply.
                    if (invoice == null) throw new Exception($"Payment '{payment.DocumentNo}' is applied to invoice '{apply.AppliedToInvoiceNo}', but the invoice is not in the dataset.");
                    // Zero gross or net invoices are skipped. This keeps SalesAmountWithTaxes from
                    // being a zero divisor in dateSplitRatio and the net amount from producing
                    // zero splits.
                    if (invoice.SalesAmountWithTaxes == 0 || invoice.SalesAmountWithoutTaxes == 0) continue;

                    // Commission base amount for the whole invoice
                    var commissionAmount = setupData.Options.CommissionBase == CommissionBaseEnum.SalesAmount
                        ? invoice.SalesAmountWithoutTaxes
                        : invoice.ProfitAmount;

                    // Smart Rule
                    var smartRuleMatching = setupData.SmartRules.Evaluate(
                        setupData.SmartFieldsSelections.GetSelectedFields(),
                        invoice.SmartFieldValues,
                        setupData.Options.RulesMatchingMethod == RulesMatchingMethodEnum.StopAfterFirstMatch);

                    // Split resolution is the same as in the invoice path: a matching sales-split
                    // rule replaces the invoice's split entirely.
                    var salesSplit = CalcUtilities.GetSalesSplit(invoice);
                    string? salesSplitRuleCode = null;
                    int? salesSplitRuleId = null;
                    if (smartRuleMatching.SmartRuleForSalesSplit != null)
                    {
                        var smartRuleForSalesSplit = smartRuleMatching.SmartRuleForSalesSplit;
                        salesSplit = smartRuleForSalesSplit.SplitOverrides.Cast<ISalesSplit>().ToList();
                        salesSplitRuleCode = smartRuleForSalesSplit.Code;
                        salesSplitRuleId = smartRuleForSalesSplit.Id;
                    }

                    // For Each Sales Split
                    foreach (var split in salesSplit)
                    {
                        // Split amounts are derived exactly as in GetDetailsByInvoices, from the
                        // full invoice, not from the amount applied.
                        var salesSplitPercentage = split.SplitPercentage;

                        var salesSplitSalesAmount = Math.Round(invoice.SalesAmountWithoutTaxes * salesSplitPercentage / 100, 6);
                        // Skipping zero splits also keeps salesSplitSalesAmount from being zero
                        // when it is used as the divisor for the profit percentage a few lines
                        // below.
                        if (salesSplitPercentage == 0 || salesSplitSalesAmount == 0) continue;

                        var salesSplitCostAmount = Math.Round(invoice.CostAmount * salesSplitPercentage / 100, 6);
                        var salesSplitProfitAmount = salesSplitSalesAmount - salesSplitCostAmount;
                        var salesSplitProfitPercentage = Math.Round(salesSplitProfitAmount / salesSplitSalesAmount * 100, 6);

                        // This is the split's share of the whole-invoice base; the apply ratio is
                        // applied later, on each detail.
                        var salesSplitCommissionAmount = Math.Round(commissionAmount * salesSplitPercentage / 100, 6);

                        // The selector reflects the whole split, so a partial payment is priced on
                        // the same brackets as a full one.
                        var rateTableSelector = CalcUtilities.GetRateTableSelector(
                            salesSplitSalesAmount,
                            salesSplitProfitAmount,
                            salesSplitProfitPercentage);

                        // The rate table is resolved per split, with an override only when the
                        // rule has an entry for this salesperson.
                        var rateTable = split.SalesPerson.RateTable;

                        // Smart Rule
                        string? rateTableSmartRuleCode = null;
                        int? rateTableSmartRuleId = null;
                        if (smartRuleMatching.SmartRuleForRatesOverride != null)
                        {
                            // If several entries match this salesperson, the first one is taken.
                            var ovrRate = smartRuleMatching.SmartRuleForRatesOverride.RateOverrides.FirstOrDefault(o => o.SalesPerson.Id == split.SalesPersonId);
                            if (ovrRate != null)
                            {
                                var smartRuleForRatesOverride = smartRuleMatching.SmartRuleForRatesOverride;
                                rateTableSmartRuleCode = smartRuleForRatesOverride.Code;
                                rateTableSmartRuleId = smartRuleForRatesOverride.Id;

                                rateTable = ovrRate.RateTable;
                            }
                        }

                        // As in the invoice path, IndividualTransactions prices brackets now;
                        // otherwise a single zero-rate placeholder row defers pricing to
                        // CalculateTotals.
                        List<CommissionBracket> commissionBrackets;
                        if (setupData.Options.RateApplyTo == RateApplyToEnum.IndividualTransactions)
                            commissionBrackets = CalcUtilities.GetCommissionBrackets(rateTableSelector, rateTable);
                        else
                            commissionBrackets = //single line commision bracket if rate is on invoices
                                       new List<CommissionBracket>() {new CommissionBracket {
                            From = 0,
                            UpTo = decimal.MaxValue,
                            CommissionRate = 0,
                            CommissionAmountFixed = 0
                        } };

                        // Bracket ids restart at 1 for each apply and split.
                        var bracketId = 0;
                        foreach (var commissionBracket in commissionBrackets)
                        {
                            bracketId++;
                            // The ratio is the apply's share of the gross invoice. For example,
                            // 600 applied on 2,400 gives 0.25. It is the same for every bracket of
                            // this apply.
                            var dateSplitRatio = apply.AmountApplied / invoice.SalesAmountWithTaxes;

                            // DateSplitId starts at 0 here and is replaced by the numbering loop
                            // below. DateSplitDate uses the payment date only for PaymentDate and
                            // the apply date otherwise.
                            var detail = new CalculationDetail
                            {
                                CustomerExternalId = invoice.Customer.ExternalId,
                                CustomerName = invoice.Customer.Name,
                                InvoiceNo = invoice.InvoiceNo,
                                InvoiceDate = invoice.InvoiceDate,
                                Description = invoice.Description,
                                Reference = invoice.Reference,
                                Comments = invoice.Comments,
                                OrderNo = invoice.OrderNo,
                                PONo = invoice.PONo,
                                InvoiceAmount = invoice.SalesAmountWithTaxes,
                                InvoiceAmountNoTaxes = invoice.SalesAmountWithoutTaxes,
                                InvoiceCostAmount = invoice.CostAmount,
                                InvoiceCommissionBase = commissionAmount,
                                SalesPersonExternalId = split.SalesPerson.ExternalId,
                                SalesPersonName = split.SalesPerson.Name,
                                SalesPersonRateTableDescription = rateTable.Description,
                                SalesSplitPercentage = salesSplitPercentage,
                                SalesSplitSalesAmount = salesSplitSalesAmount,
                                SalesSplitCostAmount = salesSplitCostAmount,
                                SalesSplitCommissionBase = salesSplitCommissionAmount,
                                SalesPersonRateTableRangeSelector = rateTableSelector,
                                DateSplitBy = setupData.Options.CommissionPaidOn == CommissionPaidOnEnum.PaymentDate ? "Payment Date" : "Payment Apply Date",
                                DateSplitId = 0,
                                DateSplitDate = setupData.Options.CommissionPaidOn == CommissionPaidOnEnum.PaymentDate ? payment.PaymentDate : apply.AppliedDate,
                                DateSplitDocumentNo = payment.DocumentNo,
                                DateSplitAmount = apply.AmountApplied,
                                DateSplitPercentage = Math.Round(dateSplitRatio * 100m, 6),
                                DateSplitCommissionBase = Math.Round(salesSplitCommissionAmount * dateSplitRatio, 6),
                                SalesSplitSmartRuleId = salesSplitRuleId,
                                SalesSplitSmartRuleCode = salesSplitRuleCode,
                                RateTableSmartRuleId = rateTableSmartRuleId,
                                RateTableSmartRuleCode = rateTableSmartRuleCode
                            };
                            // Values are taken from the invoice, not the payment, so all applies
                            // to one invoice carry the same smart-field values.
                            CopySmartFieldValuesFromInvoice(detail, invoice);

                            // The bracket id is set in both modes; the range and amounts below
                            // only under IndividualTransactions.
                            detail.CommissionBracketId = bracketId;
                            if (setupData.Options.RateApplyTo == RateApplyToEnum.IndividualTransactions)
                            {
                                // The bracket base covers the whole split and is scaled by the
                                // apply ratio, like a payment schedule in the invoice path.
                                detail.CommissionBracketFrom = commissionBracket.From;
                                detail.CommissionBracketUpTo = commissionBracket.UpTo;
                                detail.CommissionBaseInBracket = commissionBracket.CommissionBaseInBracket;
                                // Example: a bracket base of 300 with ratio 0.25 gives 75.
                                detail.CommissionBaseInBracketForDateSplit = Math.Round(commissionBracket.CommissionBaseInBracket * dateSplitRatio, 6);
                                detail.CommissionRate = commissionBracket.CommissionRate;
                                // The variable amount uses the already rounded prorated base; 75
                                // at 5% gives 3.75.
                                detail.CommissionAmountVariable = Math.Round(detail.CommissionBaseInBracketForDateSplit.Value * commissionBracket.CommissionRate / 100, 6);
                                // The fixed amount is prorated by the apply ratio, so partial
                                // payments earn only their share.
                                detail.CommissionAmountFixed = Math.Round(commissionBracket.CommissionAmountFixed * dateSplitRatio, 6);
                            }

                            // Rows are collected unsorted; the numbering below depends on the sort
                            // that follows.
                            details.Add(detail);
                        }
                    }
                }
            }

            // Sorting by date rather than id is needed because ids do not exist yet. The loop
            // below numbers rows by adjacency, so this order must come first.
            details = details.OrderBy(d => d.CustomerExternalId)
                             .ThenBy(d => d.InvoiceNo)
                             .ThenBy(d => d.SalesPersonExternalId)
                             .ThenBy(d => d.DateSplitDate)
                             .ThenBy(d => d.CommissionBracketFrom)
                             .ToList();

            // Give seq # to payments of same invoice
            var prevCustExtId = "";
            // These hold the previous row's keys so the loop can detect when the invoice,
            // salesperson or payment document changes.
            var prevInvNo = "";
            var prevSalesPersonExtId = "";
            var prevDateSplitDocNo = "";

            // Ids are 1-based within each customer, invoice and salesperson group.
            var dateSplitId = 1;
            foreach (var detail in details)
            {
                // A change in customer, invoice or salesperson starts a new group. Copying the
                // current document number prevents the check below from bumping the first row to
                // 2.
                if (detail.CustomerExternalId != prevCustExtId || detail.InvoiceNo != prevInvNo || detail.SalesPersonExternalId != prevSalesPersonExtId)
                {
                    // New invoice (or new sales person), reset the counter
                    prevDateSplitDocNo = detail.DateSplitDocumentNo;
                    dateSplitId = 1;
                }

                // Example: for one invoice and salesperson, payment P1 with two bracket rows and
                // then P2 get ids 1, 1, 2.
                if (detail.DateSplitDocumentNo != prevDateSplitDocNo)
                    dateSplitId++;  // same invoice, but different payment

                // This overwrites the 0 set when the detail was built.
                detail.DateSplitId = dateSplitId;

                // All keys are recorded after the id is assigned, so the next row compares against
                // this one.
                prevCustExtId = detail.CustomerExternalId;
                prevInvNo = detail.InvoiceNo;
                prevSalesPersonExtId = detail.SalesPersonExternalId;
                prevDateSplitDocNo = detail.DateSplitDocumentNo;
            }

            // Returned sorted by customer, invoice, salesperson, date and bracket, with date-split
            // ids filled in.
            return details;
        }

        /// <summary>
        /// CalculationDetail.SalesPersonRateTableRangeSelector is used to determine which commision bracket the invoice splitted amount will be allocated.
        /// But the summation of the split amounts may exceed some commision bracket's upper limit. 
        /// </summary>
        private List<CalculationTotal> CalculateTotals(SetupData setupData, List<CalculationDetail> details)
        {
            // Totals come out in order of first appearance of each salesperson in the details;
            // Calculate re-sorts them afterwards.
            var totals = new List<CalculationTotal>();

            // Salespeople are taken from the details, so one with no detail rows gets no total.
            var distinctPersons = details.Select(d => d.SalesPersonExternalId).Distinct().ToList();
            foreach (var salesPersonId in distinctPersons)
            {
                // Details carry the salesperson's external id, so the lookup into setup uses
                // ExternalId.
                var salesPerson = setupData.SalesPersons.FirstOrDefault(s => s.ExternalId == salesPersonId);
                // A detail whose salesperson is absent from the setup aborts the calculation.
                if (salesPerson == null) throw new Exception("Cannot find sales person with ID '" + salesPersonId + "'.");

                // Every detail for this salesperson is included here, across all invoices and
                // payments.
                var personDetails = details.Where(d => d.SalesPersonExternalId == salesPersonId).ToList();
                // Under IndividualTransactions pricing is already done per detail, so one total
                // per salesperson just sums the date-split figures, with unset values counted as
                // zero.
                if (setupData.Options.RateApplyTo == RateApplyToEnum.IndividualTransactions)
                {
                    var total = new CalculationTotal
                    {
                        SalesPersonExternalId = salesPersonId,
                        SalesPersonName = salesPerson.Name,
                        CommissionBracketId = 1,
                        SalesSplitCommissionBase = personDetails.Sum(d => d.CommissionBaseInBracketForDateSplit ?? 0),
                        SalesPersonRateTableDescription = salesPerson.RateTable.Description,
                        CommissionAmountVariable = personDetails.Sum(d => d.CommissionAmountVariable ?? 0),
                        CommissionAmountFixed = personDetails.Sum(d => d.CommissionAmountFixed ?? 0)
                    };
                    // The bracket range is left unset on this total, which is why the sort in
                    // Calculate treats it as described there.
                    totals.Add(total);
                }
                else
                {
                    // Details priced on a rate-override rule's table are totalled and priced on
                    // that table, and the others on the salesperson's own.
                    foreach (var rateDetails in personDetails.GroupBy(d => d.RateTableSmartRuleId))
                    {
                        // A null key means no rate override was applied. Otherwise the table is
                        // taken from the rule with that id and its entry for this salesperson,
                        // matching the table the details were built with.
                        var rateTable = rateDetails.Key == null ? salesPerson.RateTable
                            : setupData.SmartRules.First(r => r.Id == rateDetails.Key).RateOverrides.First(o => o.SalesPerson.Id == salesPerson.Id).RateTable;
                        // Rebuilds the salesperson's sales over these details, weighting each by its
                        // date-split percentage, so partial payments count only for the part paid.
                        // Example: 1,000 split sales paid at 40% adds 400.
                        var salesAmount = Math.Round(rateDetails.Sum(d => (d.SalesSplitSalesAmount * d.DateSplitPercentage / 100 ?? 0)), 6);
                        // Cost uses the same date-split weighting as sales, so both sides of the
                        // profit cover the same paid share.
                        var costAmount = Math.Round(rateDetails.Sum(d => (d.SalesSplitCostAmount * d.DateSplitPercentage / 100 ?? 0)), 6);
                        // Profit comes from the weighted amounts, not from the invoice-level
                        // profit.
                        var grossProfitAmount = salesAmount - costAmount;
                        // Zero when the weighted sales total zero, for instance when every apply is
                        // zero, as Invoice.ProfitPercentage does.
                        var grossProfitPercentage = salesAmount == 0 ? 0 : Math.Round(grossProfitAmount / salesAmount * 100, 6);
                        // Date-split bases are already prorated on the details, so they are summed
                        // without further weighting.
                        var commissionAmount = rateDetails.Sum(d => d.DateSplitCommissionBase);
                        // The selector is computed on the aggregated figures, which lets combined
                        // sales cross bracket limits that no single split reaches on its own.
                        var rateTableSelector = CalcUtilities.GetRateTableSelector(salesAmount, grossProfitAmount, grossProfitPercentage);
                        // Brackets are looked up once per table group, producing one total row per
                        // bracket returned.
                        var commissionBrackets = CalcUtilities.GetCommissionBrackets(rateTableSelector, rateTable);
                        foreach (var item in commissionBrackets)
                        {
                            // SalesSplitCommissionBase repeats the group's full base on every
                            // bracket row, so summing it across rows would count it more than
                            // once.
                            var total = new CalculationTotal
                            {
                                SalesPersonExternalId = salesPersonId,
                                SalesPersonName = salesPerson.Name,
                                SalesSplitCommissionBase = commissionAmount,
                                SalesPersonRateTableDescription = rateTable.Description,
                                CommissionBracketFrom = item.From,
                                CommissionBracketUpTo = item.UpTo,
                                CommissionBaseInBracket = item.CommissionBaseInBracket,
                                CommissionRate = item.CommissionRate,
                                CommissionAmountVariable = Math.Round(item.CommissionBaseInBracket * item.CommissionRate / 100, 2),
                                CommissionAmountFixed = item.CommissionAmountFixed
                            };
                            // One total is added per bracket, per rate-table group, per
                            // salesperson.
                            totals.Add(total);
                        }
                    }
                }
            }
            // Returned unsorted; Calculate orders it by salesperson and bracket start.
            return totals;
        }

        /// <summary>
        /// Copies the ten numbered smart-field value properties by name from invoice to detail,
        /// whether or not a slot has a selected field.
        /// </summary>
        private void CopySmartFieldValuesFromInvoice(CalculationDetail detail, Invoice invoice)
        {
            // Slots run from 1 to 10 inclusive, matching the ten slots filled in Calculate.
            for (int i = 1; i <= 10; i++)
            {
                // The same name is used on both types, so i = 7 reads and writes
                // "SmartFieldValue07".
                var propInvoiceName = $"SmartFieldValue{i:00}";
                var propDetailInfo = detail.GetType().GetProperty(propInvoiceName);
                var propInvoiceInfo = invoice.GetType().GetProperty(propInvoiceName);

                // The value read from the invoice property is assigned directly to the detail
                // property of the same name.
                propDetailInfo.SetValue(detail, propInvoiceInfo.GetValue(invoice));
            }
        }
    }
}
