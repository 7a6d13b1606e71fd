/*
 * Holds a value and announces it to listeners through a StrangeIoC Signal. SetValue notifies only
 * when the value changes as judged by Equals, while FoceSetValue and Reset always notify.
 * SetAndLisnten registers the listener and then calls it at once with the current value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using UniRx;
using UnityEngine;

namespace Logic.Components {
    public class ObserData<T> {

        Signal<T> Signal;

        private readonly T DefaultValue;

        public T Value { get; private set; }

        public ObserData() {
            Signal = new Signal<T>();
            DefaultValue = default(T);
            Value = DefaultValue;
        }
        public ObserData(T defaultValue) {
            Signal = new Signal<T>();
            DefaultValue = defaultValue;
            Value = DefaultValue;
        }

        public void SetValue(T value) {
            //match null 
            if (value == null && Value == null) {
                return;
            }

            // Example: Value 3 and new 3 returns silently; Value null and new 5 skips this check
            // and notifies. With Value set and a null new value, Equals gets null and normally
            // reports a change.
            if (Value != null) {
                //the same obj
                if (Value.Equals(value)) {
                    return;
                }
            }

            Value = value;
            NotifyChanged();
        }

        public void FoceSetValue(T value) {
            Value = value;
            NotifyChanged();
         }

        public void NotifyChanged() {
            Signal.Dispatch(Value);
        }

        IEnumerator NotifyChangedInMain() {
            Signal.Dispatch(Value);
            yield return null;
        }

        public void AddListener(Action<T> listener) {
            Signal.AddListener(listener);
        }

        public void SetAndLisnten(Action<T> listener) {
            Signal.AddListener(listener);
            listener(Value);
        }

        public void RemoveListener(Action<T> listener) {
            Signal.RemoveListener(listener);
        }
        public void Reset() {
            Value = DefaultValue;
            NotifyChanged();
        }
    }
}
