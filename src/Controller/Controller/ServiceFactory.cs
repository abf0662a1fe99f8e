/*
 * Creates a service by reflection from the assembly that declares the interface T.
 */
using System;
using System.Linq;

namespace VALRELIO.Services.AccessGate.ESB
{
    /// <summary>
    /// 服务工厂
    /// </summary>
    public static class ServiceFactory<T>
    {
        /// <summary>创建实现接口 T 的服务实例</summary>
        public static T CreateInstance()
        {
            // Takes the first concrete class assignable to T, which needs a public parameterless
            // constructor, and throws if none exists.
            var type = typeof(T).Assembly.GetTypes().First(t => t.IsClass && !t.IsAbstract && typeof(T).IsAssignableFrom(t));
            return (T)Activator.CreateInstance(type);
        }
    }
}
