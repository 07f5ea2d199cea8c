/*
 * Maps a CLR object sort mode to the database column it orders by, using a table filled once in
 * the static constructor.
 */
using System.Collections.Generic;


namespace LanriTo.SnapshotDb
{
   public class ClrObjectSortModeDbFields
   {
      private static Dictionary<ClrObjectSortMode, string> _ClrObjectSortModeToString;

      static ClrObjectSortModeDbFields()
      {
         _ClrObjectSortModeToString = new Dictionary<ClrObjectSortMode, string>();
         _ClrObjectSortModeToString[ClrObjectSortMode.Name] = "name";
         _ClrObjectSortModeToString[ClrObjectSortMode.Size] = "size";
         _ClrObjectSortModeToString[ClrObjectSortMode.ProcessId] = "pid";
      }

      /// <summary>
      /// Returns false, with fieldName null, for modes absent from the table, including None.
      /// </summary>
      public static bool GetFieldName(ClrObjectSortMode ClrObjectSortMode, out string fieldName)
      {
         return _ClrObjectSortModeToString.TryGetValue(ClrObjectSortMode, out fieldName);
      }
   }
}
