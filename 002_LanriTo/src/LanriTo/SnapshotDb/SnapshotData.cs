namespace LanriTo.SnapshotDb
{
   /// <summary>
   /// Names one snapshot: its database file and its Id there.
   /// </summary>
   public class SnapshotData
   {
      private string _SnapshotDbPath;
      private long _Id;

      public string SnapshotDbPath { get { return _SnapshotDbPath; } }
      public long Id { get { return _Id; } }

      public SnapshotData(string snapshotDbPath, long id)
      {
         _SnapshotDbPath = snapshotDbPath;
         _Id = id;
      }
   }
}
