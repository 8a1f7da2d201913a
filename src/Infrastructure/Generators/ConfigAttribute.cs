using System;

namespace Code.Infrastructure.Generators
{
    /// <summary>
    /// Marks a config asset type with the Resources path it is loaded from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigAttribute : Attribute
    {
        public readonly string Path;
        public readonly bool IsCollection;
        public readonly bool IsLazy;

        public ConfigAttribute(string path, bool isCollection = false, bool isLazy = false)
        {
            Path = path;
            IsCollection = isCollection;
            IsLazy = isLazy;
        }
    }
}
