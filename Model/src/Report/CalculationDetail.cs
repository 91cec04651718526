/*
 * One result row of a calculation, linked by CalculationId. It copies the invoice's customer, text
 * fields, amounts and smart field values. It records the smart rules that chose the sales split
 * and the rate table, and the sales person's split share, date split and commission bracket.
 * Ending with the commission amounts, it works as a traceable breakdown. All profit figures are
 * recomputed from the stored amounts on read.
 */
using System.ComponentModel.DataAnnotations;

namespace Model.Report;

public class CalculationDetail
{
    public int Id { get; set; }
    public int CalculationId { get; set; }

    /// <summary>
    /// MaxLength caps these text copies at 60 characters, so longer source values must be cut
    /// before they are saved.
    /// </summary>
    [MaxLength(60)]
    public string? CustomerExternalId { get; set; }
    [MaxLength(60)]
    public string? CustomerName { get; set; }

    [MaxLength(60)]
    public string? InvoiceNo { get; set; }
    public DateTime InvoiceDate { get; set; }
    [MaxLength(60)]
    public string? Description { get; set; }
    [MaxLength(60)]
    public string? Reference { get; set; }
    [MaxLength(60)]
    public string? Comments { get; set; }
    [MaxLength(60)]
    public string? OrderNo { get; set; }
    [MaxLength(60)]
    public string? PONo { get; set; }

    public decimal InvoiceAmount { get; set; }
    public decimal InvoiceAmountNoTaxes { get; set; }
    public decimal InvoiceCostAmount { get; set; }
    public decimal InvoiceProfitAmount => InvoiceAmountNoTaxes - InvoiceCostAmount;
    /// <summary>
    /// Same formula as Invoice.ProfitPercentage. The zero guard returns 0 when there is no sales
    /// amount without taxes.
    /// </summary>
    public decimal InvoiceProfitPercentage => InvoiceAmountNoTaxes == 0 ? 0 : Math.Round(InvoiceProfitAmount / InvoiceAmountNoTaxes * 100m, 6);

    public decimal InvoiceCommissionBase { get; set; }
    
    [MaxLength(60)]
    public string? SmartFieldValue01 { get; set; }
    [MaxLength(60)]
    public string? SmartFieldValue02 { get; set; }
    [MaxLength(60)]
    public string? SmartFieldValue03 { get; set; }
    [MaxLength(60)]
    public string? SmartFieldValue04 { get; set; }
    [MaxLength(60)]
    public string? SmartFieldValue05 { get; set; }
    [MaxLength(60)]
    public string? SmartFieldValue06 { get; set; }
    [MaxLength(60)]
    public string? SmartFieldValue07 { get; set; }
    [MaxLength(60)]
    public string? SmartFieldValue08 { get; set; }
    [MaxLength(60)]
    public string? SmartFieldValue09 { get; set; }
    [MaxLength(60)]
    public string? SmartFieldValue10 { get; set; }

    public int? SalesSplitSmartRuleId { get; set; }
    /// <summary>
    /// Smart rule codes have a tighter 24-character limit than the other text fields.
    /// </summary>
    [MaxLength(24)]
    public string? SalesSplitSmartRuleCode { get; set; }
    
    public int? RateTableSmartRuleId { get; set; }
    [MaxLength(24)]
    public string? RateTableSmartRuleCode { get; set; }

    [MaxLength(60)]
    public string? SalesPersonExternalId { get; set; }
    [MaxLength(60)]
    public string? SalesPersonName { get; set; }
    [MaxLength(60)]
    public string? SalesPersonRateTableDescription { get; set; }

    public decimal SalesSplitPercentage { get; set; }
    public decimal SalesSplitSalesAmount { get; set; }
    public decimal SalesSplitCostAmount { get; set; }
    public decimal SalesSplitProfitAmount => SalesSplitSalesAmount - SalesSplitCostAmount;
    /// <summary>
    /// Profit percentage for this sales person's share alone, rounded to 6 decimals, and 0 when the
    /// split sales amount is zero.
    /// </summary>
    public decimal SalesSplitProfitPercentage => SalesSplitSalesAmount == 0 ? 0 : Math.Round(SalesSplitProfitAmount / SalesSplitSalesAmount * 100m, 6);
    public decimal SalesSplitCommissionBase { get; set; }

    public decimal SalesPersonRateTableRangeSelector { get; set; }

    [MaxLength(60)]
    public string? DateSplitBy { get; set; }
    public int DateSplitId { get; set; }
    public DateTime? DateSplitDate { get; set; }
    [MaxLength(60)]
    public string? DateSplitDocumentNo { get; set; }
    public decimal? DateSplitAmount { get; set; }
    public decimal? DateSplitPercentage { get; set; }
    public decimal DateSplitCommissionBase { get; set; }
    
    public int CommissionBracketId { get; set; }
    public decimal? CommissionBracketFrom { get; set; }
    public decimal? CommissionBracketUpTo { get; set; }
    public decimal? CommissionBaseInBracket { get; set; }
    public decimal? CommissionBaseInBracketForDateSplit { get; set; }
    public decimal? CommissionRate { get; set; }
    public decimal? CommissionAmountVariable { get; set; }
    public decimal? CommissionAmountFixed { get; set; }
    /// <summary>
    /// Nullable addition: if either part is null, the result is null. Example: 12.5 + null gives
    /// null, not 12.5. The empty setter discards any value assigned, so the getter always
    /// recomputes the total from its two parts.
    /// </summary>
    public decimal? CommissionAmountDue
    {
        get => CommissionAmountVariable + CommissionAmountFixed;
        set { }
    }
}
