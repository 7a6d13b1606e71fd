/*
 * Relays Unity's 3D collision messages for this object to C# events. Each message first raises the
 * dispatcher's own event. Then, if a tag filter has been requested, it looks up a
 * ColliderTagListener by the other object's tag and raises the matching event on it. FilterTag is
 * how callers get a per-tag listener to subscribe to; until it is first called, the tag lookup is
 * skipped.
 */
using System;
using System.Collections.Generic;
using Script.Kit.Utils;
using UnityEngine;

namespace Kit.View
{
    /// <summary>
    /// Per-tag event holder; only the dispatcher raises its events, through the internal methods.
    /// </summary>
    public class ColliderTagListener
    {
        public event Action<Collision> OnEnter;
        public event Action<Collision> OnStay;
        public event Action<Collision> OnExit;

        internal void OnCollisionEnter(Collision other)
        {
            if (OnEnter != null)
            {
                OnEnter(other);
            }
        }

        internal void OnCollisionStay(Collision other)
        {
            if (OnStay != null)
            {
                OnStay(other);
            }
        }

        internal void OnCollisionExit(Collision other)
        {
            if (OnExit != null)
            {
                OnExit(other);
            }
        }
    }

    public class ColliderEventDispatcher : MonoBehaviour
    {
        public event Action<Collision> OnEnter;
        public event Action<Collision> OnStay;
        public event Action<Collision> OnExit;
        /// <summary>
        /// Stays null until FilterTag first runs; each collision handler tests it before any
        /// lookup.
        /// </summary>
        private Dictionary<String, ColliderTagListener> mListeners;

        /// <summary>
        /// Creates the dictionary lazily and returns the tag's listener, stored on first request.
        /// </summary>
        public ColliderTagListener FilterTag(string tag)
        {
            if (mListeners == null)
            {
                mListeners = new Dictionary<string, ColliderTagListener>();
            }

            return mListeners.GetValueOrDefault(tag);
        }


        /// <summary>
        /// The catch-all event fires before the tag listener; a tag with no entry leaves listener
        /// null, so nothing more happens.
        /// </summary>
        void OnCollisionEnter(Collision other)
        {
            if (OnEnter != null)
            {
                OnEnter(other);
            }

            if (mListeners != null)
            {
                ColliderTagListener listener;
                mListeners.TryGetValue(other.gameObject.tag, out listener);
                if (listener != null)
                {
                    listener.OnCollisionEnter(other);
                }
            }
        }

        /// <summary>
        /// Same order as OnCollisionEnter, repeated for each physics step the contact lasts.
        /// </summary>
        void OnCollisionStay(Collision other)
        {
            if (OnStay != null)
            {
                OnStay(other);
            }

            if (mListeners != null)
            {
                ColliderTagListener listener;
                mListeners.TryGetValue(other.gameObject.tag, out listener);
                if (listener != null)
                {
                    listener.OnCollisionStay(other);
                }
            }
        }

        /// <summary>
        /// Same order again when the contact ends.
        /// </summary>
        void OnCollisionExit(Collision other)
        {
            if (OnExit != null)
            {
                OnExit(other);
            }

            if (mListeners != null)
            {
                ColliderTagListener listener;
                mListeners.TryGetValue(other.gameObject.tag, out listener);
                if (listener != null)
                {
                    listener.OnCollisionExit(other);
                }
            }
        }
    }
}
