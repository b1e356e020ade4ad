/*
 * Checks that closing the ConsoleWindow only hides it, while the Force Shutdown menu entry
 * actually closes it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Cynorix.ClrExtension.Common.HostProcess;
using Xunit;

namespace Cynorix.ClrExtension.Tests.Ui
{
    public class ConsoleWindowTests
    {
        [Fact]
        public void ClosingOnlyHidesTheWindowButForceShutdownClosesIt()
        {
            using (var window = new ConsoleWindow())
            {
                bool closed = false;
                window.FormClosed += (sender, e) => closed = true;
                // Reading Handle makes the native window exist before Close is tried.
                Assert.NotEqual(IntPtr.Zero, window.Handle);

                window.Close();
                Assert.False(closed);
                Assert.False(window.IsDisposed);

                // The first main menu item is expected to hold mnuForceShutdown in its drop-down.
                var tools = (ToolStripMenuItem)window.MainMenuStrip.Items[0];
                tools.DropDownItems.Cast<ToolStripItem>().Single(it => it.Name == "mnuForceShutdown").PerformClick();
                Assert.True(closed);
            }
        }
    }
}
