// Stand-in for LINQ to SQL's System.Data.Linq.Mapping.ColumnAttribute (phone SDK), for this
// project's phone host: marks an entity property stored as a column; an IsDbGenerated primary key
// is numbered by the database on SubmitChanges. DbType is kept only as given.
namespace System.Data.Linq.Mapping
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ColumnAttribute : Attribute
    {
        public bool IsPrimaryKey { get; set; }
        public bool IsDbGenerated { get; set; }
        public string DbType { get; set; }
    }
}
