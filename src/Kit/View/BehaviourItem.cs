/*
 * Field attribute read by View.bindBehaviourItem; AutoAdd, true by default, adds the component
 * when it is missing instead of logging an error.
 */
using System;

namespace Kit.View
{
    [AttributeUsage(AttributeTargets.Field)]
    public class BehaviourItem : System.Attribute
    {
        public bool AutoAdd;

        public BehaviourItem()
        {
            AutoAdd = true;
        }

        public BehaviourItem(bool autoAdd)
        {
            AutoAdd = autoAdd;
        }
    }
}
