/*
 * A plain name and value pair for one optional field; the parameterless constructor leaves both
 * null.
 */
namespace ZENVIVO.Accpac;

internal class OptionalFieldValue
{
    public OptionalFieldValue(string fieldName, object value)
    {
        FieldName = fieldName;
        Value = value;
    }

    public OptionalFieldValue() { }

    public string FieldName { get; set; }
    public object Value { get; set; }
}
