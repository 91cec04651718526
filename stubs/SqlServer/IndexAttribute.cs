// Stand-in for the [Index] attribute of EF Core 5 and later, which EF Core 3.1 lacks. Part of the SQL Server
// stand-in (see README): IndexAttributeModelCustomizer turns each attribute into a real database index.
namespace Microsoft.EntityFrameworkCore;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class IndexAttribute : Attribute
{
    public IndexAttribute(params string[] propertyNames)
    {
        PropertyNames = propertyNames;
    }

    public string[] PropertyNames { get; }
    public string Name { get; set; }
    public bool IsUnique { get; set; }
}
