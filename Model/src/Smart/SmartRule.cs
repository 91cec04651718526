/*
 * A smart rule is a set of conditions that must all hold, together with optional split and rate
 * overrides. The extensions pair the selected fields with incoming values by position. They then
 * test the rules in EvaluationOrder and report which matching rule supplies the split overrides
 * and which supplies the rate overrides.
 */
using System.ComponentModel.DataAnnotations;

namespace Model.Smart;

public class SmartRule
{
    public int Id { get; set; }
    [Required, MaxLength(24)] public string Code { get; set; }
    [Required, MaxLength(60)] public string Description { get; set; }
    public int EvaluationOrder { get; set; }

    public List<SmartCondition> Conditions { get; set; } = [];
    public List<SmartOverrideSplit> SplitOverrides { get; set; } = [];
    public List<SmartOverrideRate> RateOverrides { get; set; } = [];

    public int ConditionsCount => Conditions?.Count ?? 0;
    public int SplitOverridesCount => SplitOverrides?.Count ?? 0;
    public int RateOverridesCount => RateOverrides?.Count ?? 0;
}

public static class SmartRuleExtensions
{
    /// <summary>
    /// Without stopAfterFirstMatch, a later matching rule replaces an earlier one in each slot, so
    /// the last match wins; with it, only the first matching rule counts, even if it has no
    /// overrides. Rules with equal EvaluationOrder keep their list order.
    /// </summary>
    public static SmartRuleMatchingModel Evaluate(this List<SmartRule> rules, List<SmartField> selectedFields, List<string> values, bool stopAfterFirstMatch)
    {
        var matching = new SmartRuleMatchingModel();
        foreach (var rule in rules.OrderBy(r => r.EvaluationOrder))
        {
            var match = rule.Evaluate(selectedFields, values);
            if (match)
            {
                if (rule.SplitOverrides.Any())
                    matching.SmartRuleForSalesSplit = rule;
                if (rule.RateOverrides.Any())
                    matching.SmartRuleForRatesOverride = rule;
                if (stopAfterFirstMatch)
                {
                    break;
                }
            }
        }

        return matching;
    }

    /// <summary>
    /// A rule with no conditions always matches. A condition whose field is not among the selected
    /// fields makes the rule fail.
    /// </summary>
    public static bool Evaluate(this SmartRule rule, List<SmartField> selectedFields, List<string> values)
    {
        var valuesList = selectedFields.GetSmartFieldValues(values);
        foreach (var condition in rule.Conditions)
        {
            var value = valuesList.FirstOrDefault(f => f.SmartField.Id == condition.FieldId);
            if (value == null) return false;
            if (!condition.Evaluate(value.Value)) return false;
        }

        return true;
    }

    /// <summary>
    /// values[i] belongs to fields[i], so values must have at least as many entries as fields, or
    /// indexing throws.
    /// </summary>
    private static List<SmartFieldValue> GetSmartFieldValues(this List<SmartField> fields, List<string> values)
    {
        List<SmartFieldValue> fieldValues = new List<SmartFieldValue>();
        for (var i = 0; i < fields.Count; i++)
        {
            fieldValues.Add(new SmartFieldValue { SmartField = fields[i], Value = values[i] });
        }

        return fieldValues;
    }
}

public class SmartRuleMatchingModel
{
    public SmartRule SmartRuleForSalesSplit { get; set; }
    public SmartRule SmartRuleForRatesOverride { get; set; }
}
