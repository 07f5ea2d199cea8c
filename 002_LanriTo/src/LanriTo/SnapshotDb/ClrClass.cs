/*
 * Immutable record of one class entry: id, name, count, total size and process id, copied from the
 * constructor arguments without checks and exposed only through getters.
 */
namespace LanriTo.SnapshotDb
{
   public class ClrClass
   {
      // Key data
      private long _classId;
      private string _className;
      private int _count;
      private long _totalSize;
      private int _pid;

      // Key data properties
      public long ClassId { get { return _classId; } }
      public string ClassName { get { return _className; } }
      public int Count { get { return _count; } }
      public long TotalSize { get { return _totalSize; } }
      public int Pid { get { return _pid; } }

      public ClrClass(
         long classId,
         string className,
         int count,
         long totalSize,
         int pid)
      {
         this._classId = classId;
         this._className = className;
         this._count = count;
         this._totalSize = totalSize;
         this._pid = pid;
      }
   }
}
