/*
 * Reads and writes rows of an optional-field view, where each row is keyed by OPTFIELD. The row's
 * VALINDEX value gives the field ID of the column that actually holds the value. Writes put the
 * key, try Read, then either update the found row or create and insert a new one. Reads either
 * browse for one name and take the first match, or browse every row into OptionalFieldValue pairs.
 * The caller must pass a view opened on such an optional-field table.
 */
namespace ZENVIVO.Accpac;

internal static class AccpacOptionalFieldsExtensions
{
    /// <summary>
    /// Upserts one optional field. VALINDEX is looked up only after OPTFIELD is set on the current
    /// or new record, because the value column depends on which optional field is loaded.
    /// </summary>
    public static void UpdateOneOptionalField<T>(this AccpacCOMAPI.AccpacView view, string fieldName, T value)
    {
        // A to P optional field (the VALNCHAR, VALNINT, etc. fields in the AR Customer Optional Fields View 03255)
        view.PutWithoutVerification("OPTFIELD", fieldName);
        
        if (view.Read())    // found existing record
        {
            // VALINDEX gives a field ID rather than a name, so the value is written through the
            // int-indexed overload.
            view.SetFieldIfValueNotNull(view.GetFieldValue<int>("VALINDEX"), value);   // update
            view.Update();
        }
        else    // create new
        {
            // NOINSERT creates a blank record in memory only, and the Insert below stores it.
            // OPTFIELD has to be put again because RecordCreate starts a fresh record.
            view.RecordCreate(AccpacCOMAPI.tagViewRecordCreateEnum.VIEW_RECORD_CREATE_NOINSERT);
            view.SetFieldIfValueNotNull("OPTFIELD", fieldName);
            view.SetFieldIfValueNotNull(view.GetFieldValue<int>("VALINDEX"), value);
            view.Insert();
        }
    }

    public static void UpdateOneOptionalField(this AccpacCOMAPI.AccpacView view, string fieldName, object value)
    {
        view.PutWithoutVerification("OPTFIELD", fieldName);

        if (view.Read())    // found existing opt field
        {
            int valueFieldIndex = view.GetFieldValue<int>("VALINDEX");
            view.SetFieldIfValueNotNull(valueFieldIndex, value);
            view.Update();
        }
        else    // opt field not found, make new one
        {
            view.RecordCreate(AccpacCOMAPI.tagViewRecordCreateEnum.VIEW_RECORD_CREATE_NOINSERT);
            view.SetFieldIfValueNotNull("OPTFIELD", fieldName);
            int valueFieldIndex = view.GetFieldValue<int>("VALINDEX");
            view.SetFieldIfValueNotNull(valueFieldIndex, value);
            view.Insert();
        }
    }

    /// <summary>
    /// Optional fields are written one at a time in sequence order. Because Value is typed object,
    /// the non-generic overload is chosen. An empty sequence writes nothing.
    /// </summary>
    public static void UpdateOptionalFields(this AccpacCOMAPI.AccpacView view, IEnumerable<OptionalFieldValue> optionalFields)
    {
        foreach (OptionalFieldValue optionalField in optionalFields)
        {
            view.UpdateOneOptionalField(optionalField.FieldName, optionalField.Value);
        }
    }

    public static T GetOneOptionalFieldValue<T>(this AccpacCOMAPI.AccpacView view, string fieldName)
    {
        view.Init();

        // Only the first row fetched by the ascending browse is used. If nothing matches,
        // default(T) is returned, for example 0 for int or null for a reference type.
        view.Browse($"OPTFIELD = \"{fieldName}\"", true);

        if (view.Fetch())
        {
            return view.GetFieldValue<T>(view.GetFieldValue<int>("VALINDEX"));
        }
        else
        {
            return default;
        }
    }
    public static object GetOneOptionalFieldValue(this AccpacCOMAPI.AccpacView view, string fieldName)
    {
        view.Init();

        view.Browse($"OPTFIELD = \"{fieldName}\"", true);

        if (view.Fetch())
        {
            int valueFieldIndex = view.GetFieldValue<int>("VALINDEX");
            return view.GetFieldValue<object>(valueFieldIndex);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Collects every row the browse returns into a new list, in ascending order.
    /// </summary>
    public static List<OptionalFieldValue> GetOptionalFieldValues(this AccpacCOMAPI.AccpacView view)
    {
        List<OptionalFieldValue> optionalFields = new List<OptionalFieldValue>();

        view.Browse("", true);

        while (view.Fetch())
        {
            optionalFields.Add(view.OptionalFieldFromView());
        }
        return optionalFields;
    }

    public static OptionalFieldValue OptionalFieldFromView(this AccpacCOMAPI.AccpacView view)
    {
        // The value column differs per row, so VALINDEX is read first for each fetched record.
        // Both values are dynamic, so the constructor call is bound at runtime.
        int valueFieldIndex = view.GetFieldValue<int>("VALINDEX");
        OptionalFieldValue field = new OptionalFieldValue(
            view.GetFieldValue("OPTFIELD"),
            view.GetFieldValue(valueFieldIndex));
        return field;
    }
}
