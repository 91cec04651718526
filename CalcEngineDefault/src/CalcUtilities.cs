/*
 * Helpers that turn an invoice's amounts into commission inputs, all driven by the options in the
 * static SetupData. A caller picks the value that selects a rate-table range, works out the amount
 * to be commissioned, splits that selector into commission brackets, and finds the sales splits
 * for an invoice. SetupData must be assigned before any method runs, since every branch reads
 * Options from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using Model.Setup;

namespace CalcEngineDefault;

internal static class CalcUtilities
{
    public static SetupData SetupData;

    public static Options Options => SetupData.Options;

    public static List<CommissionBracket> GetCommissionBrackets(decimal rateTableRangeSelector, RateTable rateTable)
    {
        var result = new List<CommissionBracket>();
        var selector = Math.Abs(rateTableRangeSelector);

        // Cumulative mode yields at most one bracket from zero, using the first detail whose
        // From..UpTo holds the selector; if no detail matches, the list stays empty.
        if (Options.RateTableRangeType == RateTableRangeTypeEnum.Cumulative) {
            var applicableRange = rateTable.Details.FirstOrDefault(d => d.From <= selector && d.UpTo >= selector);

            if (applicableRange != null) {
                result.Add(new CommissionBracket
                {
                    CommissionBaseInBracket = selector,
                    From = 0,
                    UpTo = applicableRange.UpTo,
                    CommissionAmountFixed = applicableRange.Amount,
                    CommissionRate = applicableRange.Rate
                });
            }
        } else {
            // Tiered mode walks the details in order, and each takes up to its width beyond the
            // previous UpTo. For a selector of 150 with tiers up to 100 and 200, the brackets get
            // 100 and 50.
            var balance = selector;
            decimal prevTo = 0;

            foreach (var detail in rateTable.Details) {
                if (balance <= 0) {
                    break;
                }
                var bracketAmount = Math.Min(balance, detail.UpTo - prevTo);

                // A detail with no rate and no fixed amount still uses up balance but adds no
                // bracket.
                if (detail.Rate > 0 || detail.Amount > 0) {
                    result.Add(new CommissionBracket()
                    {
                        CommissionBaseInBracket = bracketAmount,
                        From = detail.From,
                        UpTo = detail.UpTo,
                        CommissionAmountFixed = detail.Amount,
                        CommissionRate = detail.Rate
                    });
                }
                prevTo = detail.UpTo;
                balance -= bracketAmount;
            }
        }

        // A negative selector restores the sign on each bracket's fixed amount and base, while the
        // rate stays as in the table.
        if (rateTableRangeSelector < 0) result.ForEach(b =>
        {
            b.CommissionAmountFixed *= -1;
            b.CommissionBaseInBracket *= -1;
        });

        return result;
    }

    /// <summary>
    /// Any range base other than sales or profit amount falls back to the profit percentage.
    /// </summary>
    public static decimal GetRateTableSelector(decimal salesAmountWithoutTaxes, decimal profitAmount, decimal profitPercentage) =>
        SetupData.Options.RateTableRangeBase == RateTableRangeBaseEnum.SalesAmount ? salesAmountWithoutTaxes :
        SetupData.Options.RateTableRangeBase == RateTableRangeBaseEnum.ProfitAmount ? profitAmount : profitPercentage;

    public static decimal GetCommissionBase(decimal salesAmountWithTaxes, decimal salesAmountWithoutTaxes, decimal profitAmount, decimal dueAmountOrPaymentAmount)
    {
        if (Options.CommissionPaidOn == CommissionPaidOnEnum.InvoiceDate)
        {
            return Options.CommissionBase == CommissionBaseEnum.SalesAmount ? salesAmountWithoutTaxes : profitAmount;
        }
        else if (Options.CommissionPaidOn == CommissionPaidOnEnum.InvoiceDueDate ||
            Options.CommissionPaidOn == CommissionPaidOnEnum.PaymentDate ||
            Options.CommissionPaidOn == CommissionPaidOnEnum.PaymentApplyDate)
        {
            // This scales a paid gross amount to net. Net 100 and gross 120 give 0.8333, so a 60
            // payment gives a 50 base; zero gross sales give a zero base.
            if (salesAmountWithTaxes == 0)
                return 0;
            var taxRatio = salesAmountWithoutTaxes / salesAmountWithTaxes;

            // A profit base is scaled by the paid share of gross sales, so profit 30, gross 120
            // and payment 60 give 15.
            return Options.CommissionBase == CommissionBaseEnum.SalesAmount ?
                dueAmountOrPaymentAmount * taxRatio : profitAmount * dueAmountOrPaymentAmount / salesAmountWithTaxes;
        }
        else
        {
            throw new ArgumentException("Given value of CommissionPaidOn is not supported.");
        }
    }

    public static List<ISalesSplit> GetSalesSplit(Model.ERP.Invoice invoice)
    {
        var result = new List<ISalesSplit>();

        // Invoice splits win here, and customer splits are used only when the invoice has none; a
        // priority matching no branch returns an empty list.
        if (Options.SalesSplitPriority == SalesSplitPriorityEnum.InvoiceThanCustomer) {
            result = invoice.SalesSplits.Count == 0 ? invoice.Customer.SalesSplits.Cast<ISalesSplit>().ToList() : invoice.SalesSplits.Cast<ISalesSplit>().ToList();
        } else if (Options.SalesSplitPriority == SalesSplitPriorityEnum.OnlyCustomer) {
            result = invoice.Customer.SalesSplits.Cast<ISalesSplit>().ToList();
        }
        else if (Options.SalesSplitPriority == SalesSplitPriorityEnum.OnlyInvoice) {
            result = invoice.SalesSplits.Cast<ISalesSplit>().ToList();
        }

        return result;
    }


}
