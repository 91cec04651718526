/*
 * Holds one detail line of a payroll timecard. Callers in the controller fill or read it field by
 * field, and most value properties are nullable.
 */
namespace ZENVIVO.Accpac.Payroll.Timecard;

internal class PayrollTimecardDetail
{
    public int LineNum { get; set; }          // (0032:1000)

    /// <summary>
    /// null! only silences the nullable warning, so a new instance still holds null here until it
    /// is set.
    /// </summary>
    public string EarnDed { get; set; } = null!;          // (0032:2000)

    public DateTime? Date { get; set; }       // (0032:3000)
    public int? StartTime { get; set; }        // (0032:4000)
    public int? StopTime { get; set; }         // (0032:5000)
    public decimal? Hours { get; set; }        // (0032:6000)
    public decimal? RateAmtPct { get; set; }   // (0032:7000)
    public string DistCode { get; set; }      // (0032:9000)
    public string RegularExpenseAccount { get; set; }    // (0032:10000)
    public string OvertimeSchedule { get; set; }   // (0032:11000)
    public string ShiftSchedule { get; set; }      // (0032:12000)
    public int? DaysWorked { get; set; }       // (0032:13000)
    public string WorkClassificationCode { get; set; }   // (0032:14000)
}
