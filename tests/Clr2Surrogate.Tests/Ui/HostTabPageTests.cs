/*
 * Checks that HostTabPage wraps a DTM control together with action and status areas, and that
 * HostForm stays hidden until a tab is added and then sizes itself to that tab.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cynorix.ClrExtension.Common.HostProcess;
using Cynorix.ClrExtension.Common.HostProcess.ButtonlessUi;
using Cynorix.ClrExtension.Common.HostProcess.ButtonlessUi.Texts;
using Fdt.Dtm;
using Frame;
using Xunit;

namespace Cynorix.ClrExtension.Tests.Ui
{
    public class HostTabPageTests
    {
        [Fact]
        public void HostsTheDtmControlInAFormSizedToIt()
        {
            var dtmControl = new UserControl { Size = new Size(300, 200) };
            var actions = new TestActions("Close");
            using (var form = new HostForm())
            using (var page = new HostTabPage())
            {
                page.SetDtmUi(dtmControl);
                page.InitializeActionArea(actions, actions);
                page.InitializeStatusArea(new UiStatusFacade(Guid.Empty) { OnlineState = OnlineState.Connected });

                // The page is the control's 300 x 200 plus 60 pixels of height for the action and
                // status areas; the control sits inside the first child container, not directly on
                // the page.
                Assert.Equal(new Size(300, 260), page.ClientSize);
                Assert.Equal(new Size(300, 200), page.Controls[0].Size);
                Assert.Same(dtmControl, page.Controls[0].Controls[0]);
                Assert.Equal(StandardButtonTexts.Close, page.Controls.OfType<ActionArea>().Single().Controls[0].Text);
                var statusStrip = (StatusStrip)page.Controls.OfType<StatusArea>().Single().Controls[0];
                Assert.Equal(DTMConnectionStates.Connected, statusStrip.Items[0].Text);

                // Showing a form without tabs is refused; adding the page makes it visible with
                // the page's width and a height between 260 and 300.
                form.Visible = true;
                Assert.False(form.Visible);
                form.AddTab(page);
                Assert.True(form.Visible);
                Assert.Equal(300, form.ClientSize.Width);
                Assert.InRange(form.ClientSize.Height, 260, 300);

                // Releasing disposes the DTM control and leaves its container empty.
                page.ReleaseDtmUi();
                Assert.True(dtmControl.IsDisposed);
                Assert.Empty(page.Controls[0].Controls);
            }
        }
    }
}
