/*
 * Describes a field that rules can test: its code, description, source table and column, an
 * optional condition, its type and data type, and the location it is grouped under. SelectionText
 * joins the location and field descriptions. Clone copies the descriptive settings but not Id or
 * location, so the copy needs a location before saving.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Model.Smart;

[Table("SmartFields")]
public class SmartField
{
    public int Id { get; set; }
    [Required, MaxLength(60)] public string Code { get; set; }
    [Required, MaxLength(60)] public string Description { get; set; }
    [Required, MaxLength(60)] public string Table { get; set; }
    [Required, MaxLength(60)] public string Field { get; set; }
    [MaxLength(60)] public string Condition { get; set; }
    public SmartFieldTypeEnum FieldType { get; set; }
    public SmartFieldDataTypeEnum DataType { get; set; }

    public bool Inactive { get; set; }

    public int SmartFieldLocationId { get; set; }
    public SmartFieldLocation Location { get; set; }

    /// <summary>
    /// Location must be loaded, or reading this throws.
    /// </summary>
    public string SelectionText => Location.Description + " : " + Description;

    public SmartField Clone()
    {
        return new SmartField
        {
            Code = Code,
            Description = Description,
            Table = Table,
            Field = Field,
            Condition = Condition,
            FieldType = FieldType,
            DataType = DataType,
            Inactive = Inactive
        };
    }

    /// <summary>
    /// when getting the condition setting as join string
    /// this returns the correct table alias
    /// </summary>
    /// <returns></returns>
    public string GetTableAlias()
    {
        // With no Condition, the table name is the alias; with one, Code is the alias, or an empty
        // string when Code is null.
        return string.IsNullOrWhiteSpace(Condition) ? Table : Code ?? "";
    }
}
