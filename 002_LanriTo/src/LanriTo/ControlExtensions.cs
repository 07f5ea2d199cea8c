/*
 * Runs an action on the thread that owns a Windows Forms control, moving the call there from other
 * threads and either waiting for it (Synchronous) or queuing it.
 */
using System;
using System.Windows.Forms;

namespace LanriTo {
    public static class ControlExtensions {

        public static void SafeInvoke(this Control control, Action action, InvokeType invokeType) {
            if(control == null) {
                throw new ArgumentNullException(nameof(control));
            }
            if(control.InvokeRequired) {
                if(invokeType == InvokeType.Synchronous) {
                    // Calling SafeInvoke again on the owning thread means the disposed check and
                    // the action both run there.
                    control.Invoke(new Action(() => { SafeInvoke(control, action, invokeType); }));
                } else {
                    control.BeginInvoke(new Action(() => { SafeInvoke(control, action, invokeType); }));
                }
                return;
            }
            if(control.IsDisposed) {
                throw new ObjectDisposedException("Control is already disposed.");
            }
            action();
        }
    }
}
