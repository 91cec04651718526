/*
 * A condition compares an incoming text value with Value1, or with Value1 and Value2 for Between,
 * using Comparison. Both values are stored as text, and the typed properties parse and format them
 * by the field's data type. Value1Bind and Value2Bind choose the typed view for binding. Evaluate
 * converts the incoming text to the field's data type and then dispatches to the typed overload.
 * Dates on both sides are eight-digit year, month, day text.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Helpers;

namespace Model.Smart;

[Table("SmartConditions")]
public class SmartCondition
{
    public int? SmartRuleId { get; set; }
    public int Id { get; set; }
    public SmartField Field { get; set; }
    public int FieldId { get; set; }
    public SmartComparisonEnum Comparison { get; set; }

    [MaxLength(250)] public string Value1 { get; set; }

    [MaxLength(250)] public string Value2 { get; set; }

    [NotMapped]
    public object Value1Bind
    {
        get
        {
            // A condition whose Field is not loaded is treated as text.
            switch (Field?.DataType ?? SmartFieldDataTypeEnum.Text)
            {
                case SmartFieldDataTypeEnum.Text:
                    return Value1;
                case SmartFieldDataTypeEnum.Number:
                    return Value1IfNumber;
                case SmartFieldDataTypeEnum.Boolean:
                    // The getter returns a parsed bool, while the setter stores the object's text;
                    // a bool true becomes "True", which bool.TryParse reads back.
                    return Value1IfBoolean;
                case SmartFieldDataTypeEnum.Date:
                    return Value1IfDate;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        set
        {
            switch (Field?.DataType ?? SmartFieldDataTypeEnum.Text)
            {
                case SmartFieldDataTypeEnum.Text:
                    // The 250 matches the MaxLength on Value1.
                    Value1 = value?.ToString()?.Left(250);
                    break;
                case SmartFieldDataTypeEnum.Number:
                    // value as decimal? is null for anything not boxed as a decimal, such as an
                    // int, and a null stores an empty string in Value1.
                    Value1IfNumber = value as decimal?;
                    break;
                case SmartFieldDataTypeEnum.Boolean:
                    Value1 = value?.ToString();
                    break;
                case SmartFieldDataTypeEnum.Date:
                    // A value that is not a DateTime becomes null, which is stored as "0".
                    Value1IfDate = value as DateTime?;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Uses the same mapping as Value1Bind, applied to Value2.
    /// </summary>
    [NotMapped]
    public object Value2Bind
    {
        get
        {
            switch (Field?.DataType ?? SmartFieldDataTypeEnum.Text)
            {
                case SmartFieldDataTypeEnum.Text:
                    return Value2;
                case SmartFieldDataTypeEnum.Number:
                    return Value2IfNumber;
                case SmartFieldDataTypeEnum.Boolean:
                    return Value2IfBoolean;
                case SmartFieldDataTypeEnum.Date:
                    return Value2IfDate;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        set
        {
            switch (Field?.DataType ?? SmartFieldDataTypeEnum.Text)
            {
                case SmartFieldDataTypeEnum.Text:
                    Value2 = value?.ToString()?.Left(250);
                    break;
                case SmartFieldDataTypeEnum.Number:
                    Value2IfNumber = value as decimal?;
                    break;
                case SmartFieldDataTypeEnum.Boolean:
                    Value2 = value?.ToString();
                    break;
                case SmartFieldDataTypeEnum.Date:
                    Value2IfDate = value as DateTime?;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    [NotMapped]
    public decimal? Value1IfNumber
    {
        // Null or unparsable text reads as null, with parsing in the current culture; setting null
        // stores an empty string.
        get => decimal.TryParse(Value1, out var value) ? value : null;
        set => Value1 = value.ToString();
    }

    [NotMapped]
    public decimal? Value2IfNumber
    {
        get => decimal.TryParse(Value2, out var value) ? value : null;
        set => Value2 = value.ToString();
    }

    [NotMapped]
    public bool? Value1IfBoolean
    {
        // Only text that bool.TryParse accepts, such as "true" or "False", gives a value; "1"
        // reads as null here.
        get => bool.TryParse(Value1, out var value) ? value : null;
        set => Value1 = value.ToString();
    }

    [NotMapped]
    public bool? Value2IfBoolean
    {
        get => bool.TryParse(Value2, out var value) ? value : null;
        set => Value2 = value.ToString();
    }

    [NotMapped]
    public DateTime? Value1IfDate
    {
        // A null date is stored as "0", which reads back as null.
        get => AccpacDateToDate(Value1);
        set => Value1 = DateToAccpacDate(value);
    }

    [NotMapped]
    public DateTime? Value2IfDate
    {
        get => AccpacDateToDate(Value2);
        set => Value2 = DateToAccpacDate(value);
    }

    /// <summary>
    /// Field must be loaded here, unlike in the Bind properties. For Number and Boolean fields,
    /// text that cannot be converted returns false for every comparison, including IsNull, so a
    /// null value never matches IsNull on those types.
    /// </summary>
    public bool Evaluate(string value)
    {
        if (Field.DataType == SmartFieldDataTypeEnum.Number)
        {
            if (!decimal.TryParse(value, out var decValue))
                return false;
            return Evaluate(decValue);
        }

        if (Field.DataType == SmartFieldDataTypeEnum.Boolean)
        {
            var compValue = value?.Trim();
            bool boolValue;
            switch (compValue)
            {
                // Besides true/false text, "0" and "1" are accepted after trimming.
                case "0":
                    boolValue = false;
                    break;
                case "1":
                    boolValue = true;
                    break;
                default:
                    if (!bool.TryParse(compValue, out boolValue))
                        return false;
                    break;
            }

            return Evaluate(boolValue);
        }

        if (Field.DataType == SmartFieldDataTypeEnum.Date)
        {
            // Empty, "0" or invalid date text becomes null, so a missing date does satisfy IsNull,
            // unlike a missing number or boolean.
            return Evaluate(AccpacDateToDate(value));
        }

        // Text comparisons ignore case under the invariant culture, so "b" is GreaterThan "A"; a
        // null value sorts before any text, and two nulls are Equal.
        switch (Comparison)
        {
            case SmartComparisonEnum.IsNull:
                return value == null;
            case SmartComparisonEnum.GreaterThan:
                return string.Compare(value, Value1, StringComparison.InvariantCultureIgnoreCase) > 0;
            case SmartComparisonEnum.GreaterThanOrEqual:
                return string.Compare(value, Value1, StringComparison.InvariantCultureIgnoreCase) >= 0;
            case SmartComparisonEnum.SmallerThan:
                return string.Compare(value, Value1, StringComparison.InvariantCultureIgnoreCase) < 0;
            case SmartComparisonEnum.SmallerThanOrEqual:
                return string.Compare(value, Value1, StringComparison.InvariantCultureIgnoreCase) <= 0;
            case SmartComparisonEnum.Equal:
                return string.Compare(value, Value1, StringComparison.InvariantCultureIgnoreCase) == 0;
            case SmartComparisonEnum.NotEqual:
                return string.Compare(value, Value1, StringComparison.InvariantCultureIgnoreCase) != 0;
            case SmartComparisonEnum.Between:
                return value.Between(Value1, Value2);
            case SmartComparisonEnum.StartsWith:
                // StartsWith means Value1 is found at position 0, ignoring case; a null value has none.
                return value?.IndexOf(Value1, StringComparison.InvariantCultureIgnoreCase) == 0;
            case SmartComparisonEnum.Contains:
                // Contains is a case-insensitive substring test; a null value makes the comparison
                // false.
                return value?.IndexOf(Value1, StringComparison.InvariantCultureIgnoreCase) >= 0;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// These are lifted comparisons: if either side is null, every ordering comparison and Between
    /// is false, so a Value1 that does not parse never satisfies GreaterThan; Equal holds when both
    /// sides are null.
    /// </summary>
    public bool Evaluate(decimal? value)
    {
        switch (Comparison)
        {
            case SmartComparisonEnum.IsNull:
                return value == null;
            case SmartComparisonEnum.GreaterThan:
                return value > Value1IfNumber;
            case SmartComparisonEnum.GreaterThanOrEqual:
                return value >= Value1IfNumber;
            case SmartComparisonEnum.SmallerThan:
                return value < Value1IfNumber;
            case SmartComparisonEnum.SmallerThanOrEqual:
                return value <= Value1IfNumber;
            case SmartComparisonEnum.Equal:
                return value == Value1IfNumber;
            case SmartComparisonEnum.NotEqual:
                return value != Value1IfNumber;
            case SmartComparisonEnum.Between:
                // Both ends are included: with Value1 3 and Value2 8, the values 3, 5 and 8 all
                // match.
                return value >= Value1IfNumber && value <= Value2IfNumber;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Booleans only support IsNull, Equal and NotEqual; any other comparison throws.
    /// </summary>
    public bool Evaluate(bool? value)
    {
        switch (Comparison)
        {
            case SmartComparisonEnum.IsNull:
                return value == null;
            case SmartComparisonEnum.Equal:
                return value == Value1IfBoolean;
            case SmartComparisonEnum.NotEqual:
                return value != Value1IfBoolean;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Every ordering comparison and Between is false when either date is missing, while Equal and
    /// NotEqual compare the nullable values directly, so two missing dates are Equal.
    /// </summary>
    public bool Evaluate(DateTime? value)
    {
        switch (Comparison)
        {
            case SmartComparisonEnum.IsNull:
                return value == null;
            case SmartComparisonEnum.GreaterThan:
                return value != null && Value1IfDate != null && value.Value > Value1IfDate.Value;
            case SmartComparisonEnum.GreaterThanOrEqual:
                return value != null && Value1IfDate != null && value.Value >= Value1IfDate.Value;
            case SmartComparisonEnum.SmallerThan:
                return value != null && Value1IfDate != null && value.Value < Value1IfDate.Value;
            case SmartComparisonEnum.SmallerThanOrEqual:
                return value != null && Value1IfDate != null && value.Value <= Value1IfDate.Value;
            case SmartComparisonEnum.Equal:
                return value == Value1IfDate;
            case SmartComparisonEnum.NotEqual:
                return value != Value1IfDate;
            case SmartComparisonEnum.Between:
                return value != null && Value1IfDate != null && Value2IfDate != null && value.Value >= Value1IfDate.Value && value.Value <= Value2IfDate.Value;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Wrong length, non-numeric parts or an impossible date such as "20190230" give null instead
    /// of throwing.
    /// </summary>
    private DateTime? AccpacDateToDate(string strDate)
    {
        // date format is: 20190517
        if (string.IsNullOrEmpty(strDate)) return null;
        if (strDate == "0") return null;
        if (strDate.Length != 8) return null;
        var year = strDate.Left(4);
        var month = strDate.Substring(4, 2);
        var day = strDate.Substring(6, 2);
        if (!int.TryParse(year, out var yearInt) || !int.TryParse(month, out var monthInt) || !int.TryParse(day, out var dayInt))
            return null;
        try
        {
            return new DateTime(yearInt, monthInt, dayInt);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Null becomes "0", which AccpacDateToDate reads back as null; any other date is written as
    /// year, month and day, so 2 January 2020 gives "20200102".
    /// </summary>
    private string DateToAccpacDate(DateTime? dt)
    {
        if (dt == null) return "0";
        return dt.Value.ToString("yyyyMMdd");
    }
}
