// Stand-in for UniRx's Observable operators, Subscribe, AddTo and ObserveEveryValueChanged, on game time.
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using UnityEngine;
using UniRx.Triggers;

namespace UniRx
{
    internal sealed class AnonymousObservable<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;
        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }
        public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer);
    }

    public static class Observable
    {
        // An exception in a user function ends the stream with OnError, as in UniRx.
        static IObservable<R> Lift<T, R>(IObservable<T> source, Func<IObserver<R>, Action<T>> onNext) =>
            new AnonymousObservable<R>(o => source.Subscribe(Observer.Create(onNext(o), o.OnError, o.OnCompleted)));

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) =>
            Lift<T, T>(source, o => x =>
            {
                bool pass;
                try { pass = predicate(x); } catch (Exception e) { o.OnError(e); return; }
                if (pass) o.OnNext(x);
            });

        public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector) =>
            Lift<T, R>(source, o => x =>
            {
                R r;
                try { r = selector(x); } catch (Exception e) { o.OnError(e); return; }
                o.OnNext(r);
            });

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) =>
            Lift<T, T>(source, o => x =>
            {
                try { onNext(x); } catch (Exception e) { o.OnError(e); return; }
                o.OnNext(x);
            });

        // The first value, then completion (not Rx's blocking First).
        public static IObservable<T> First<T>(this IObservable<T> source) => new AnonymousObservable<T>(o =>
        {
            var d = new SingleAssignmentDisposable();
            bool done = false;
            d.Disposable = source.Subscribe(Observer.Create<T>(x =>
            {
                if (done) return;
                done = true;
                d.Dispose();
                o.OnNext(x);
                o.OnCompleted();
            }, o.OnError, () => o.OnError(new InvalidOperationException("sequence is empty"))));
            return d;
        });

        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component target) => new AnonymousObservable<T>(o =>
        {
            var d = new CompositeDisposable();
            d.Add(target.OnDestroyAsObservable().Subscribe(_ => { o.OnCompleted(); d.Dispose(); }));
            if (!d.IsDisposed) d.Add(source.Subscribe(o));
            return d;
        });

        public static IObservable<long> Interval(TimeSpan period) => new AnonymousObservable<long>(o =>
        {
            float p = (float)period.TotalSeconds, next = Time.time + p;
            long n = 0;
            return MainThreadDispatcher.Every(() =>
            {
                if (Time.time >= next) { next += p; o.OnNext(n++); }
                return true;
            });
        });

        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) => new AnonymousObservable<T>(o =>
        {
            var queue = new Queue<(float at, Notification<T> n)>();
            float d = (float)dueTime.TotalSeconds;
            bool done = false;
            var job = MainThreadDispatcher.Every(() =>
            {
                while (!done && queue.Count > 0 && queue.Peek().at <= Time.time)
                {
                    var n = queue.Dequeue().n;
                    done = n.Kind == NotificationKind.OnCompleted;
                    n.Accept(o);
                }
                return !done;
            });
            return new CompositeDisposable(job, source.Subscribe(Observer.Create<T>(
                x => queue.Enqueue((Time.time + d, Notification.CreateOnNext(x))),
                o.OnError,
                () => queue.Enqueue((Time.time + d, Notification.CreateOnCompleted<T>())))));
        });

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            source.Subscribe(Observer.Create(onNext));

        // Disposed when the GameObject is destroyed; at once if it already is.
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null) disposable.Dispose();
            else gameObject.transform.OnDestroyAsObservable().Subscribe(_ => disposable.Dispose());
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable =>
            disposable.AddTo(component == null ? null : component.gameObject);

        // The value at once, then each frame's value when it changed; completes when a Unity source is destroyed.
        public static IObservable<P> ObserveEveryValueChanged<S, P>(this S source, Func<S, P> selector) where S : class =>
            new AnonymousObservable<P>(o =>
            {
                var unityObject = source as UnityEngine.Object;
                bool isUnity = source is UnityEngine.Object;
                if (isUnity && unityObject == null) { o.OnCompleted(); return Disposable.Empty; }
                var prev = selector(source);
                o.OnNext(prev);
                // Checks once a frame from the dispatcher's Update. UniRx's version also takes a
                // frame-count type that chooses the loop to check in, and a fast-destroy-check
                // flag.
                return MainThreadDispatcher.Every(() =>
                {
                    if (isUnity && unityObject == null) { o.OnCompleted(); return false; }
                    var cur = selector(source);
                    if (!EqualityComparer<P>.Default.Equals(cur, prev)) { prev = cur; o.OnNext(cur); }
                    return true;
                });
            });
    }
}
