/*
 * Whether a smart field is standard or custom, with fixed values.
 */
namespace Model.Smart;

public enum SmartFieldTypeEnum
{
    Standard = 0,
    Custom = 1
}
