using System;


namespace LanriTo.SnapshotDb
{
   /// <summary>
   /// Enum defining how CLR objects should be sorted.
   /// </summary>
   public enum ClrObjectSortMode
   {
      /// <summary>
      /// No specific ordering.
      /// </summary>
      None = 0,

      /// <summary>
      /// CLR Type (name)
      /// </summary>
      Name,

      /// <summary>
      /// Object size
      /// </summary>
      Size,

      /// <summary>
      /// Process ID
      /// </summary>
      ProcessId
   }
}
