// Stand-in for UniRx.Toolkit.ObjectPool<T>: reuses deactivated components instead of instantiating anew.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx.Toolkit
{
    public abstract class ObjectPool<T> : IDisposable where T : Component
    {
        readonly Queue<T> q = new Queue<T>();

        protected abstract T CreateInstance();

        public T Rent()
        {
            var instance = q.Count > 0 ? q.Dequeue() : CreateInstance();
            instance.gameObject.SetActive(true);
            return instance;
        }

        public void Return(T instance)
        {
            instance.gameObject.SetActive(false);
            q.Enqueue(instance);
        }

        // Destroys the pooled (returned) objects; rented ones are left to their users.
        public void Dispose()
        {
            while (q.Count > 0)
            {
                var instance = q.Dequeue();
                if (instance != null) UnityEngine.Object.Destroy(instance.gameObject);
            }
        }
    }
}
