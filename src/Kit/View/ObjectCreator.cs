/*
 * Makes the GameObject for an ObjectItem field; EmptyCreator is a shared instance that returns a
 * new empty one.
 */
using UnityEngine;

namespace Kit.View
{
    public class ObjectCreator
    {
        public static ObjectCreator EmptyCreator = new ObjectCreator();
        public GameObject Create()
        {
            return new GameObject();
        }
    }
}
