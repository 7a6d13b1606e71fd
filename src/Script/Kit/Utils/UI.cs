/*
 * Holders that pair a UI object's RectTransform with one of its components, View, plus an extra
 * value, Attr, in the two-parameter form.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Script.Kit.Utils
{
    public class UI<T>
    {
        public RectTransform Trans;
        public T View;

        public UI(RectTransform trans, T view)
        {
            Trans = trans;
            View = view;
        }
    }

    public class UI<T, K>
    {
        public RectTransform Trans;
        public T View;
        public K Attr;

        public UI(RectTransform trans, T view, K attr)
        {
            Trans = trans;
            View = view;
            Attr = attr;
        }
    }
}
