using System;

namespace TData
{
    /// <summary>
    /// Position of a property in the binary record layout; IsKey marks the properties written
    /// alone when only keys are wanted.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnOrderAttribute : Attribute
    {
        public int Order { get; set; }
        public bool IsKey { get; set; }
    }
}
