using DeleakerSDK;

namespace LanriTo
{
    /// <summary>
    /// One engine call that makes or updates snapshots and reports through the callback; Call
    /// returns the id of the snapshot it leaves current.
    /// </summary>
    abstract class BaseSnapshotMakingCaller
    {
        protected string _SnapshotDbPath;
        protected IDeSnapshotMakingCallback _Callback;

        protected BaseSnapshotMakingCaller(string SnapshotDbPath, IDeSnapshotMakingCallback Callback)
        {
            _SnapshotDbPath = SnapshotDbPath;
            _Callback = Callback;
        }

        protected abstract long DoCall();

        public long Call()
        {
            return DoCall();
        }
    }
}
