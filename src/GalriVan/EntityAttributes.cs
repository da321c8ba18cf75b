using System;

namespace GalriVan
{
    /// <summary>Marks a stored column of an entity.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnAttribute : Attribute { }

    /// <summary>Marks a key column; several on one class make a composite key.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class KeyAttribute : Attribute { }

    /// <summary>Marks a list of child entities.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CollectionAttribute : Attribute { }

    /// <summary>Marks a single child entity that is always present.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RequiredAttribute : Attribute { }
}
