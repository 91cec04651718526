/*
 * Container bundling the options, rate tables, customers, sales persons, selected smart fields and
 * smart rules into one object.
 */
using Model.Smart;

namespace Model.Setup;

public class SetupData
{
    public Options Options { get; set; }
    public List<RateTable> RateTables { get; set; }
    public List<Customer> Customers { get; set; }
    public List<SalesPerson> SalesPersons { get; set; }
    public List<SmartFieldSelection> SmartFieldsSelections { get; set; }
    public List<SmartRule> SmartRules { get; set; }
}
