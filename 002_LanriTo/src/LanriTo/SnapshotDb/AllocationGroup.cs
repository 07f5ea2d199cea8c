/*
 * Holds one allocation group row read from the snapshot database as an immutable object, and lists
 * the sort keys a reader can apply to such rows. AllocationGroupReader builds each instance in
 * MoveNext from one result row and passes every column straight to the constructor. The
 * constructor copies the arguments into private fields that are exposed only through getters, so
 * nothing changes an instance after construction.
 */
using System;
using DeleakerSDK;


namespace LanriTo.SnapshotDb
{
   public class AllocationGroup
   {
      // Key data
      private long _Id;
      private ulong _Value;
      private DeEnumObjectType _Type;
      private DeEnumObjectType2 _Type2;
      private string _FileName;
      private int _Line;
      private string _ModulePath;
      private string _ModuleName;
      private int _HitCount;
      private bool _Is32BitProcess;
      private bool _IsSizeAvailable;
      private long _Size;
      private int _Pid;
      private DateTime _timestamp;

      // Key data properties
      public long Id { get { return _Id; } }
      public ulong Value { get { return _Value; } }
      public DeEnumObjectType Type { get { return _Type; } }
      public DeEnumObjectType2 Type2 { get { return _Type2; } }
      public string FileName { get { return _FileName; } }
      public int Line { get { return _Line; } }
      public string ModulePath { get { return _ModulePath; } }
      public string ModuleName { get { return _ModuleName; } }
      public int HitCount { get { return _HitCount; } }
      public bool Is32BitProcess { get { return _Is32BitProcess; } }
      public bool IsSizeAvailable { get { return _IsSizeAvailable; } }
      public long Size { get { return _Size; } }
      public int Pid { get { return _Pid; } }
   public DateTime Timestamp { get { return _timestamp; } }

      /// <summary>
      /// Arguments are stored exactly as given, with no checks; null strings pass through
      /// unchanged.
      /// </summary>
      public AllocationGroup(
         long Id,
         ulong Value,
         DeEnumObjectType Type,
         DeEnumObjectType2 Type2,
         string FileName,
         int Line,
         string ModulePath,
         string ModuleName,
         int HitCount,
         bool Is32BitProcess,
         bool IsSizeAvailable,
         long Size,
         int pid,
       DateTime timestamp)
      {
         this._Id = Id;
         this._Value = Value;
         this._Type = Type;
         this._Type2 = Type2;
         this._FileName = FileName;
         this._Line = Line;
         this._ModulePath = ModulePath;
         this._ModuleName = ModuleName;
         this._HitCount = HitCount;
         this._Is32BitProcess = Is32BitProcess;
         this._IsSizeAvailable = IsSizeAvailable;
         this._Size = Size;
         this._Pid = pid;
       this._timestamp = timestamp;
      }
   }

   /// <summary>
   /// AllocationGroupReader turns each mode into an ORDER BY clause. None adds no clause, and any
   /// value outside this list falls back to ordering by value.
   /// </summary>
   public enum AllocationSortMode
   {
      None = 0,
      HitCount,
      LeakType,
      ModuleName,
      ModulePath,
      /// <summary>
      /// Size ordering first puts rows with IsSizeAvailable set ahead of those without, whatever
      /// direction is chosen.
      /// </summary>
      Size,
      FileName,
      Value,
      Pid,
      Timestamp,
   }
}
