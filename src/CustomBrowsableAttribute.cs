using System;

namespace Common
{
    /// <summary>
    /// Marks a property of the ruler as one to browse. Nothing in this library reads it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CustomBrowsableAttribute : Attribute
    {
        public CustomBrowsableAttribute(bool browsable)
        {
        }
    }
}
