/*
 * Streams the allocation groups of one snapshot from the SQLite snapshot database as
 * AllocationGroup objects, filtered, sorted and optionally paged. Both public constructors forward
 * to the private one. That constructor turns the Filter into parameterized WHERE conditions, the
 * sort mode and order into an ORDER BY clause and the range into LIMIT/OFFSET, then opens a
 * connection and executes the query immediately. The instance is its own enumerator: MoveNext
 * reads the next row into the current group, Reset reruns the command, and Dispose frees the
 * connection, command and reader, so a foreach gives one pass per instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DeleakerSDK;
using System.Windows.Forms;


namespace LanriTo.SnapshotDb
{
   public class AllocationGroupReader : IEnumerable<AllocationGroup>, IEnumerator<AllocationGroup>
   {
      private System.Data.SQLite.SQLiteConnection _Connection;
      private System.Data.SQLite.SQLiteCommand _Command;
      private System.Data.SQLite.SQLiteDataReader _Reader;
      private AllocationGroup _CurrentAllocationGroup;

      /// <summary>
      /// Returns every matching row; the range arguments are ignored because UseRange is false.
      /// </summary>
      public AllocationGroupReader(
         string SnapshotDbPath,
         long SnapshotId,
         Filter Filter,
         AllocationSortMode SortMode,
         SortOrder SortOrder)
         : this(SnapshotDbPath, SnapshotId, Filter, SortMode, SortOrder, false, 0, 0)
      {
      }

      /// <summary>
      /// Returns at most Count rows after skipping the first StartIndex rows in sort order. For
      /// example, StartIndex 100 and Count 50 give the 101st through 150th rows.
      /// </summary>
      public AllocationGroupReader(
         string SnapshotDbPath,
         long SnapshotId,
         Filter Filter,
         AllocationSortMode SortMode,
         SortOrder SortOrder,
         int StartIndex,
         int Count)
         : this(SnapshotDbPath, SnapshotId, Filter, SortMode, SortOrder, true, StartIndex, Count)
      {
      }

      private AllocationGroupReader(
         string SnapshotDbPath,
         long SnapshotId,
         Filter Filter,
         AllocationSortMode SortMode,
         SortOrder SortOrder,
         bool UseRange,
         int StartIndex,
         int Count)
      {
         // Generated names come from one counter across all filters, so Param0, Param1 and so on
         // never collide. Their values wait in Parameters until the command is created.
         int ParameterIndex = 0;
         Hashtable Parameters = new Hashtable();

         string Query =
            "SELECT rowid, value, type, type2, FileName, LineNumber, ModulePath, ModuleName, HitCount, Is32BitProcess, IsSizeAvailable, Size, pid, Time " +
            "FROM AllocationGroup WHERE Snapshot_id = @Snapshot_id ";
         string FilterString = "";

         // Conditions build up in FilterString without a leading AND. Each later clause prefixes
         // AND only when text already exists, and the whole string is joined to the snapshot
         // condition once at the end.
         if (Filter.IgnoreLeaksWithNoSourceFile)
         {
            FilterString +=
               " FileName <> '' ";
         }

         if (Filter.EnableExcludedFunctions)
         {
            string ExcludedFunctionsParameters = "";
            // Each function adds a placeholder to the IN list, for example " @Param0 ,  @Param1 "
            // for two names. An empty list leaves out the NOT IN clause entirely.
            foreach (string ExcludedFunction in Filter.ExcludedFunctions)
            {
               if (ExcludedFunctionsParameters.Length > 0)
               {
                  ExcludedFunctionsParameters += ", ";
               }

               string ExcludedFunctionParameter = string.Format("Param{0}", ParameterIndex++);
               Parameters.Add(ExcludedFunctionParameter, ExcludedFunction);
               ExcludedFunctionsParameters += string.Format(" @{0} ", ExcludedFunctionParameter);
            }

            if (ExcludedFunctionsParameters.Length > 0)
            {
               if (FilterString.Length > 0)
               {
                  FilterString += " AND ";
               }

               // Excludes any group that has at least one matching function name in
               // AllocationGroupFunctionName, linked through the group's rowid.
               FilterString +=
                  " rowid NOT IN (SELECT AllocationGroup_id FROM AllocationGroupFunctionName WHERE FunctionName IN (";
               FilterString += ExcludedFunctionsParameters;
               FilterString += ")) ";
            }
         }

         if (Filter.EnableExcludedModules)
         {
            if (Filter.ExcludedModuleDirs.Length > 0)
            {
               foreach (string ExcludedModuleDir in Filter.ExcludedModuleDirs)
               {
                  // Trailing backslashes and then forward slashes are removed, so C:\Lib\ becomes
                  // C:\Lib before it is compared with ModuleDir.
                  string NormalizedModuleDir = ExcludedModuleDir.TrimEnd('\\').TrimEnd('/');

                  if (FilterString.Length > 0)
                  {
                     FilterString += " AND ";
                  }

                  string ModuleDirParameter = string.Format("Param{0}", ParameterIndex++);
                  Parameters.Add(ModuleDirParameter, NormalizedModuleDir);
                  FilterString += string.Format(" ModuleDir <> @{0} ", ModuleDirParameter);
               }
            }

            if (Filter.ExcludedModuleNames.Length > 0)
            {
               foreach (string ExcludedModuleName in Filter.ExcludedModuleNames)
               {
                  if (FilterString.Length > 0)
                  {
                     FilterString += " AND ";
                  }

                  string ModuleNameParameter = string.Format("Param{0}", ParameterIndex++);
                  Parameters.Add(ModuleNameParameter, ExcludedModuleName);
                  // The same placeholder appears twice, so an entry excludes rows that match it
                  // either as a module name or as a module path.
                  FilterString += string.Format(" ModuleName <> @{0} AND ModulePath <> @{0} ", ModuleNameParameter);
               }
            }
         }

         if (Filter.FilterByLeakType)
         {
            if (FilterString.Length > 0)
            {
               FilterString += " AND ";
            }

            // Add parenthsis because it contains OR alternatives.
            FilterString += " ( " + Utils.GetLeakTypeSqlCondition(Filter.FilterLeakType) + " ) ";
         }

         if (Filter.FilterByModulePath)
         {
            if (FilterString.Length > 0)
            {
               FilterString += " AND ";
            }

            // The @ModulePath value is bound under the same FilterByModulePath check, so the
            // placeholder and its value always appear together.
            FilterString += " ModulePath = @ModulePath ";
         }

         if (FilterString.Length > 0)
         {
            Query += " AND ";
            Query += FilterString;
         }

         // Each sort appends the direction keyword after its column list, so the keyword binds
         // only to the last column; LeakType thus orders type ascending and type2 in the chosen
         // direction.
         switch (SortMode)
         {
            // No ORDER BY is added, so rows come back in whatever order SQLite produces.
            case AllocationSortMode.None:
               {
                  break;
               }
            case AllocationSortMode.HitCount:
               {
                  Query += " ORDER BY ";
                  Query += " HitCount ";
                  Query += SortOrder == SortOrder.Descending ? " DESC " : " ASC ";
                  break;
               }
            case AllocationSortMode.LeakType:
               {
                  Query += " ORDER BY ";
                  Query += " type, type2 ";
                  Query += SortOrder == SortOrder.Descending ? " DESC " : " ASC ";
                  break;
               }
            case AllocationSortMode.ModuleName:
               {
                  Query += " ORDER BY ";
                  Query += " ModuleName ";
                  Query += SortOrder == SortOrder.Descending ? " DESC " : " ASC ";
                  break;
               }
            case AllocationSortMode.ModulePath:
               {
                  Query += " ORDER BY ";
                  Query += " ModulePath ";
                  Query += SortOrder == SortOrder.Descending ? " DESC " : " ASC ";
                  break;
               }
            case AllocationSortMode.Size:
               {
                  Query += " ORDER BY ";
                  // IsSizeAvailable DESC always lists groups with a known size first; only Size
                  // follows the chosen direction.
                  Query += " IsSizeAvailable DESC, Size ";
                  Query += SortOrder == SortOrder.Descending ? " DESC " : " ASC ";
                  break;
               }
            case AllocationSortMode.FileName:
               {
                  Query += " ORDER BY ";
                  Query += " FileName ";
                  Query += SortOrder == SortOrder.Descending ? " DESC " : " ASC ";
                  break;
               }
         case AllocationSortMode.Value:
            {
               Query += " ORDER BY ";
               Query += " value ";
               Query += SortOrder == SortOrder.Descending ? " DESC " : " ASC ";
               break;
            }
         case AllocationSortMode.Pid:
            {
               Query += " ORDER BY ";
               Query += " pid ";
               Query += SortOrder == SortOrder.Descending ? " DESC " : " ASC ";
               break;
            }
         case AllocationSortMode.Timestamp:
            {
               Query += " ORDER BY ";
               Query += " Time ";
               Query += SortOrder == SortOrder.Descending ? " DESC " : " ASC ";
               break;
            }
         default:
            {
               Query += " ORDER BY ";
               Query += " value ";
               Query += SortOrder == SortOrder.Descending ? " DESC " : " ASC ";
               break;
            }
         }

         // Every earlier fragment ends with a space, so LIMIT can follow directly. Count and
         // StartIndex are formatted into the text rather than bound as parameters.
         if (UseRange)
         {
            Query +=
               string.Format("LIMIT {0} OFFSET {1};", Count, StartIndex);
         }

         _Connection = Utils.GetDBConnection(SnapshotDbPath);
         _Command = new System.Data.SQLite.SQLiteCommand(Query, _Connection);
         // Snapshot_id and ModulePath are bound outside the Parameters table. All names omit the @
         // prefix and match the @ placeholders in the query.
         _Command.Parameters.AddWithValue("Snapshot_id", SnapshotId);
         if (Filter.FilterByModulePath)
         {
            _Command.Parameters.AddWithValue("ModulePath", Filter.FilterModulePath);
         }

         foreach (string Parameter in Parameters.Keys)
         {
            _Command.Parameters.AddWithValue(Parameter, (string)Parameters[Parameter]);
         }
         
         _Reader = _Command.ExecuteReader();
      }

      #region IEnumerable<AllocationGroup> Members

      public IEnumerator<AllocationGroup> GetEnumerator()
      {
         return this;
      }

      #endregion

      #region IEnumerable Members

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
         return this;
      }

      #endregion

      #region IEnumerator<AllocationGroup> Members

      public AllocationGroup Current
      {
         get
         {
            return _CurrentAllocationGroup;
         }
      }

      public void Dispose()
      {
         if (_Connection != null)
         {
            _Connection.Dispose();
            _Connection = null;
         }

         if (_Command != null)
         {
            _Command.Dispose();
            _Command = null;
         }

         if (_Reader != null)
         {
            _Reader.Dispose();
            _Reader = null;
         }
      }

      #endregion

      #region IEnumerator Members

      object System.Collections.IEnumerator.Current
      {
         get
         {
            return _CurrentAllocationGroup;
         }
      }

      /// <summary>
      /// Returns false once the reader has been disposed. Otherwise a successful read replaces the
      /// current group, and a failed read leaves the previous group in Current.
      /// </summary>
      public bool MoveNext()
      {
         if (_Reader == null)
         {
            return false;
         }

         bool Result = _Reader.Read();
         if (Result)
         {
            // SQLite integer columns arrive boxed as long, so each one is unboxed as long before
            // narrowing; unboxing straight to int or to an enum would throw InvalidCastException.
            long Id = (long)_Reader[0];
            // In an unchecked context the conversion keeps the bit pattern, so a stored -1 becomes
            // 18446744073709551615.
            ulong Value = (ulong)(long)_Reader[1];
            DeEnumObjectType Type = (DeEnumObjectType)(int)(long)_Reader[2];
            DeEnumObjectType2 Type2 = (DeEnumObjectType2)(int)(long)_Reader[3];
            string FileName = (string)_Reader[4];
            int Line = (int)(long)_Reader[5];
            string ModulePath = (string)_Reader[6];
            string ModuleName = (string)_Reader[7];
            int HitCount = (int)(long)_Reader[8];
            // Flags are stored as integers, and any nonzero value reads as true.
            bool Is32BitProcess = (long)_Reader[9] == 0L ? false : true;
            bool IsSizeAvailable = (long)_Reader[10] == 0L ? false : true;
            long Size = (long)_Reader[11];
            int pid = (int)(long)_Reader[12];
         // Time is converted through Utils.DateTimeFromUnixTimestampSeconds and then to local
         // time, so Timestamp depends on the current machine's time zone.
         DateTime timestamp = Utils.DateTimeFromUnixTimestampSeconds((long)_Reader[13]).ToLocalTime();

            _CurrentAllocationGroup = new AllocationGroup(
               Id,
               Value,
               Type,
               Type2,
               FileName,
               Line,
               ModulePath,
               ModuleName,
               HitCount,
               Is32BitProcess,
               IsSizeAvailable,
               Size,
              pid,
            timestamp);
         }

         return Result;
      }

      /// <summary>
      /// Disposes the current data reader and executes the stored command again, so the next
      /// MoveNext starts at the first row of the same query. After Dispose the command is null and
      /// nothing is re-executed.
      /// </summary>
      public void Reset()
      {
         if (_Reader != null)
         {
            _Reader.Dispose();
         }

         if (_Command != null)
         {
            _Reader = _Command.ExecuteReader();
         }
      }


      #endregion
   }
}
