/*
 * Whether rule matching stops at the first match or checks every rule.
 */
using System.ComponentModel;

namespace Model.Setup;

public enum RulesMatchingMethodEnum
{
    [Description("Stop After First Match")]
    StopAfterFirstMatch = 0,

    [Description("Evaluate All Rules")]
    EvaluateAllRules
}
