/*
 * Field or class attribute asking View.bindObjectItem to create a GameObject with Creator and name
 * it Name, or the field name when Name is null.
 */
using System;

namespace Kit.View
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class)]
    public class ObjectItem : System.Attribute
    {
        public ObjectCreator Creator;
        public String Name;
        public ObjectItem()
        {
        }

        /// <summary>
        /// A name alone is paired with the shared empty creator.
        /// </summary>
        public ObjectItem(String name)
        {
            Name = name;
            Creator = ObjectCreator.EmptyCreator;
        }

        public ObjectItem(ObjectCreator creator)
        {
            Creator = creator;
        }
    }
}
