/*
 * Named signals built on StrangeIoC's Signal types, with zero to three argument variants, plus
 * events keyed by protobuf message type. Each Event dispatch logs its name and arguments, queues
 * the MainListener callbacks through Ln.CallInMainThread, and then calls the base Signal dispatch
 * directly on the calling thread. ProtoEventBus maps each protobuf message type to one ProtoEvent,
 * created the first time that type is asked for; NotityProto looks the event up by the message's
 * runtime type and drops messages with no entry.
 */
using ProtoBuf;
using strange.extensions.signal.impl;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Logic.Components.Event {
    /**
	 * 自定义消息的数据类型
	 * */
    public class Event : Signal {
        public readonly string Name; // 消息名称

        public Event(string name) {
            Name = name;
        }

        // 主线程调用(不管消息是在哪个线程触发,都会放在主线程执行)
        public event Action MainListener;
        public void AddMainListener(Action callback) {
            // Adds the callback only if an equal delegate is not already in the invocation list,
            // so adding the same callback twice does not make it run twice.
            if (MainListener == null || !MainListener.GetInvocationList().Contains(callback)) {
                MainListener += callback;
            }
        }
        public void RemoveMainListener(Action callback) {
            if (MainListener != null) {
                MainListener -= callback;
            }
        }

        new public void Dispatch() {
            Debug.LogFormat("{0} ", Name);
            // 主线程执行
            Ln.CallInMainThread(() => {
                if (MainListener != null) {
                    MainListener();
                }
            });
            base.Dispatch();
        }
    }

    public class Event<T> : Signal<T> {
        public readonly string Name; // 消息名称

        public Event(string name) {
            Name = name;
        }

        // 主线程调用(不管消息是在哪个线程触发,都会放在主线程执行)
        public event Action<T> MainListener;
        public void AddMainListener(Action<T> callback) {
            if (MainListener == null || !MainListener.GetInvocationList().Contains(callback)) {
                MainListener += callback;
            }
        }
        public void RemoveMainListener(Action<T> callback) {
            if (MainListener != null) {
                MainListener -= callback;
            }
        }
        new public void Dispatch(T message) {
            Debug.LogFormat("{0} : [{1}] ", Name, message);
            // 主线程执行
            Ln.CallInMainThread(() => {
                if (MainListener != null) {
                    MainListener(message);
                }
            });
            base.Dispatch(message);
        }
    }


    public class Event<T, K> : Signal<T, K> {
        public readonly string Name; // 消息名称

        public Event(string name) {
            Name = name;
        }

        // 主线程调用(不管消息是在哪个线程触发,都会放在主线程执行)
        public event Action<T, K> MainListener;
        public void AddMainListener(Action<T, K> callback) {
            if (MainListener == null || !MainListener.GetInvocationList().Contains(callback)) {
                MainListener += callback;
            }
        }
        public void RemoveMainListener(Action<T, K> callback) {
            if (MainListener != null) {
                MainListener -= callback;
            }
        }
        new public void Dispatch(T arg1, K arg2) {
            Debug.LogFormat("{0} : [{1}, {2}]", Name, arg1, arg2);
            // 主线程执行
            Ln.CallInMainThread(() => {
                if (MainListener != null) {
                    MainListener(arg1, arg2);
                }
            });
            base.Dispatch(arg1, arg2);
        }
    }


    public class Event<T, K, L> : Signal<T, K, L> {
        public readonly string Name; // 消息名称

        public Event(string name) {
            Name = name;
        }

        // 主线程调用(不管消息是在哪个线程触发,都会放在主线程执行)
        public event Action<T, K, L> MainListener;
        public void AddMainListener(Action<T, K, L> callback) {
            if (MainListener == null || !MainListener.GetInvocationList().Contains(callback)) {
                MainListener += callback;
            }
        }
        public void RemoveMainListener(Action<T, K, L> callback) {
            if (MainListener != null) {
                MainListener -= callback;
            }
        }
        new public void Dispatch(T arg1, K arg2, L arg3) {
            Debug.LogFormat("{0} : [{1}, {2}, {3}]", Name, arg1, arg2, arg3);
            // 主线程执行
            Ln.CallInMainThread(() => {
                if (MainListener != null) {
                    MainListener(arg1, arg2, arg3);
                }
            });
            base.Dispatch(arg1, arg2, arg3);
        }
    }

    /// <summary>
    /// Non-generic base so ProtoEventBus can keep events of every message type in one dictionary
    /// and dispatch an untyped IExtensible; this base Dispatch does nothing.
    /// </summary>
    public class BaseProtoEvent : BaseSignal {
        public BaseProtoEvent() : base() {
        }
        public virtual void Dispatch(IExtensible proto) {
        }
    }

    public class ProtoEvent<T> : BaseProtoEvent, ISignal {
        /// <summary>
        /// Exposes Listener as the untyped delegate the base signal works with; reading it installs
        /// an empty delegate when none is set, and setting it needs an Action&lt;T&gt;, else the
        /// cast throws.
        /// </summary>
        new public Delegate listener {
            get {
                return Listener ?? (Listener = delegate { });
            }
            set {
                Listener = (Action<T>)value;
            }
        }

        public event Action<T> Listener;
        public event Action<T> OnceListener;

        public void AddListener(Action<T> callback) {
            Listener = AddUnique(Listener, callback);
        }

        public void AddOnce(Action<T> callback) {
            OnceListener = AddUnique(OnceListener, callback);
        }

        public void RemoveListener(Action<T> callback) {
            if (Listener != null) {
                Listener -= callback;
            }
        }

        public override List<Type> GetTypes() {
            return new List<Type>() { typeof(T) };
        }

        /// <summary>
        /// Order: persistent listeners, then once listeners, then the once list is cleared, then
        /// the message is passed as an object array to BaseSignal's own listeners.
        /// </summary>
        new public void Dispatch(T message) {
            if (Listener != null) {
                Listener(message);
            }
            if (OnceListener != null) {
                OnceListener(message);
            }
            OnceListener = null;
            object[] param = new object[] { message };
            base.Dispatch(param);
        }

        private Action<T> AddUnique(Action<T> listeners, Action<T> callback) {
            if (listeners == null || !listeners.GetInvocationList().Contains(callback)) {
                listeners = listeners + callback;
            }
            return listeners;
        }

        public override void RemoveAllListeners() {
            Listener = null;
            OnceListener = null;
            base.RemoveAllListeners();
        }

        public override void Dispatch(IExtensible proto) {
            // The type check guards the cast; a message of the wrong type is logged as an error
            // instead of being dispatched.
            if (proto is T) {
                Dispatch((T)proto);
            } else {
                Debug.LogErrorFormat("send error proto type, need {0} ,but get{1} ", typeof(T).ToString(), proto.GetType().ToString());
            }
        }
    }

    public class ProtoEventBus : XComponent {
        private Dictionary<Type, BaseProtoEvent> EventSignals;

        public ProtoEventBus() : base() {
            EventSignals = new Dictionary<Type, BaseProtoEvent>();
        }

        private ProtoEvent<T> GetSignal<T>() where T : IExtensible {
            // Get-or-create runs under the lock so two threads asking for the same type end up
            // sharing one event.
            lock (EventSignals) {
                Type type = typeof(T);
                BaseProtoEvent signal = null;
                EventSignals.TryGetValue(type, out signal);
                if (signal == null) {
                    Debug.Log("proto Signal:" + type);
                    signal = new ProtoEvent<T>();
                    EventSignals.Add(type, signal);
                }
                return (ProtoEvent<T>)signal;
            }
        }

        /// <summary>
        /// Lookup uses the exact runtime type, so a listener registered under an interface or base
        /// type does not receive messages of a concrete type.
        /// </summary>
        public void NotityProto(IExtensible proto) {
            BaseProtoEvent signal = null;
            // Only the lookup is locked; the dispatch that follows runs outside the lock on the
            // calling thread.
            lock (EventSignals) EventSignals.TryGetValue(proto.GetType(), out signal);
            if (signal == null) {
                Debug.Log("drop proto for no listener: " + proto);
                return;
            }
            signal.Dispatch(proto);
        }

        public void AddListener<T>(Action<T> callback) where T : IExtensible {
            GetSignal<T>().AddListener(callback);
        }

        /// <summary>
        /// Going through GetSignal means removing from a type with no event creates an empty one,
        /// after which NotityProto dispatches that type instead of dropping it.
        /// </summary>
        public void RemoveListener<T>(Action<T> callback) where T : IExtensible {
            GetSignal<T>().RemoveListener(callback);
        }
    }
}
