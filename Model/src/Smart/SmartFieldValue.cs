/*
 * Pairs a smart field with the raw text value read for it.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Model.Smart;

internal class SmartFieldValue
{
    public SmartField SmartField { get; set; }
    public string Value { get; set; }
}
