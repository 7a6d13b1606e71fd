/*
 * Relays Unity's 3D trigger messages for this object to C# events, with the other Collider as
 * payload. Each message raises the general event. Then, once FilterTag has been called, it looks
 * up a TriggerTagListener by the other collider's tag and raises the same event on it. Callers
 * subscribe to the listener FilterTag returns to react to one tag only.
 */
using System;
using System.Collections.Generic;
using Script.Kit.Utils;
using UnityEngine;

namespace Kit.View
{
    public class TriggerTagListener
    {
        public event Action<Collider> OnEnter;
        public event Action<Collider> OnStay;
        public event Action<Collider> OnExit;

        internal void OnTriggerEnter(Collider other)
        {
            if (OnEnter != null)
            {
                OnEnter(other);
            }
        }

        internal void OnTriggerStay(Collider other)
        {
            if (OnStay != null)
            {
                OnStay(other);
            }
        }

        internal void OnTriggerExit(Collider other)
        {
            if (OnExit != null)
            {
                OnExit(other);
            }
        }
    }

    public class TriggerEventDispatcher : MonoBehaviour
    {
        public event Action<Collider> OnEnter;
        public event Action<Collider> OnStay;
        public event Action<Collider> OnExit;
        /// <summary>
        /// Null until FilterTag first runs; the trigger handlers test it and skip tag routing while
        /// it is null.
        /// </summary>
        private Dictionary<String, TriggerTagListener> mListeners;

        /// <summary>
        /// Returns the tag's listener, stored on first request.
        /// </summary>
        public TriggerTagListener FilterTag(string tag)
        {
            if (mListeners == null)
            {
                mListeners = new Dictionary<string, TriggerTagListener>();
            }

            return mListeners.GetValueOrDefault(tag);
        }


        /// <summary>
        /// Collider.tag is its GameObject's tag; a tag with no entry leaves listener null, so only
        /// the general event fires.
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
            if (OnEnter != null)
            {
                OnEnter(other);
            }

            if (mListeners != null)
            {
                TriggerTagListener listener;
                mListeners.TryGetValue(other.tag, out listener);
                if (listener != null)
                {
                    listener.OnTriggerEnter(other);
                }
            }
        }

        /// <summary>
        /// Called for each physics step the overlap lasts, in the same order.
        /// </summary>
        void OnTriggerStay(Collider other)
        {
            if (OnStay != null)
            {
                OnStay(other);
            }

            if (mListeners != null)
            {
                TriggerTagListener listener;
                mListeners.TryGetValue(other.tag, out listener);
                if (listener != null)
                {
                    listener.OnTriggerStay(other);
                }
            }
        }

        /// <summary>
        /// Same order when the overlap ends.
        /// </summary>
        void OnTriggerExit(Collider other)
        {
            if (OnExit != null)
            {
                OnExit(other);
            }

            if (mListeners != null)
            {
                TriggerTagListener listener;
                mListeners.TryGetValue(other.tag, out listener);
                if (listener != null)
                {
                    listener.OnTriggerExit(other);
                }
            }
        }
    }
}
