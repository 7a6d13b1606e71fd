/*
 * Forwards Unity's 2D trigger enter, stay and exit messages for this object to C# events, raising
 * each only when it has subscribers; unlike TriggerEventDispatcher, it does no per-tag routing.
 */
using System;
using UnityEngine;

namespace Kit.View
{
    public class Trigger2DEventDispatcher : MonoBehaviour
    {
        public event Action<Collider2D> OnEnter;
        public event Action<Collider2D> OnStay;
        public event Action<Collider2D> OnExit;

        void OnTriggerEnter2D(Collider2D other)
        {
            if (OnEnter != null)
            {
                OnEnter(other);
            }
        }

        void OnTriggerStay2D(Collider2D other)
        {
            if (OnStay != null)
            {
                OnStay(other);
            }
        }

        void OnTriggerExit2D(Collider2D other)
        {
            if (OnExit != null)
            {
                OnExit(other);
            }
        }
    }
}
