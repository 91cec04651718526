/*
 * Rate table range type. Progressive is the zero default value.
 */
namespace Model.Setup;

public enum RateTableRangeTypeEnum
{
    Progressive,
    Cumulative
}
