// Stand-in for UniRx.Triggers: components added to the GameObject that publish its engine callbacks.
using System;
using System.Reactive.Subjects;
using UnityEngine;

namespace UniRx.Triggers
{
    public class ObservableUpdateTrigger : MonoBehaviour
    {
        internal readonly Subject<Unit> update = new Subject<Unit>();
        void Update() { update.OnNext(Unit.Default); }
        void OnDestroy() { update.OnCompleted(); }
    }

    public class ObservableFixedUpdateTrigger : MonoBehaviour
    {
        internal readonly Subject<Unit> fixedUpdate = new Subject<Unit>();
        void FixedUpdate() { fixedUpdate.OnNext(Unit.Default); }
        void OnDestroy() { fixedUpdate.OnCompleted(); }
    }

    public class ObservableTrigger2DTrigger : MonoBehaviour
    {
        internal readonly Subject<Collider2D> enter = new Subject<Collider2D>(), exit = new Subject<Collider2D>();
        void OnTriggerEnter2D(Collider2D other) { enter.OnNext(other); }
        void OnTriggerExit2D(Collider2D other) { exit.OnNext(other); }
        void OnDestroy() { enter.OnCompleted(); exit.OnCompleted(); }
    }

    public class ObservableDestroyTrigger : MonoBehaviour
    {
        // An AsyncSubject also tells late subscribers that the object is gone.
        internal readonly AsyncSubject<Unit> destroy = new AsyncSubject<Unit>();
        void OnDestroy() { destroy.OnNext(Unit.Default); destroy.OnCompleted(); }
    }

    public static class ObservableTriggerExtensions
    {
        static T Get<T>(Component c) where T : Component
        {
            var t = c.GetComponent<T>();
            return t != null ? t : c.gameObject.AddComponent<T>();
        }

        public static IObservable<Unit> UpdateAsObservable(this Component c) =>
            c == null ? System.Reactive.Linq.Observable.Empty<Unit>() : Get<ObservableUpdateTrigger>(c).update;

        public static IObservable<Unit> FixedUpdateAsObservable(this Component c) =>
            c == null ? System.Reactive.Linq.Observable.Empty<Unit>() : Get<ObservableFixedUpdateTrigger>(c).fixedUpdate;

        public static IObservable<Collider2D> OnTriggerEnter2DAsObservable(this Component c) =>
            c == null ? System.Reactive.Linq.Observable.Empty<Collider2D>() : Get<ObservableTrigger2DTrigger>(c).enter;

        public static IObservable<Collider2D> OnTriggerExit2DAsObservable(this Component c) =>
            c == null ? System.Reactive.Linq.Observable.Empty<Collider2D>() : Get<ObservableTrigger2DTrigger>(c).exit;

        public static IObservable<Unit> OnDestroyAsObservable(this Component c) =>
            c == null ? System.Reactive.Linq.Observable.Return(Unit.Default) : Get<ObservableDestroyTrigger>(c).destroy;
    }
}
