/*
 * Holds one payroll timecard header and its detail lines. EmployeeNo, TimecardNo and PeriodEndDate
 * are the fields used to look it up.
 */
namespace ZENVIVO.Accpac.Payroll.Timecard;

internal class PayrollTimecardHeader
{
    public string EmployeeNo { get; set; } = null!;          // (0031:500)

    public string TimecardNo { get; set; } = null!;          // (0031:1000)
    public bool? ReuseTimecard { get; set; }   // (0031:2000)
    public DateTime? PeriodEndDate { get; set; } // (0031:3000)
    public string? Description { get; set; }     // (0031:4000)
    public int? TimesLate { get; set; }        // (0031:5000)
    public bool? Active { get; set; }           // (0031:6000)
    public bool? PrintSeparateCheck { get; set; } // (0031:7000)
    public bool? OvertimeOverride { get; set; }   // (0031:8000)

    /// <summary>
    /// Starts as an empty list, so the controller's loops run zero times for a header with no
    /// lines.
    /// </summary>
    public List<PayrollTimecardDetail> Details { get; set; } = new List<PayrollTimecardDetail>();
}
