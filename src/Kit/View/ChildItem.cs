/*
 * Field attribute naming a child under the view's transform, which View.bindChildItem looks up by
 * Name.
 */
using System;

namespace Kit.View
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ChildItem : System.Attribute
    {
        public String Name = null;

        public ChildItem(string name)
        {
            this.Name = name;
        }
    }
}
