using System.Reflection;
using Code.Infrastructure.Generators;
using UnityEngine;

namespace Code.Infrastructure.Utils
{
    /// <summary>
    /// The one asset of a config type, loaded from the path of the type's [Config] attribute.
    /// </summary>
    public class SingleConfig<T> where T : Object
    {
        public T Config { get; } = Resources.Load<T>(typeof(T).GetCustomAttribute<ConfigAttribute>().Path);
    }
}
