using System.ComponentModel;

namespace Model.Report;

/// <summary>
/// Lifecycle of a run. PartiallyPosted means only some total rows have been posted.
/// </summary>
public enum CalculationStatusEnum
{
    Draft,
    Final,
    [Description("Partially Posted")]
    PartiallyPosted,
    Posted,
}
