/*
 * Plain data holder for a payroll type string and a version string.
 */
using System;

namespace Accpac.Payroll
{
    public class PayrollInfo
    {
        public string PayrollType { get; set; }
        public string Version { get; set; }
    }
}
