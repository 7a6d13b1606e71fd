/*
 * Turns Unity EventSystem pointer down, up and click callbacks on this object into C# events,
 * raising each one only when it has subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Kit.View
{
    public class PointerEventDispatcher : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public event Action<PointerEventData> OnDown;
        public event Action<PointerEventData> OnClick;
        public event Action<PointerEventData> OnUp;

        public void OnPointerUp(PointerEventData eventData)
        {
            if (OnUp != null)
            {
                OnUp.Invoke(eventData);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (OnClick != null)
            {
                OnClick(eventData);
            }
        }

        /// <summary>
        /// Implemented explicitly, so it is reachable only through IPointerDownHandler, which is
        /// how the EventSystem calls it; subscribers use OnDown.
        /// </summary>
        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            if (OnDown != null)
            {
                OnDown(eventData);
            }
        }
    }
}
