/*
 * Dialog view built on RootView. It finds its title, two buttons and content area by fixed child
 * names, then appends label-and-value rows to the content area on request. Each row adds 60 to the
 * content area's height and places a 200-wide label with a 200-wide value to its right.
 */
using UnityEngine;
using UnityEngine.UI;
using Script.Kit.Utils;

namespace Kit.View
{
    public class Dialog : RootView
    {
        protected Text TitleText;
        protected Button LeftButton;
        protected Button RightButton;
        protected RectTransform ContentLayout;
        protected RectTransform RootView;
        protected RectTransform Btns;
        /// <summary>
        /// Position of the next content row; each row moves it 60 down.
        /// </summary>
        private Vector2 contentViewPoint = new Vector2(0, -30f);

        /// <summary>
        /// RootView's field binding and OnBind run first; the named children are looked up
        /// afterwards.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            InitDefaultView();
        }

        /// <summary>
        /// Expects RootView/Title, RootView/ContentLayout, RootView/Btns/LeftBtn and
        /// RootView/Btns/RightBtn; a missing child makes Find return null, and the following
        /// GetComponent call throws.
        /// </summary>
        protected void InitDefaultView()
        {
            RootView = transform.Find("RootView").GetComponent<RectTransform>();
            Btns = RootView.Find("Btns").GetComponent<RectTransform>();
            TitleText = RootView.Find("Title").GetComponent<Text>();
            LeftButton = Btns.Find("LeftBtn").GetComponent<Button>();
            RightButton = Btns.Find("RightBtn").GetComponent<Button>();
            ContentLayout = RootView.Find("ContentLayout").GetComponent<RectTransform>();
        }

        public void SetTitle(string title)
        {
            TitleText.text = title;
        }

        /// <summary>
        /// T must be a component type. Rows stack downward from the content area's top-left anchor:
        /// the first at y -30, the second at y -90.
        /// </summary>
        public T AddContextView<T>(string label)
        {
            ContentLayout.sizeDelta = ContentLayout.sizeDelta + new Vector2(0, 60f);

            var labelView = UIUtil.GenTextView("Label").View;
            labelView.fontSize = 20;
            labelView.text = label;
            labelView.color = Color.black;
            labelView.rectTransform.SetParent(ContentLayout);
            labelView.rectTransform.anchoredPosition = contentViewPoint;
            labelView.rectTransform.sizeDelta = new Vector2(200, 50);

            var valueView = UIUtil.GenUIItem<T>("Value");
            // Parented first, like the label; x 200 puts the value just right of the label.
            valueView.Trans.SetParent(ContentLayout);
            valueView.Trans.anchoredPosition = contentViewPoint + new Vector2(200, 0);
            valueView.Trans.sizeDelta = new Vector2(200, 50);
            contentViewPoint += new Vector2(0, -60f);

            return valueView.View;
        }
    }
}
