using System;
using System.Collections.Generic;

namespace CustomExtensions
{
    public static class Utils
    {
        /// <summary>
        /// The concrete classes of the parent type's assembly that derive from it.
        /// </summary>
        public static List<Type> GetAssemblyChildTypes(Type parent)
        {
            List<Type> types = new List<Type>();
            foreach (Type type in parent.Assembly.GetTypes())
            {
                if (type.IsSubclassOf(parent) && !type.IsAbstract)
                {
                    types.Add(type);
                }
            }
            return types;
        }
    }
}
