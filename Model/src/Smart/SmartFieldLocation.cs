/*
 * Named group of smart fields whose Description appears before each field's in SelectionText.
 */
using System.ComponentModel.DataAnnotations;

namespace Model.Smart;

public class SmartFieldLocation
{
    public int Id { get; set; }
    [Required, MaxLength(60)] public string Description { get; set; }

    public List<SmartField> Fields { get; set; } = [];
}
