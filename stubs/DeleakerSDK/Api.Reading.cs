// Stand-in for DeleakerSDK.Api's snapshot-reading entry points of the native Deleaker engine (see README, "The engine stand-in").
using System.IO;

namespace DeleakerSDK
{
    public static partial class Api
    {
        public static int DeleakerSDK_OpenSnapshotDatabase(string path, out IDeSnapshotDatabase db)
        {
            db = File.Exists(path) ? new SnapshotDatabase(path) : null;
            return db != null ? 0 : unchecked((int)0x80070002);
        }

        public static int DeleakerSDK_CreateAllocationGroupFilter(out IDeAllocationGroupFilter f)
        {
            f = new AllocationGroupFilter();
            return 0;
        }
    }
}
