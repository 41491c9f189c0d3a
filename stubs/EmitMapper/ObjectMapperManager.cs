// Replacement for EmitMapper, an object mapper that no registry serves: the members that
// SignInfo calls. The mapper copies public properties by name through reflection.
using System.Collections.Generic;
using System.Reflection;
using EmitMapper.MappingConfiguration;

namespace EmitMapper
{
    public class ObjectMapperManager
    {
        public ObjectsMapper<TFrom, TTo> GetMapper<TFrom, TTo>(DefaultMapConfig mappingConfigurator)
        {
            return new ObjectsMapper<TFrom, TTo>(mappingConfigurator);
        }
    }

    public class ObjectsMapper<TFrom, TTo>
    {
        private readonly List<KeyValuePair<PropertyInfo, PropertyInfo>> members = new List<KeyValuePair<PropertyInfo, PropertyInfo>>();

        internal ObjectsMapper(DefaultMapConfig config)
        {
            // Only settable, non-indexed public properties are mapped in this stub; EmitMapper
            // also maps public fields.
            foreach (PropertyInfo target in typeof(TTo).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (target.GetSetMethod() == null || target.GetIndexParameters().Length > 0 || config.IsIgnored(target.Name))
                {
                    continue;
                }
                PropertyInfo source = typeof(TFrom).GetProperty(target.Name, BindingFlags.Public | BindingFlags.Instance);
                if (source != null && source.GetGetMethod() != null && target.PropertyType.IsAssignableFrom(source.PropertyType))
                {
                    members.Add(new KeyValuePair<PropertyInfo, PropertyInfo>(source, target));
                }
            }
        }

        /// <summary>
        /// Copies each mapped property of from into to, and returns to.
        /// </summary>
        public TTo Map(TFrom from, TTo to)
        {
            foreach (var member in members)
            {
                member.Value.SetValue(to, member.Key.GetValue(from, null), null);
            }
            return to;
        }
    }
}

namespace EmitMapper.MappingConfiguration
{
    public class DefaultMapConfig
    {
        private readonly HashSet<string> ignored = new HashSet<string>();

        public DefaultMapConfig IgnoreMembers<TFrom, TTo>(params string[] ignoreNames)
        {
            ignored.UnionWith(ignoreNames);
            return this;
        }

        internal bool IsIgnored(string name)
        {
            return ignored.Contains(name);
        }
    }
}
