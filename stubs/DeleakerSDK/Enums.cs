// Stand-in for the enums of the Deleaker engine's interop assembly (see README, "The engine stand-in").
namespace DeleakerSDK
{
    // The console and LanriTo write some members in two naming styles; both are declared.
    public enum DeEnumApplicationType
    {
        ApplicationType_Standalone = 0,
        AT_FORM = 1,
    }

    public enum DeEnumProcessType
    {
        Unknown = 0,
    }

    public enum DeEnumOption : uint
    {
        OPT_MONITOR = 1,
        OPT_HEAP_ALLOCATIONS_FASTTRACK = 2,
    }

    public enum DeEnumProfilerMode
    {
        UnmanagedMode = 0,
        SamplingMode = 1,
    }

    public enum DeEnumLogLevel
    {
        LL_INFO = 0,
        LL_WARNING = 1,
        LL_ERROR = 2,
    }

    public enum DeEnumObjectType
    {
        OBJECT_TYPE_MEMORY = 0,
        OBJECT_TYPE_NT_UNK_MEM,
        OBJECT_TYPE_NT_VIRTUAL_ALLOC,
        OBJECT_TYPE_NT_HEAP_ALLOC,
        OBJECT_TYPE_NT_HEAP_CREATE,
        OBJECT_TYPE_STGMEDIUM,
        OBJECT_TYPE_HDC,
        OBJECT_TYPE_WNDCLASS,
        OBJECT_TYPE_MAPVIEW,
        OBJECT_TYPE_HHOOK,
        OBJECT_TYPE_GETDC,
        OBJECT_TYPE_EVENT_HOOK,
        OBJECT_TYPE_HANDLE,
        OBJECT_TYPE_FINDFIRSTCHANGENOTIFICATION,
        OBJECT_TYPE_INTERNET_HANDLE,
        OBJECT_TYPE_FIND_FILE,
        OBJECT_TYPE_FIND_VOLUME,
        OBJECT_TYPE_HCRYPTPROV,
        OBJECT_TYPE_NT_HANDLE,
        OBJECT_TYPE_SRW_LOCK,
        OBJECT_TYPE_NSPLOOKUPSERVICENEXT,
        OBJECT_TYPE_THREADPOOL_WORK,
        OBJECT_TYPE_THREADPOOL_TIMER,
        OBJECT_TYPE_THREADPOOL_WAIT,
        OBJECT_TYPE_FILEVIEW,
        OBJECT_TYPE_ACTCTX_COOKIE,
        OBJECT_TYPE_FIBER,
        OBJECT_TYPE_INIT_CRITICAL_SECTION,
        OBJECT_TYPE_ENV,
        OBJECT_TYPE_ENVIRONMENTSTRINGS,
        OBJECT_TYPE_FLS_SLOT,
        OBJECT_TYPE_TLS_SLOT,
        OBJECT_TYPE_ATOM,
    }

    public enum DeEnumObjectType2
    {
        None = 0,
    }

    // Numbered like LanriTo.SnapshotDb.AllocationSortMode, so a cast between them is exact.
    public enum DeAllocationGroupSortMode
    {
        AllocationGroupSortMode_NoSort = 0,
        DEALLOCATIONGROUPSORTMODE_BY_COUNT = 1,
        DEALLOCATIONGROUPSORTMODE_BY_LEAK_TYPE = 2,
        DEALLOCATIONGROUPSORTMODE_BY_MODNAME = 3,
        DEALLOCATIONGROUPSORTMODE_BY_MODPATH = 4,
        DEALLOCATIONGROUPSORTMODE_BY_SIZE = 5,
        DEALLOCATIONGROUPSORTMODE_BY_SOURCE_FILE = 6,
        DEALLOCATIONGROUPSORTMODE_BY_VALUE = 7,
        DEALLOCATIONGROUPSORTMODE_BY_PID = 8,
        DEALLOCATIONGROUPSORTMODE_BY_TIMESTAMP = 9,
        DEALLOCATIONGROUPSORTMODE_BY_SEQUENCE_ID = 10,
        DEALLOCATIONGROUPSORTMODE_BY_TID = 11,
    }

    // Numbered like System.Windows.Forms.SortOrder, so a cast between them is exact.
    public enum DeSortOrder
    {
        SortOrder_None = 0,
        SortOrder_Ascending = 1,
        SortOrder_Descending = 2,
    }

    public enum DeEnumLongOperation
    {
        LongOperation_LoadingSymbols = 0,
    }

    public enum DeSnapshotMakingStep
    {
        SnapshotMakingStep_CollectingAllocations = 0,
        SnapshotMakingStep_SavingSnapshot = 1,
    }
}
