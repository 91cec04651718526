/*
 * How a total is paid. Bill is labelled "AP Invoice".
 */
using System.ComponentModel;

namespace Model.Setup;

public enum PaymentMethodEnum
{
    Default,

    [Description("AP Invoice")]
    Bill,

    [Description("Payroll Timecard")]
    Timecard
}
