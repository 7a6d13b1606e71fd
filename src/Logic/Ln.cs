/*
 * Static helpers for callbacks: null-checked invocation, delayed and repeated calls on UniRx
 * timers, hand-off to the Unity main thread through MainThreadDispatcher, byte-array formatting,
 * and named timing traces. CallInMainThread wraps the action in a one-step coroutine and sends it
 * to MainThreadDispatcher. DelayCall and RepeadCall return the subscription, which the caller
 * disposes to cancel the pending or repeating call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Logic {
    public class Ln {
        public static void NullableCall<T,K>(Action<T, K> func, T t, K k) {
            if (func != null) {
                func(t, k);
            }
        }

        public static void NullableCall<T>(Action<T> func, T t) {
            if (func != null) {
                func(t);
            }
        }

        public static void NullableCall<T, K, L>(Action<T, K, L> func, T t, K k, L l) {
            if (func != null) {
                func(t, k, l);
            }
        }

        /// <summary>
        /// Unlike the other DelayCall overloads, this one has no ObserveOn step.
        /// </summary>
        public static System.IDisposable DelayCall<T, K>(Action<T, K> func, T t, K k, long milliSeonds) {
            return Observable.Timer(TimeSpan.FromMilliseconds(milliSeonds))
                .Subscribe(x => {
                    func(t, k);
                }, e => {
                    Debug.LogException(e);
                });
        }
        /** 延迟执行 执行时间不确定*/
        public static System.IDisposable DelayCall(Action func, long milliSeonds) {
            // ObserveOn(Scheduler.CurrentThread) queues the call on whichever thread the timer
            // emits from; it does not move it to the main thread.
            return Observable.Timer(TimeSpan.FromMilliseconds(milliSeonds))
                .ObserveOn(Scheduler.CurrentThread)
                .Subscribe(x => {
                    func();
                }, e => {
                    Debug.LogException(e);
                });
        }

        public static System.IDisposable DelayCall<T >(Action<T> func,T t, long milliSeonds) {
            return Observable.Timer(TimeSpan.FromMilliseconds(milliSeonds))
                .ObserveOn(Scheduler.CurrentThread)
                .Subscribe(x => {
                    func(t);
                }, e => {
                    Debug.LogException(e);
                });
        }

        public static System.IDisposable DelayCall<T ,K,L>(Action<T, K,L> func, T t, K k, L l,long milliSeonds) {
            return Observable.Timer(TimeSpan.FromMilliseconds(milliSeonds))
                .ObserveOn(Scheduler.CurrentThread)
                .Subscribe(x => {
                    func(t,k,l);
                }, e => {
                    Debug.LogException(e);
                });
        }

        /// <summary>
        /// Runs func when the coroutine is first advanced, then finishes after one yield.
        /// </summary>
        static IEnumerator AsyncCall(Action func) {
            func();
            yield return null;
        }

        static IEnumerator AsyncCall<T>(Action<T> func, T t) {
            func(t);
            yield return null;
        }

        static IEnumerator AsyncCall<T,K>(Action<T,K> func, T t,K k) {
            func(t,k);
            yield return null;
        }

        static IEnumerator AsyncCall<T, K,L>(Action<T, K,L> func, T t, K k,L l) {
            func(t, k,l);
            yield return null;
        }

        public static void CallInMainThread(Action func) {
            if (func == null) {
                return;
            }
            // A null action is skipped silently here, while the one-argument overload logs it.
            MainThreadDispatcher.SendStartCoroutine(AsyncCall(func));
        }

        public static void CallInMainThread<T>(Action<T> func, T t) {
            if (func == null) {
                Debug.Log("jump null callback");
                return;
            }
            MainThreadDispatcher.SendStartCoroutine(AsyncCall<T>(func, t));
        }

        public static void CallInMainThread<T ,K>(Action<T,K> func, T t,K k) {
            if (func == null) {
                return;
            }
            MainThreadDispatcher.SendStartCoroutine(AsyncCall<T, K>(func, t,k));
        }

        public static void CallInMainThread<T, K,L>(Action<T, K,L> func, T t, K k,L l) {
            if (func == null) {
                return;
            }
            MainThreadDispatcher.SendStartCoroutine(AsyncCall<T, K,L>(func, t, k,l));
        }

        /// <summary>
        /// Writes each byte as its decimal value followed by a space; for example {1, 255} with the
        /// default length -1 gives "1 255 ". A length beyond the array's size throws.
        /// </summary>
        public static string GetBytesString(byte[] array, int length = -1) {
            if (length == -1) {
                length = array.Length;
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            for (var i = 0; i < length; i++) {
                sb.Append(Convert.ToInt16(array[i]));
                sb.Append(" ");
            }
            return sb.ToString();
        }

        public static bool IsInMainThread() {
            return MainThreadDispatcher.IsInMainThread;
        }

        public static void StartCoroutineInMain(IEnumerator routine) {
            MainThreadDispatcher.SendStartCoroutine(routine);
        }

        /** 重复执行 执行时间不确定*/
        public static System.IDisposable RepeadCall(Action func, long milliSeonds) {
            // Interval first fires after one period, not at once, and keeps firing until the
            // returned subscription is disposed.
            return Observable.Interval(TimeSpan.FromMilliseconds(milliSeonds))
                .ObserveOn(Scheduler.CurrentThread)
                .Subscribe(x => {
                    func();
                }, e => {
                    Debug.LogException(e);
                });
        }

       

        /// <summary>
        /// Start times keyed by trace name; a name can be open only once until TraceEnd removes it.
        /// </summary>
        static Dictionary<string, DateTime> traceMap = new Dictionary<string, DateTime>();
        public static void TraceBegin(string name) {
            DateTime now = DateTime.Now;
            if (traceMap.ContainsKey(name)) {
                Debug.LogError("use same name:" + name);
                return;
            }
            traceMap.Add(name, now);
        }

        public static void TraceEnd(string name) {
            var exist = traceMap.ContainsKey(name);
            if (!exist) {
                Debug.LogError("not get name:" + name);
                return;
            }
            var t = traceMap[name];
            var now = DateTime.Now;
            var du = now.Subtract(t);
            traceMap.Remove(name);
            // Reports elapsed milliseconds through the error log; for example a begin at 10.000 s
            // and an end at 10.250 s gives 250.
            Debug.LogErrorFormat("trace {0} exec duration {1} ", name,du.TotalMilliseconds);
        }
    }
}
