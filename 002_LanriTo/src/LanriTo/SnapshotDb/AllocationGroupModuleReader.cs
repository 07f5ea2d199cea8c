/*
 * Counts the allocation groups of one snapshot per module path, using the same exclusion and
 * leak-type filters as the allocation group list, and streams the counts as AllocationGroupModule
 * objects. The constructor builds the SQL text and its parameter table, opens a connection and
 * runs the query at once. The class is both the enumerable and its own enumerator: MoveNext
 * advances the shared data reader, Current returns the last row built, and Dispose releases the
 * connection, command and reader. Because foreach disposes the enumerator it gets, a second pass
 * over the same object yields no rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DeleakerSDK;
using System.Windows.Forms;


namespace LanriTo.SnapshotDb
{
   public class AllocationGroupModuleReader : IEnumerable<AllocationGroupModule>, IEnumerator<AllocationGroupModule>
   {
      private System.Data.SQLite.SQLiteConnection _Connection;
      private System.Data.SQLite.SQLiteCommand _Command;
      private System.Data.SQLite.SQLiteDataReader _Reader;
      private AllocationGroupModule _CurrentModule;
      
      public AllocationGroupModuleReader(
         string SnapshotDbPath,
         long SnapshotId,
         Filter Filter)
      {
         // ParameterIndex is shared by every filter below, so each generated name (Param0, Param1
         // and so on) is unique within the query. Parameters holds the name-to-value pairs until
         // the command exists.
         int ParameterIndex = 0;
         Hashtable Parameters = new Hashtable();

         string Query =
            "SELECT ModulePath, COUNT(*) FROM AllocationGroup WHERE Snapshot_id = @Snapshot_id ";
         string FilterString = "";

         // FilterString collects conditions without a leading AND. Each later clause adds AND only
         // when text already precedes it, so an empty filter leaves only the snapshot condition.
         if (Filter.IgnoreLeaksWithNoSourceFile)
         {
            FilterString +=
               " FileName <> '' ";
         }

         if (Filter.EnableExcludedFunctions)
         {
            string ExcludedFunctionsParameters = "";
            // Two excluded functions give the list " @Param0 ,  @Param1 ", while an empty list
            // adds no clause at all.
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
                  // C:\Lib\ and C:\Lib yield the same parameter value. Each directory adds its own
                  // inequality, joined by AND.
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
                  // The same parameter is used twice, so an entry removes rows whose ModuleName or
                  // whose ModulePath equals it.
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

         if (FilterString.Length > 0)
         {
            Query += " AND ";
            Query += FilterString;
         }

         // ORDER BY 2 refers to the COUNT(*) column, so modules with the most groups come first.
         Query += " GROUP BY ModulePath ORDER BY 2 DESC ";

         _Connection = Utils.GetDBConnection(SnapshotDbPath);
         _Command = new System.Data.SQLite.SQLiteCommand(Query, _Connection);
         _Command.Parameters.AddWithValue("Snapshot_id", SnapshotId);
         // Names are bound without the @ prefix and match the @Snapshot_id and @ParamN
         // placeholders in the query.
         foreach (string Parameter in Parameters.Keys)
         {
            _Command.Parameters.AddWithValue(Parameter, (string)Parameters[Parameter]);
         }

         _Reader = _Command.ExecuteReader();
      }

      #region IEnumerable<AllocationGroupModule> Members

      public IEnumerator<AllocationGroupModule> GetEnumerator()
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

      #region IEnumerator<AllocationGroupModule> Members

      public AllocationGroupModule Current
      {
         get
         {
            return _CurrentModule;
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
            return _CurrentModule;
         }
      }

      /// <summary>
      /// Returns false once the reader is disposed. Otherwise each call reads one row and replaces
      /// the current module.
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
            // Column 0 is ModulePath and column 1 the group count. The count arrives boxed as
            // long, so it is unboxed as long before narrowing to int, because a direct int unbox
            // would throw InvalidCastException.
            string ModulePath = (string)_Reader[0];
            // The number of groups for the module, not a sum of their hit counts.
            int AllocationCount = (int)(long)_Reader[1];

            _CurrentModule = new AllocationGroupModule(
               ModulePath,
               AllocationCount);
         }

         return Result;
      }

      /// <summary>
      /// Discards the current data reader and reruns the stored command, so enumeration restarts at
      /// the first row with the same parameters. After Dispose the command is null and no new
      /// reader is created.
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
