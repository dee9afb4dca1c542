// Stand-in for UniRx's Unit and ReactiveProperty<T> (with its Bool/Int/Float serializable subclasses).
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using UnityEngine;

namespace UniRx
{
    [Serializable]
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
        public override string ToString() => "()";
    }

    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>, IDisposable
    {
        [SerializeField] T value;
        Subject<T> publisher;
        bool disposed;

        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) { value = initialValue; }

        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                publisher?.OnNext(value);
            }
        }

        // The current value is published at once, then each change.
        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (disposed) { observer.OnCompleted(); return System.Reactive.Disposables.Disposable.Empty; }
            observer.OnNext(value);
            return (publisher ??= new Subject<T>()).Subscribe(observer);
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            publisher?.OnCompleted();
        }

        public override string ToString() => value == null ? "null" : value.ToString();
    }

    [Serializable] public class BoolReactiveProperty : ReactiveProperty<bool> { public BoolReactiveProperty() { } public BoolReactiveProperty(bool initialValue) : base(initialValue) { } }
    [Serializable] public class IntReactiveProperty : ReactiveProperty<int> { public IntReactiveProperty() { } public IntReactiveProperty(int initialValue) : base(initialValue) { } }
    [Serializable] public class FloatReactiveProperty : ReactiveProperty<float> { public FloatReactiveProperty() { } public FloatReactiveProperty(float initialValue) : base(initialValue) { } }
}
