/*
 * Settings record holding enum choices for how commission is based, paid and ranged, along with
 * default accounts and bill numbering state. Unmapped properties derive values from these
 * settings: a formatted bill number, the decimal precision and step for rate table ranges, and
 * flags for whether costs or payments are needed. Clone copies every setting except Id, so the
 * copy can be saved as a new row.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Model.Smart;

namespace Model.Setup;

public class Options
{
    public int Id { get; set; }
    public CommissionBaseEnum CommissionBase { get; set; }
    public CommissionPaidOnEnum CommissionPaidOn { get; set; }
    public RateTableRangeTypeEnum RateTableRangeType { get; set; }
    public RateTableRangeBaseEnum RateTableRangeBase { get; set; }
    public RateApplyToEnum RateApplyTo { get; set; }
    public SalesSplitPriorityEnum SalesSplitPriority { get; set; }
    public PaymentMethodEnum DefaultPaymentMethod { get; set; }

    [MaxLength(250)] public string DefaultLiabilityAccount { get; set; }
    [MaxLength(250)] public string DefaultEarningCode { get; set; }

    [MaxLength(12)] public string BillPrefix { get; set; }

    public int BillNextNumber { get; set; } = 1;

    public int BillNumericLength { get; set; } = 10;
    public RulesMatchingMethodEnum RulesMatchingMethod { get; set; }

    /// <summary>
    /// Pads BillNextNumber with zeros to BillNumericLength digits after the prefix, so prefix "B",
    /// length 5 and next number 42 give "B00042"; a number with more digits than the length is not
    /// cut.
    /// </summary>
    [NotMapped] public string GeneratedBillNumber => BillPrefix + string.Format($@"{{0:{new string('0', BillNumericLength)}}}", BillNextNumber);

    /// <summary>
    /// Profit-percentage ranges use 6 decimals; every other range base uses 2.
    /// </summary>
    [NotMapped] public int RangePrecision => RateTableRangeBase == RateTableRangeBaseEnum.ProfitPercentage ? 6 : 2;

    /// <summary>
    /// Smallest step between rate table ranges: precision 2 gives 0.01 and precision 6 gives
    /// 0.000001.
    /// </summary>
    [NotMapped] public decimal RangeIncrement => (decimal)Math.Round(1 / Math.Pow(10, RangePrecision), RangePrecision);

    /// <summary>
    /// Set when commission is based on profit amount, or when ranges are measured on profit
    /// percentage or profit amount.
    /// </summary>
    [NotMapped] public bool CostsRequired => CommissionBase == CommissionBaseEnum.ProfitAmount || RateTableRangeBase == RateTableRangeBaseEnum.ProfitPercentage || RateTableRangeBase == RateTableRangeBaseEnum.ProfitAmount;

    /// <summary>
    /// Set when commission is paid on the payment date or on the payment apply date.
    /// </summary>
    [NotMapped] public bool PaymentsRequire => CommissionPaidOn == CommissionPaidOnEnum.PaymentApplyDate || CommissionPaidOn == CommissionPaidOnEnum.PaymentDate;

    public Options Clone()
    {
        var c = new Options();
        c.CommissionBase = CommissionBase;
        c.CommissionPaidOn = CommissionPaidOn;
        c.RateTableRangeType = RateTableRangeType;
        c.RateTableRangeBase = RateTableRangeBase;
        c.RateApplyTo = RateApplyTo;
        c.SalesSplitPriority = SalesSplitPriority;
        c.DefaultPaymentMethod = DefaultPaymentMethod;
        c.DefaultLiabilityAccount = DefaultLiabilityAccount;
        c.DefaultEarningCode = DefaultEarningCode;
        c.BillPrefix = BillPrefix;
        c.BillNextNumber = BillNextNumber;
        c.BillNumericLength = BillNumericLength;
        c.RulesMatchingMethod = RulesMatchingMethod;
        return c;
    }
}
