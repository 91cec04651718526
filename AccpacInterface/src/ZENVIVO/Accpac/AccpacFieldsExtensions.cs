/*
 * Extension helpers for reading and writing single fields on an AccpacView by name or by field ID.
 * Writes go through the field object, or through SetFieldIfValueNotNull once the field is known to
 * be editable. Reads return the raw field value, either cast to a requested type or left dynamic.
 */
namespace ZENVIVO.Accpac;

internal static partial class AccpacFieldsExtensions
{
    public static void PutWithoutVerification(this AccpacCOMAPI.AccpacView view, string fieldName, object value)
    {
        view.Fields[fieldName].PutWithoutVerification(value);
    }

    /// <summary>
    /// The FLD_EDITABLE flag is checked on the field's attributes before anything is written, so a
    /// read-only field is skipped silently rather than raising an error.
    /// </summary>
    public static void SetFieldIfEditable(this AccpacCOMAPI.AccpacView view, string fieldName, object value)
    {
        AccpacCOMAPI.AccpacViewField field = view.Fields[fieldName];

        if (field.Attributes.HasFlag(AccpacCOMAPI.tagFieldAttributeEnum.FLD_EDITABLE))
        {
            view.SetFieldIfValueNotNull(fieldName, value);
        }
    }

    /// <summary>
    /// The value is cast directly from the field's boxed object, so T must match the stored type
    /// exactly or the cast throws InvalidCastException.
    /// </summary>
    public static T GetFieldValue<T>(this AccpacCOMAPI.AccpacView view, string fieldName)
    {
        return (T)view.Fields[fieldName].Value;
    }

    public static T GetFieldValue<T>(this AccpacCOMAPI.AccpacView view, int fieldIndex)
    {
        return (T)view.Fields.FieldByID[fieldIndex].Value;
    }

    public static dynamic GetFieldValue(this AccpacCOMAPI.AccpacView view, string fieldName)
    {
        return view.Fields[fieldName].Value;
    }
    public static dynamic GetFieldValue(this AccpacCOMAPI.AccpacView view, int fieldIndex)
    {
        return view.Fields.FieldByID[fieldIndex].Value;
    }

    /// <summary>
    /// The field is read as a decimal and handed to AccpacUtility.AccpacDateToDate for conversion.
    /// </summary>
    public static DateTime? GetDateValue(this AccpacCOMAPI.AccpacView view, string fieldName)
    {
        return AccpacUtility.AccpacDateToDate(view.GetFieldValue<decimal>(fieldName));
    }
}
