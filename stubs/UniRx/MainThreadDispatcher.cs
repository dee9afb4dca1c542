// Stand-in for UniRx's MainThreadDispatcher: runs per-frame jobs (also DOTween's) from a hidden object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    internal sealed class MainThreadDispatcher : MonoBehaviour
    {
        sealed class Job : IDisposable
        {
            public Func<bool> Tick;
            public bool Dead;
            public void Dispose() { Dead = true; }
        }

        static MainThreadDispatcher instance;
        readonly List<Job> jobs = new List<Job>();

        // Runs tick once a frame until it answers false, throws, or the result is disposed.
        internal static IDisposable Every(Func<bool> tick)
        {
            if (instance == null)
            {
                var go = new GameObject("MainThreadDispatcher") { hideFlags = HideFlags.HideAndDontSave };
                DontDestroyOnLoad(go);
                instance = go.AddComponent<MainThreadDispatcher>();
            }
            var job = new Job { Tick = tick };
            instance.jobs.Add(job);
            return job;
        }

        void Update()
        {
            foreach (var job in jobs.ToArray())
            {
                if (job.Dead) continue;
                try { if (!job.Tick()) job.Dead = true; }
                catch (Exception e) { job.Dead = true; Debug.LogException(e); }
            }
            jobs.RemoveAll(j => j.Dead);
        }
    }
}
