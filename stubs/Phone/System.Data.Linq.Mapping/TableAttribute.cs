// Stand-in for LINQ to SQL's System.Data.Linq.Mapping.TableAttribute (phone SDK), for this
// project's phone host: marks an entity class stored in a table named after the class.
namespace System.Data.Linq.Mapping
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TableAttribute : Attribute
    {
    }
}
