// Stand-in for UniRx: hands on to System.Reactive. Timer and Interval run on engine time
// (a HistoricalScheduler that the engine moves on each frame).
using System;
using System.Collections;
using System.Reactive.Concurrency;
using System.Threading;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<long> Timer(TimeSpan dueTime) =>
            System.Reactive.Linq.Observable.Timer(dueTime, Engine.Scheduler);

        public static IObservable<long> Interval(TimeSpan period) =>
            System.Reactive.Linq.Observable.Interval(period, Engine.Scheduler);

        public static IObservable<T> ObserveOn<T>(this IObservable<T> source, IScheduler scheduler) =>
            System.Reactive.Linq.Observable.ObserveOn(source, scheduler);
    }

    public static class Scheduler
    {
        public static IScheduler CurrentThread => System.Reactive.Concurrency.Scheduler.CurrentThread;
    }

    public static class MainThreadDispatcher
    {
        public static bool IsInMainThread => Thread.CurrentThread == Engine.MainThread;

        /// <summary>Starts at once on the engine's thread, else on the next frame.</summary>
        public static void SendStartCoroutine(IEnumerator routine)
        {
            if (IsInMainThread)
            {
                Engine.StartCoroutine(routine, null);
            }
            else
            {
                Engine.FromOtherThreads.Enqueue(routine);
            }
        }
    }
}
