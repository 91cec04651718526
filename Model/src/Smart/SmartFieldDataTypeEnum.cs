/*
 * Data type of a smart field, with fixed numeric values.
 */
namespace Model.Smart;

public enum SmartFieldDataTypeEnum
{
    Text = 0,
    Number = 1,
    Boolean = 2,
    Date = 3
}
