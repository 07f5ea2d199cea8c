using System;
using LanriTo.SnapshotDb;

namespace LanriTo
{
    /// <summary>
    /// The subscriber fills SnapshotData; if none does, it stays null after the event.
    /// </summary>
    public delegate void MakeSnapshotEventHandler(object sender, MakeSnapshotEventArgs e);
    public delegate void OnStartedProcessDebuggingEventHandler(object sender, OnStartedProcessDebuggingEventArgs e);
    public delegate void OnStoppedProcessDebuggingEventHandler(object sender, OnStoppedProcessDebuggingEventArgs e);
    public delegate void OnSnapshotDatabaseClearedEventHandler(object sender, OnSnapshotDatabaseClearedEventArgs e);

    /// <summary>
    /// The engine asks the host for a snapshot; a subscriber makes it and sets SnapshotData.
    /// </summary>
    public class MakeSnapshotEventArgs : EventArgs
    {
        public string Name { get; private set; }
        /// <summary>
        /// Pid and Tid are int here, while the debugging events below carry a uint Pid.
        /// </summary>
        public int Pid { get; private set; }
        public int Tid { get; private set; }
        public SnapshotData SnapshotData { get; set; }

        public MakeSnapshotEventArgs(string name, int pid, int tid)
        {
            Name = name;
            Pid = pid;
            Tid = tid;
        }
    }

    public class OnStartedProcessDebuggingEventArgs : EventArgs
    {
        public uint Pid { get; private set; }
        public string Name { get; private set; }

        public OnStartedProcessDebuggingEventArgs(uint pid, string name)
        {
            Pid = pid;
            Name = name;
        }
    }

    public class OnStoppedProcessDebuggingEventArgs : EventArgs
    {
        public uint Pid { get; private set; }

        public OnStoppedProcessDebuggingEventArgs(uint pid)
        {
            Pid = pid;
        }
    }

    /// <summary>
    /// Carries no data; only the raising of the event matters.
    /// </summary>
    public class OnSnapshotDatabaseClearedEventArgs : EventArgs
    {
    }
}
