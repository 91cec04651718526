/*
 * Per sales person summary row of a calculation. It holds the bracket, the commission base and the
 * amounts due, along with the state of posting it to the ERP, the posting user and time, and the
 * document id that was created. New rows start as Pending with the Default payment method, because
 * those are the zero values of their enums.
 */
using System.ComponentModel.DataAnnotations;
using Model.Setup;

namespace Model.Report;

public class CalculationTotal
{
    public int Id { get; set; }
    public int CalculationId { get; set; }

    [MaxLength(60)]
    public string? SalesPersonExternalId { get; set; }
    [MaxLength(60)]
    public string? SalesPersonName { get; set; }
    public decimal SalesSplitCommissionBase { get; set; }
    [MaxLength(60)]
    public string? SalesPersonRateTableDescription { get; set; }

    public decimal? CommissionBracketFrom { get; set; }
    public int CommissionBracketId { get; set; }
    public decimal? CommissionBracketUpTo { get; set; }
    public decimal? CommissionBaseInBracket { get; set; }
    public decimal? CommissionRate { get; set; }
    public decimal CommissionAmountVariable { get; set; }
    public decimal CommissionAmountFixed { get; set; }
    /// <summary>
    /// Both parts are non-nullable, so unlike the detail row this sum is never null. Anything
    /// assigned to it is discarded.
    /// </summary>
    public decimal CommissionAmountDue
    {
        get => CommissionAmountVariable + CommissionAmountFixed;
        // ReSharper disable once ValueParameterNotUsed
        set { }
    }

    public PostingStatusEnum PostingStatus { get; set; }
    public string? ErrorMessages { get; set; }
    public PaymentMethodEnum PaymentMethod { get; set; }

    [MaxLength(255)]
    public string? PostedBy { get; set; }
    public DateTime? PostedOnUtc { get; set; }
    /// <summary>
    /// Null until PostedOnUtc is set.
    /// </summary>
    public DateTime? PostedOnLocal => PostedOnUtc?.ToLocalTime();
    
    [MaxLength(60)]
    public string? ErpDocumentId { get; set; }
    public DateTime? ErpDocumentDate { get; set; }
}
