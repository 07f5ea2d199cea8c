/*
 * Describes one stored snapshot or snapshot diff in a snapshot database file and gives access to
 * its data. The constructor only copies values, and ReadableName derives a display name.
 * SnapshotData creates a new object for the same path and id on every access, and
 * GetModuleSymbolLoadInformation opens its own connection for a single lookup. Two instances are
 * equal when they share id and database path.
 */
using System;
using DeleakerSDK;
using System.Windows.Forms;


namespace LanriTo.SnapshotDb
{
   public class Snapshot
   {
      private string _SnapshotDbPath;
      private long _Id;
      private string _Name;
      private DateTime _Time;
      private bool _IsSnapshotDiff;
      private long _BeforeSnapshotId;
      private long _AfterSnapshotId;
      private bool _enableMicrosoftSymbolServers;
      private string _symbolFileLocations;

      public string SnapshotDbPath { get { return _SnapshotDbPath; } }
      public long Id { get { return _Id; } }
      public string Name { get { return _Name; } }
      public DateTime Time { get { return _Time; } }
      public bool IsSnapshotDiff { get { return _IsSnapshotDiff; } }
      public long BeforeSnapshotId { get { return _BeforeSnapshotId; } }
      public long AfterSnapshotId { get { return _AfterSnapshotId; } }
      /// <summary>
      /// An empty Name falls back to a generated label. A diff with Id 7 comparing snapshots 3 and
      /// 5 shows "Diff #7 (#3 - #5)", and plain snapshot 4 shows "Snapshot #4".
      /// </summary>
      public string ReadableName
      {
         get
         {
            if (IsSnapshotDiff)
            {
               if (Name.Length == 0)
               {
                  return string.Format("Diff #{0} (#{1} - #{2})", Id, BeforeSnapshotId, AfterSnapshotId);
               }

               return Name;
            }

            if (Name.Length == 0)
            {
               return string.Format("Snapshot #{0}", Id);
            }

            return Name;
         }
      }
      public bool EnableMicrosoftSymbolServers { get { return _enableMicrosoftSymbolServers; } }
      public string SymbolFileLocations { get { return _symbolFileLocations; } }

      public SnapshotData SnapshotData
      {
         get
         {
            return new SnapshotData(_SnapshotDbPath, _Id);
         }
      }

      public Snapshot(
         string SnapshotDbPath,
         long Id,
         string Name,
         DateTime Time,
         bool IsSnapshotDiff,
         long BeforeSnapshotId,
         long AfterSnapshotId,
         bool enableMicrosoftSymbolServers,
         string symbolFileLocations)
      {
         _SnapshotDbPath = SnapshotDbPath;
         _Id = Id;
         _Name = Name;
         _Time = Time;
         _IsSnapshotDiff = IsSnapshotDiff;
         _BeforeSnapshotId = BeforeSnapshotId;
         _AfterSnapshotId = AfterSnapshotId;
         _enableMicrosoftSymbolServers = enableMicrosoftSymbolServers;
         _symbolFileLocations = symbolFileLocations;
      }

      /// <summary>
      /// Name, time and the other fields are ignored, so two objects for the same row compare equal
      /// even when their display data differs.
      /// </summary>
      public override bool Equals(object obj)
      {
         if (obj is Snapshot)
         {
            Snapshot other = (Snapshot)obj;
            return Id == other.Id && SnapshotDbPath == other.SnapshotDbPath;
         }

         return false;
      }

      /// <summary>
      /// A constant hash stays consistent with Equals for any pair, since equal snapshots always
      /// share it.
      /// </summary>
      public override int GetHashCode()
      {
         return 1;
      }

      /// <summary>
      /// Get symbol load information for specified module.
      /// </summary>
      /// <param name="ModulePath">Module path to search information for.</param>
      /// <returns>Symbol load information for specified module, if available,
      /// otherwise a non null string indicating that there is no information available.</returns>
      public string GetModuleSymbolLoadInformation(string ModulePath)
      {
         // This default is returned unchanged when the query finds no row.
         string value = string.Format("No symbol load information available for {0}", ModulePath);

         string Query =
            "SELECT SymbolLoadInformation FROM Module " +
            "WHERE Snapshot_id = @Snapshot_id AND ModulePath = @ModulePath ";

         // The connection, command and reader are each scoped with using, so they are released
         // before the method returns, even on an exception.
         using (System.Data.SQLite.SQLiteConnection Connection = Utils.GetDBConnection(_SnapshotDbPath))
         {
            using (System.Data.SQLite.SQLiteCommand Command = new System.Data.SQLite.SQLiteCommand(Query, Connection))
            {
               Command.Parameters.AddWithValue("ModulePath", ModulePath);
               Command.Parameters.AddWithValue("Snapshot_id", _Id);
               using (System.Data.SQLite.SQLiteDataReader Reader = Command.ExecuteReader())
               {
                  // Only the first matching row is read; any further rows for the same module are
                  // ignored.
                  if (Reader.Read())
                  {
                     value = (string)Reader[0];
                  }
               }
            }
         }

         return value;
      }
   }
}
