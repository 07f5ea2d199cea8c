/*
 * Maps each LeakType to a display name and back, lists every LeakType value, and expands a
 * LeakType into the SDK object types it groups. A static constructor fills both lookup tables and
 * the list once, before first use. The reverse table is derived from the forward one, so a name
 * added to the forward table is also found by FromString. ToObjectTypes does not use the tables
 * and returns a new array on each call.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;
using DeleakerSDK;

namespace LanriTo
{
    public static class LeakTypeExtensions
    {
        /// <summary>
        /// Non-generic tables keyed by boxed LeakType and by string; values are cast back when
        /// read.
        /// </summary>
        static Hashtable _LeakTypeToString = new Hashtable();
        static Hashtable _StringToLeakType = new Hashtable();
        static List<LeakType> _AllLeakTypes = new List<LeakType>();

        static LeakTypeExtensions()
        {
            _LeakTypeToString.Add(LeakType.Memory, "Memory");
            _LeakTypeToString.Add(LeakType.GDI, "GDI objects");
            _LeakTypeToString.Add(LeakType.User32, "User32 objects");
            _LeakTypeToString.Add(LeakType.Handles, "Handles");
            _LeakTypeToString.Add(LeakType.FileView, "File views");
            _LeakTypeToString.Add(LeakType.ActCtxCookie, "Activation context cookies");
            _LeakTypeToString.Add(LeakType.Fiber, "Fibers");
            _LeakTypeToString.Add(LeakType.CriticalSection, "Critical sections");
            _LeakTypeToString.Add(LeakType.EnvironmentString, "Environment strings");
            _LeakTypeToString.Add(LeakType.FlsSlot, "Fls slots");
            _LeakTypeToString.Add(LeakType.TlsSlot, "Tls slots");
            _LeakTypeToString.Add(LeakType.Atom, "Atoms");

            // Builds the reverse map from the forward one. Hashtable.Add throws on a duplicate
            // key, so every display name must be unique, or the type initializer fails and the
            // class cannot be used.
            foreach (LeakType x in _LeakTypeToString.Keys)
            {
                _StringToLeakType.Add(_LeakTypeToString[x], x);
            }

            // Taken from Enum.GetValues, so this list also holds any LeakType member missing from
            // the name table; ToString shows those as "<Unknown>".
            foreach (LeakType x in Enum.GetValues(typeof(LeakType)))
            {
                _AllLeakTypes.Add(x);
            }
        }

        public static ReadOnlyCollection<LeakType> GetAllLeakTypes()
        {
            return _AllLeakTypes.AsReadOnly();
        }

        /// <summary>
        /// A static method, not an extension, so it is called as LeakTypeExtensions.ToString(x).
        /// For example, GDI gives "GDI objects", and a value absent from the table gives
        /// "&lt;Unknown&gt;".
        /// </summary>
        public static string ToString(LeakType LeakType)
        {
            if (_LeakTypeToString.ContainsKey(LeakType))
            {
                return (string)_LeakTypeToString[LeakType];
            }

            return "<Unknown>";
        }

        /// <summary>
        /// Exact, case-sensitive lookup of a display name: "Fibers" gives Fiber, but "fibers",
        /// "&lt;Unknown&gt;" or any other text falls back to Memory, so the result alone does not
        /// show whether the name matched. A null argument makes Hashtable.ContainsKey throw.
        /// </summary>
        public static LeakType FromString(string strLeakType)
        {
            if (_StringToLeakType.ContainsKey(strLeakType))
            {
                return (LeakType)_StringToLeakType[strLeakType];
            }

            return LeakType.Memory;
        }

        /// <summary>
        /// Extension method that returns a fresh array on each call, so callers may change it.
        /// Memory expands to six object types and Handles to twelve.
        /// </summary>
        public static DeEnumObjectType[] ToObjectTypes(this LeakType LeakType)
        {
            switch (LeakType)
            {
                case LeakType.Memory:
                    return new DeEnumObjectType[]{
                         DeEnumObjectType.OBJECT_TYPE_MEMORY,
                         DeEnumObjectType.OBJECT_TYPE_NT_UNK_MEM,
                         DeEnumObjectType.OBJECT_TYPE_NT_VIRTUAL_ALLOC,
                         DeEnumObjectType.OBJECT_TYPE_NT_HEAP_ALLOC,
                         DeEnumObjectType.OBJECT_TYPE_NT_HEAP_CREATE,
                         DeEnumObjectType.OBJECT_TYPE_STGMEDIUM
                    };
                case LeakType.GDI:
                    return new DeEnumObjectType[]{
                         DeEnumObjectType.OBJECT_TYPE_HDC
                    };
                case LeakType.User32:
                    return new DeEnumObjectType[]{
                         DeEnumObjectType.OBJECT_TYPE_WNDCLASS,
                         DeEnumObjectType.OBJECT_TYPE_MAPVIEW,
                         DeEnumObjectType.OBJECT_TYPE_HHOOK,
                         DeEnumObjectType.OBJECT_TYPE_GETDC,
                         DeEnumObjectType.OBJECT_TYPE_EVENT_HOOK       
                    };
                case LeakType.Handles:
                    return new DeEnumObjectType[]{
                        DeEnumObjectType.OBJECT_TYPE_HANDLE,
                        DeEnumObjectType.OBJECT_TYPE_FINDFIRSTCHANGENOTIFICATION,
                        DeEnumObjectType.OBJECT_TYPE_INTERNET_HANDLE,
                        DeEnumObjectType.OBJECT_TYPE_FIND_FILE,
                        DeEnumObjectType.OBJECT_TYPE_FIND_VOLUME,
                        DeEnumObjectType.OBJECT_TYPE_HCRYPTPROV,
                        DeEnumObjectType.OBJECT_TYPE_NT_HANDLE,
                        DeEnumObjectType.OBJECT_TYPE_SRW_LOCK,
                        DeEnumObjectType.OBJECT_TYPE_NSPLOOKUPSERVICENEXT,
                        DeEnumObjectType.OBJECT_TYPE_THREADPOOL_WORK,
                        DeEnumObjectType.OBJECT_TYPE_THREADPOOL_TIMER,
                        DeEnumObjectType.OBJECT_TYPE_THREADPOOL_WAIT
                    };
                case LeakType.FileView:
                    return new DeEnumObjectType[]{
                        DeEnumObjectType.OBJECT_TYPE_FILEVIEW
                    };
                case LeakType.ActCtxCookie:
                    return new DeEnumObjectType[]{
                        DeEnumObjectType.OBJECT_TYPE_ACTCTX_COOKIE
                    };

                case LeakType.Fiber:
                    return new DeEnumObjectType[]{
                        DeEnumObjectType.OBJECT_TYPE_FIBER
                    };
                case LeakType.CriticalSection:
                    return new DeEnumObjectType[]{
                        DeEnumObjectType.OBJECT_TYPE_INIT_CRITICAL_SECTION
                    };
                case LeakType.EnvironmentString:
                    return new DeEnumObjectType[]{
                        DeEnumObjectType.OBJECT_TYPE_ENV,
                        DeEnumObjectType.OBJECT_TYPE_ENVIRONMENTSTRINGS
                    };
                case LeakType.FlsSlot:
                    return new DeEnumObjectType[]{
                        DeEnumObjectType.OBJECT_TYPE_FLS_SLOT
                    };
                case LeakType.TlsSlot:
                    return new DeEnumObjectType[]{
                        DeEnumObjectType.OBJECT_TYPE_TLS_SLOT
                    };
                case LeakType.Atom:
                    return new DeEnumObjectType[]{
                        DeEnumObjectType.OBJECT_TYPE_ATOM
                    };
                // Reached by any LeakType value without a case above; the empty array lets callers
                // loop over the result without a null check.
                default:
                    return new DeEnumObjectType[0];
            }
        }
    }
}
