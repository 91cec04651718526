namespace ZENVIVO.Accpac;

internal static partial class AccpacFieldsExtensions
{
    /// <summary>
    /// Sets a field through the view's checks. A date goes in as a Sage date, a yes/no as 1/0 and an enum as its
    /// number.
    /// </summary>
    public static void SetFieldValue(this AccpacCOMAPI.AccpacView view, string fieldName, object value)
    {
        view.Fields[fieldName].set_Value(ToAccpacValue(value));
    }

    /// <summary>
    /// A null value is skipped, so the field keeps what the view holds.
    /// </summary>
    public static void SetFieldIfValueNotNull(this AccpacCOMAPI.AccpacView view, string fieldName, object value)
    {
        if (value != null)
            view.SetFieldValue(fieldName, value);
    }

    public static void SetFieldIfValueNotNull(this AccpacCOMAPI.AccpacView view, int fieldIndex, object value)
    {
        if (value != null)
            view.Fields.FieldByID[fieldIndex].set_Value(ToAccpacValue(value));
    }

    private static object ToAccpacValue(object value)
    {
        return value switch
        {
            DateTime date => AccpacUtility.DateToAccpacDate(date),
            bool yes => yes ? 1 : 0,
            Enum number => Convert.ToInt32(number),
            _ => value
        };
    }
}
