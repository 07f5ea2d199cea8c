using System;


namespace LanriTo.SnapshotDb
{
   /// <summary>
   /// Enum defining how CLR classes should be sorted.
   /// </summary>
   public enum ClrClassSortMode
   {
      /// <summary>
      /// No specific ordering.
      /// </summary>
      None = 0,
      ClassName,
      Count,
      TotalSize,
      ProcessId
   }
}
