// Stand-in for Unity's Addressables (LoadAssetAsync, Release) and its AsyncOperationHandle. A TextAsset
// address "A/B" is the game's data file <AppContext.BaseDirectory>/Localization/A/B.json; the load
// completes on the next frame, Succeeded or Failed.
using System;
using System.IO;
using Stubs;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    // A struct as in Unity; it wraps the shared state so that `handle.Completed += ...` works on a copy.
    public struct AsyncOperationHandle<TObject>
    {
        internal class State
        {
            public AsyncOperationStatus status;
            public TObject result;
            public bool done;
            public Action<AsyncOperationHandle<TObject>> completed;
        }

        readonly State state;

        internal AsyncOperationHandle(State state)
        {
            this.state = state;
        }

        public AsyncOperationStatus Status { get { return state == null ? AsyncOperationStatus.None : state.status; } }
        public TObject Result { get { return state == null ? default(TObject) : state.result; } }

        // Raised once the load is done; a handler added after that runs at once.
        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add
            {
                if (state.done) value(this);
                else state.completed += value;
            }
            remove
            {
                state.completed -= value;
            }
        }

        internal void Complete(AsyncOperationStatus status, TObject result)
        {
            state.status = status;
            state.result = result;
            state.done = true;
            Action<AsyncOperationHandle<TObject>> handlers = state.completed;
            state.completed = null;
            if (handlers != null) handlers(this);
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            var handle = new AsyncOperationHandle<TObject>(new AsyncOperationHandle<TObject>.State());
            Engine.Later(() =>
            {
                string path = Path.Combine(AppContext.BaseDirectory, "Localization", key + ".json");
                if (typeof(TObject) == typeof(TextAsset) && File.Exists(path))
                {
                    handle.Complete(AsyncOperationStatus.Succeeded, (TObject)(object)new TextAsset(File.ReadAllText(path)));
                }
                else
                {
                    Debug.LogError("Addressables: no asset for key '" + key + "'");
                    handle.Complete(AsyncOperationStatus.Failed, default(TObject));
                }
            });
            return handle;
        }

        // Frees a loaded asset in Unity; nothing is kept here to free.
        public static void Release<TObject>(AsyncOperationHandle<TObject> handle)
        {
        }
    }
}
