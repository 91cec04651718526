/*
 * Stores one commission calculation run and its results. It keeps the date range and an optional
 * filter range on sales person external ids. It also records the commission settings used, as
 * setup enums, and up to ten smart field definitions. Details and Totals hold the result rows.
 * NumberOfSalesPersons and TotalDue are plain stored fields, so UpdateTotals must be called after
 * Totals is filled or changed, or they go stale.
 */
using Helpers;
using Model.Smart;
using System.ComponentModel.DataAnnotations;
using Model.Setup;

namespace Model.Report;

public class Calculation
{
    public int Id { get; set; }

    [MaxLength(250)]
    public string Description { get; set; }

    [Required]
    public DateTime DateFrom { get; set; }

    [Required]
    public DateTime DateTo { get; set; }

    public bool FilterBySalesPerson { get; set; }

    [MaxLength(60)]
    public string? SalesPersonExternalIdFrom { get; set; }

    [MaxLength(60)]
    public string? SalesPersonExternalIdTo { get; set; }

    public int NumberOfSalesPersons { get; set; }

    public decimal TotalDue { get; set; }

    [Required]
    [MaxLength(255)]
    public string CreatedBy { get; set; }

    public DateTime CreatedOnUtc { get; set; }
    /// <summary>
    /// ToLocalTime uses the machine's time zone and treats a value whose Kind is Unspecified as
    /// UTC.
    /// </summary>
    public DateTime CreatedOnLocal => CreatedOnUtc.ToLocalTime();

    public CommissionBaseEnum CommissionBase { get; set; }
    public CommissionPaidOnEnum CommissionPaidOn { get; set; }
    public RateTableRangeTypeEnum RateTableRangeType { get; set; }
    public RateTableRangeBaseEnum RateTableRangeBase { get; set; }
    public RateApplyToEnum RateApplyTo { get; set; }
    public SalesSplitPriorityEnum SalesSplitPriority { get; set; }
    public CalculationStatusEnum Status { get; set; }
    /// <summary>
    /// Read-only text for Status, computed again on each access.
    /// </summary>
    public string StatusString => EnumHelper.GetDescription(Status);
    
    /// <summary>
    /// The codes, data types and ids below form ten numbered slots. All of them are nullable, so an
    /// unused slot simply stays null.
    /// </summary>
    [MaxLength(60)]
    public string? SmartFieldCode01 { get; set; }

    [MaxLength(60)]
    public string? SmartFieldCode02 { get; set; }

    [MaxLength(60)]
    public string? SmartFieldCode03 { get; set; }

    [MaxLength(60)]
    public string? SmartFieldCode04 { get; set; }

    [MaxLength(60)]
    public string? SmartFieldCode05 { get; set; }

    [MaxLength(60)]
    public string? SmartFieldCode06 { get; set; }

    [MaxLength(60)]
    public string? SmartFieldCode07 { get; set; }

    [MaxLength(60)]
    public string? SmartFieldCode08 { get; set; }

    [MaxLength(60)]
    public string? SmartFieldCode09 { get; set; }

    [MaxLength(60)]
    public string? SmartFieldCode10 { get; set; }

    public SmartFieldDataTypeEnum? SmartFieldDataType01 { get; set; }
    public SmartFieldDataTypeEnum? SmartFieldDataType02 { get; set; }
    public SmartFieldDataTypeEnum? SmartFieldDataType03 { get; set; }
    public SmartFieldDataTypeEnum? SmartFieldDataType04 { get; set; }
    public SmartFieldDataTypeEnum? SmartFieldDataType05 { get; set; }
    public SmartFieldDataTypeEnum? SmartFieldDataType06 { get; set; }
    public SmartFieldDataTypeEnum? SmartFieldDataType07 { get; set; }
    public SmartFieldDataTypeEnum? SmartFieldDataType08 { get; set; }
    public SmartFieldDataTypeEnum? SmartFieldDataType09 { get; set; }
    public SmartFieldDataTypeEnum? SmartFieldDataType10 { get; set; }
    
    public int? SmartFieldId01 { get; set; }
    public int? SmartFieldId02 { get; set; }
    public int? SmartFieldId03 { get; set; }
    public int? SmartFieldId04 { get; set; }
    public int? SmartFieldId05 { get; set; }
    public int? SmartFieldId06 { get; set; }
    public int? SmartFieldId07 { get; set; }
    public int? SmartFieldId08 { get; set; }
    public int? SmartFieldId09 { get; set; }
    public int? SmartFieldId10 { get; set; }

    public List<CalculationDetail> Details { get; set; } = [];
    public List<CalculationTotal> Totals { get; set; } = [];
}

public static class CalculationExtensions
{
    /// <summary>
    /// Counts distinct SalesPersonExternalId values, so a sales person with several total rows
    /// counts once. Example: ids A, A and B give 2, and null ids together count as one value.
    /// TotalDue adds each row's CommissionAmountDue, so rows of (10 + 5) and (20 + 0) give 35.
    /// Empty Totals give 0 and 0.
    /// </summary>
    public static void UpdateTotals(this Calculation calculation)
    {
        calculation.NumberOfSalesPersons = calculation.Totals.Select(s => s.SalesPersonExternalId).Distinct().Count();
        calculation.TotalDue = calculation.Totals.Sum(t => t.CommissionAmountDue);
    }
}
