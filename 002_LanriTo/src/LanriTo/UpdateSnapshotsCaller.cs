/*
 * Asks the SDK to update snapshots via the base caller's callback, then returns the snapshot id
 * given at construction.
 */
using DeleakerSDK;

namespace LanriTo
{
    class UpdateSnapshotsCaller : BaseSnapshotMakingCaller
    {
        private long _CurrentSnapshotId;

        public UpdateSnapshotsCaller(IDeSnapshotMakingCallback Callback, long CurrentSnapshotId)
        : base(null, Callback)
        {
            _CurrentSnapshotId = CurrentSnapshotId;
        }

        protected override long DoCall()
        {
            Api.DeleakerSDK_UpdateSnapshots(_Callback);
            // The update call yields no id, so the constructor's id is returned unchanged.
            return _CurrentSnapshotId;
        }
    }
}
