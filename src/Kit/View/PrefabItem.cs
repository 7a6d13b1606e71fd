/*
 * Field or class attribute for View.bindPrefabItem. Path names a Resources prefab, or is null for
 * an empty GameObject; Name replaces the field name as the object's name.
 */
using System;

namespace Kit.View
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class)]
    public class PrefabItem : System.Attribute
    {
        public string Path = null;
        public string Name = null;

        public PrefabItem(string path)
        {
            Path = path;
        }

        public PrefabItem()
        {
        }

        public PrefabItem(string path, string name)
        {
            Path = path;
            this.Name = name;
        }
    }
}
