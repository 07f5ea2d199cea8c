/*
 * Static helpers for snapshot databases. They open SQLite connections, count a snapshot's classes,
 * turn a leak type into a SQL condition and convert Unix timestamps. They also copy a snapshot
 * database file and then prune the copy to the requested snapshots, and export one snapshot's
 * allocation groups with their stack traces to XML. Every SDK enumeration goes through
 * DeEnumXXXWrapper inside a using block, so each enumerator is closed even when an exception is
 * thrown. The XML export checks the host's license and writes placeholder text instead of source
 * details when the license is missing or not registered.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Xml;
using DeleakerSDK;

namespace LanriTo.SnapshotDb
{
  public class Utils
  {
    /// <summary>
    /// The connection is already open when returned; the caller owns it and must dispose it.
    /// </summary>
    public static SQLiteConnection GetDBConnection(string dbPath)
    {
      SQLiteConnection connection = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = dbPath }.ToString());
      connection.Open();
      return connection;
    }

    /// <summary>
    /// Counts the rows ClrObjectsControl lists: the snapshot's classes.
    /// </summary>
    public static int GetClrObjectsCount(string dbPath, long snapshotId)
    {
      // Each call opens and closes its own connection to the database file.
      using (SQLiteConnection connection = GetDBConnection(dbPath))
      using (SQLiteCommand command = new SQLiteCommand("SELECT COUNT(*) FROM ClrClass WHERE Snapshot_id = @Snapshot_id", connection))
      {
        command.Parameters.AddWithValue("Snapshot_id", snapshotId);
        // SQLite returns COUNT(*) as a boxed 64-bit integer, so it is unboxed as long and then
        // narrowed; unboxing straight to int would throw.
        return (int)(long)command.ExecuteScalar();
      }
    }

    public static string GetLeakTypeSqlCondition(LeakType leakType)
    {
      // Joins one comparison per mapped object type, so types 2 and 5 give "type = 2 OR type = 5".
      // The result has no surrounding parentheses, so it must be wrapped before it is combined
      // with AND.
      return string.Join(" OR ", Array.ConvertAll(LeakTypeExtensions.ToObjectTypes(leakType), t => "type = " + (int)t));
    }

    public static DateTime DateTimeFromUnixTimestampSeconds(long seconds)
    {
      // Counts seconds from the Unix epoch in UTC: 86400 gives exactly one day after the epoch,
      // and negative values give earlier times.
      return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds);
    }

		#region Serialization/Deserialization

		/// <summary>
		/// Copies the whole database file, then opens the copy and removes every snapshot whose Id
		/// is not in snapshotIds; a null array leaves the copy untouched.
		/// </summary>
		private static void SaveSnapshotsToFile(string SourceSnapshotDbPath, string TargetSnapshotDbPath, long[] snapshotIds, BackgroundWorker BackgroundWorker)
		{
			LanriTo.Utils.CopyFileWithProgress(SourceSnapshotDbPath, TargetSnapshotDbPath, BackgroundWorker);
			// A cancellation during the copy skips the pruning step.
			if (BackgroundWorker.CancellationPending)
				return;

			if (null != snapshotIds)
			{
				IDeSnapshotDatabase SnapshotDb;
				DeleakerSDK.Api.DeleakerSDK_OpenSnapshotDatabase(TargetSnapshotDbPath, out SnapshotDb);
				// Snapshots to remove are only collected during the enumeration and removed after
				// its enumerator is closed.
				List<IDeSnapshot> AllocationGroupsToBeDeleted = new List<IDeSnapshot>();
				using (DeEnumXXXWrapper<IDeEnumSnapshots, IDeSnapshot> snapshots = new DeEnumXXXWrapper<IDeEnumSnapshots, IDeSnapshot>(
					SnapshotDb.SnapshotCollection.Enum(),
					x => x.Close(),
					(IDeEnumSnapshots enumerator, out IDeSnapshot obj, out uint fetched) => enumerator.Next(1, out obj, out fetched),
					x => x.Reset()))
				{
					// Array.Exists scans the whole id array for each snapshot in the copy.
					foreach (IDeSnapshot snapshot in snapshots)
						if (!Array.Exists(snapshotIds, (x) => { return x == snapshot.Id; }))
							AllocationGroupsToBeDeleted.Add(snapshot);
				}
				foreach (IDeSnapshot snapshot in AllocationGroupsToBeDeleted)
					snapshot.Remove();
			}
		}

		/// <summary>
		/// A one-element id array keeps only that snapshot in the target file.
		/// </summary>
		public static void SaveSnapshotToFile(string SourceSnapshotDbPath, string TargetSnapshotDbPath, long SnapshotId, BackgroundWorker BackgroundWorker)
		{
			SaveSnapshotsToFile(SourceSnapshotDbPath, TargetSnapshotDbPath, new long[] { SnapshotId }, BackgroundWorker);
		}

		/// <summary>
		/// Passing null skips pruning, so the target is a plain copy of the source.
		/// </summary>
		public static void SaveAllSnapshotsToFile(string SourceSnapshotDbPath, string TargetSnapshotDbPath, BackgroundWorker BackgroundWorker)
		{
			SaveSnapshotsToFile(SourceSnapshotDbPath, TargetSnapshotDbPath, null, BackgroundWorker);
		}

    public static bool SnapshotsEqual(IDeSnapshot snapshot1, IDeSnapshot snapshot2)
    {
      // The database path is compared together with the Id, so equal Ids from two different files
      // count as different snapshots.
      return (snapshot1.SnapshotDbPath == snapshot2.SnapshotDbPath && snapshot1.Id == snapshot2.Id);
    }

    public static void ExportToXml(IDeSnapshot snapshot, string xmlFilePath, DeAllocationGroupSortMode sortMode,
      IDeAllocationGroupFilter filter, DeSortOrder sortOrder, DeleakerControlHost host)
    {
      // The user source file list is read once and reused for every stack trace below.
      List<string> excludeFolders = host.GetUserSourceFiles();
      using (XmlTextWriter sw = new XmlTextWriter(xmlFilePath, System.Text.Encoding.UTF8))
      {
        sw.Formatting = Formatting.Indented;
        sw.Indentation = 2;
        sw.IndentChar = ' ';
        // The output nests Snapshots, then Snapshot, Allocation, StackTrace and StackEntry; each
        // WriteEndElement below closes one of these levels.
        sw.WriteStartElement("Snapshots");
        sw.WriteStartElement("Snapshot");
        sw.WriteAttributeString("Name", snapshot.ReadableName);
        // Groups arrive in the filter, sort mode and sort order the caller passes in.
        using (DeEnumXXXWrapper<IDeEnumAllocationGroups, IDeAllocationGroup> allocationGroups = new DeEnumXXXWrapper<IDeEnumAllocationGroups, IDeAllocationGroup>(
          snapshot.AllocationGroupCollection.Enum(filter, sortMode, sortOrder, false, 0, -1),
          x => x.Close(),
          (IDeEnumAllocationGroups enumerator, out IDeAllocationGroup obj, out uint fetched) => enumerator.Next(1, out obj, out fetched),
          x => x.Reset()))
        {
          foreach (IDeAllocationGroup allocationGroup in allocationGroups)
          {
            sw.WriteStartElement("Allocation");
            // The value is zero-padded to 8 hex digits for 32-bit processes and to 16 otherwise,
            // so 0x1A in a 32-bit process is written as 0x0000001a.
            sw.WriteAttributeString("Value", "0x" + allocationGroup.Value.ToString(allocationGroup.Is32BitProcess ? "x8" : "x16"));
            sw.WriteAttributeString("Type", LanriTo.Utils.GetAllocationTypeName(allocationGroup.ObjectType, allocationGroup.ObjectType2));
            sw.WriteAttributeString("HitCount", allocationGroup.HitCount.ToString());
            // Size is written only when available, so readers of the file must treat it as
            // optional.
            if (allocationGroup.IsSizeAvailable)
              sw.WriteAttributeString("Size", allocationGroup.Size.ToString());
            // The license is read again for every allocation group, and again for every stack
            // entry below.
            License license = host.GetLicenseInformation();
            if (license != null && license._registered)
            {
              sw.WriteAttributeString("FileName", allocationGroup.FileName);
              // A line of -1 is written as an empty string.
              sw.WriteAttributeString("Line", -1 != allocationGroup.Line ? allocationGroup.Line.ToString() : "");
              sw.WriteAttributeString("ModulePath", allocationGroup.ModulePath);
              sw.WriteAttributeString("ModuleName", allocationGroup.ModuleName);
            }
            else
            {
              const string HiddenText = "<hidden in the demo version>";
              sw.WriteAttributeString("FileName", HiddenText);
              sw.WriteAttributeString("Line", HiddenText);
              // The module path and name are written in both branches; only the file name and line
              // are hidden.
              sw.WriteAttributeString("ModulePath", allocationGroup.ModulePath);
              sw.WriteAttributeString("ModuleName", allocationGroup.ModuleName);
            }
            sw.WriteStartElement("StackTrace");
            using (DeEnumXXXWrapper<IDeEnumStackEntries, IDeStackEntry> stackEntries = new DeEnumXXXWrapper<IDeEnumStackEntries, IDeStackEntry>(
              allocationGroup.StackTrace.Enum(excludeFolders.ToArray(), host.GetProperty<bool>("Settings", "ShowFullStack")),
              x => x.Close(),
              (IDeEnumStackEntries enumerator, out IDeStackEntry obj, out uint fetched) => enumerator.Next(1, out obj, out fetched),
              x => x.Reset()))
            {
              foreach (IDeStackEntry stackEntry in stackEntries)
              {
                sw.WriteStartElement("StackEntry");
                // Without a registered license, every attribute of a stack entry is replaced by
                // the placeholder.
                license = host.GetLicenseInformation();
                if (license != null && license._registered)
                {
                  sw.WriteAttributeString("Name", stackEntry.Name);
                  sw.WriteAttributeString("Line", -1 != stackEntry.Line ? stackEntry.Line.ToString() : "");
                  // The address is written in hex without padding, unlike the padded Value
                  // attribute of the allocation.
                  sw.WriteAttributeString("Address", string.Format("0x{0:x}", stackEntry.Address));
                  sw.WriteAttributeString("FileName", stackEntry.FileName);
                  sw.WriteAttributeString("FunctionName", stackEntry.FunctionName);
                  sw.WriteAttributeString("ModuleName", stackEntry.ModuleName);
                  sw.WriteAttributeString("ModulePath", stackEntry.ModulePath);
                }
                else
                {
                  const string HiddenText = "<hidden in the demo version>";
                  sw.WriteAttributeString("Name", HiddenText);
                  sw.WriteAttributeString("Line", HiddenText);
                  sw.WriteAttributeString("Address", HiddenText);
                  sw.WriteAttributeString("FileName", HiddenText);
                  sw.WriteAttributeString("FunctionName", HiddenText);
                  sw.WriteAttributeString("ModuleName", HiddenText);
                  sw.WriteAttributeString("ModulePath", HiddenText);
                }
                sw.WriteEndElement();
              }
            }
            // Closes StackTrace; the next call closes Allocation.
            sw.WriteEndElement();
            sw.WriteEndElement();
          }
        }
        // Closes Snapshot, then Snapshots, before the using block disposes the writer.
        sw.WriteEndElement();
        sw.WriteEndElement();
      }
    }

		#endregion
	}
}
