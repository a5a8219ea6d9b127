using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.ZenraNo {
    /// <summary>
    /// Per-frame handlers run newest first. A handler returning false is removed; after a modal
    /// handler the older ones are skipped for that frame, so Escape reaches only the top window.
    /// </summary>
    public static class BEvents {
        class Handler {
            public MonoBehaviour owner;
            public Func<bool> handler;
            public bool modal;
        }

        class Driver : MonoBehaviour {
            void Update() {
                Run();
            }
        }

        private static readonly List<Handler> handlers = new List<Handler>();
        private static Driver driver;

        public static void AddHandler(MonoBehaviour owner, Func<bool> handler, bool modal) {
            if (!driver) {
                var go = new GameObject("BEvents");
                go.hideFlags = HideFlags.HideInHierarchy;
                Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<Driver>();
            }
            handlers.Add(new Handler { owner = owner, handler = handler, modal = modal });
        }

        public static void RemoveHandler(MonoBehaviour owner, Func<bool> handler) {
            handlers.RemoveAll(h => h.owner == owner && h.handler == handler);
        }

        private static void Run() {
            handlers.RemoveAll(h => !h.owner);
            foreach (var h in handlers.AsEnumerable().Reverse().ToArray()) {
                // An earlier handler may have removed this one during the frame.
                if (!handlers.Contains(h) || !h.owner) continue;
                if (!h.handler()) handlers.Remove(h);
                if (h.modal) break;
            }
        }
    }
}
