/*
 * Comparison operators a smart condition can use, each with a readable Description label. Members
 * are numbered from zero in declared order, so reordering them changes their numeric values.
 */
using System.ComponentModel;

namespace Model.Smart;

public enum SmartComparisonEnum
{
    [Description("Is Null")]
    IsNull,

    [Description("Greater Than")]
    GreaterThan,

    [Description("Greater Than Or Equal")]
    GreaterThanOrEqual,

    [Description("Smaller Than")]
    SmallerThan,

    [Description("Smaller Than Or Equal")]
    SmallerThanOrEqual,

    [Description("Equal")]
    Equal,

    [Description("Not Equal")]
    NotEqual,

    [Description("Between")]
    Between,

    [Description("Starts with")]
    StartsWith,

    [Description("Contains")]
    Contains
}
