/*
 * A chosen smart field. GetSelectedFields returns the chosen fields sorted by location id and then
 * by field id.
 */
namespace Model.Smart;

public class SmartFieldSelection
{
    public int Id { get; set; }
    public SmartField SmartField { get; set; }

    public string SelectionText => SmartField.SelectionText;
}

public static class SmartFieldSelectionExtensions
{
    public static List<SmartField> GetSelectedFields(this IEnumerable<SmartFieldSelection> smartFieldSelections)
    {
        return smartFieldSelections.Select(s => s.SmartField).OrderBy(f => f.SmartFieldLocationId).ThenBy(f => f.Id).ToList();
    }
}
