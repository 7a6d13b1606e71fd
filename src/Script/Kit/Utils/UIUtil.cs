/*
 * Builds bare UI GameObjects in code: each gets a RectTransform and a component of the requested
 * type, with a left-middle pivot and top-left anchors.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Script.Kit.Utils
{
    public class UIUtil
    {
        /// <summary>
        /// Unity's built-in Arial font, loaded once when the class is first used.
        /// </summary>
        public static Font FontArial = Resources.GetBuiltinResource<Font>("Arial.ttf");

        public static UI<Text> GenTextView(string name)
        {
            UI<Text> textView = GenUIItem<Text>(name);

            var textComponent = textView.View;
            textComponent.alignment = TextAnchor.MiddleLeft;
            textComponent.font = FontArial;

            return textView;
        }

        public static UI<T> GenUIItem<T>(string name)
        {
            // T must be a Component type for this constructor; the object has no parent until the
            // caller sets one.
            GameObject obj = new GameObject(name, typeof(RectTransform), typeof(T));
            RectTransform transform = obj.GetComponent<RectTransform>();
            transform.pivot = new Vector2(0, 0.5f);
            // Both anchors at (0,1) pin the item to the parent's top-left corner, so
            // anchoredPosition is an offset from that corner.
            transform.anchorMin = Vector2.up;
            transform.anchorMax = Vector2.up;

            T value = obj.GetComponent<T>();
            return new UI<T>(transform, value);
        }
    }
}
