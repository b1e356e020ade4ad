/*
 * Checks how StatusArea shows an IUiStatusFacade on the items of its StatusStrip and follows the
 * facade's change events. Tests address items by index: 0 online state, 1 the animated
 * communication icon, 2 data source, 4 parameter summary, and 3 and 5 the modified-in-DTM and
 * service-mode icons. Labels come from the DTMConnectionStates and DTMDataSources resources keyed
 * by enum names. The private icon timer is read by reflection, and a facade that throws on every
 * read checks that Initialize keeps what is already shown.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cynorix.ClrExtension.Common.HostProcess;
using Cynorix.ClrExtension.Common.HostProcess.ButtonlessUi;
using Cynorix.ClrExtension.Common.HostProcess.ButtonlessUi.Texts;
using Fdt.Dtm;
using Fdt.Dtm.DataAccess;
using Fdt.Dtm.Ui;
using Frame;
using Xunit;

namespace Cynorix.ClrExtension.Tests.Ui
{
    public class StatusAreaTests
    {
        [Fact]
        public void ShowsEachOnlineStateAndDataSource()
        {
            var facade = new UiStatusFacade(Guid.Empty);
            using (var area = new StatusArea())
            {
                area.Initialize(facade);
                ToolStripItemCollection items = Items(area);
                // Every OnlineState value needs a resource string of the same name, a tooltip
                // under "Tooltip" plus that name, and an image.
                foreach (OnlineState state in Enum.GetValues(typeof(OnlineState)))
                {
                    facade.OnlineState = state;
                    Assert.Equal(DTMConnectionStates.ResourceManager.GetString(state.ToString()), items[0].Text);
                    Assert.Equal(DTMConnectionStates.ResourceManager.GetString("Tooltip" + state), items[0].ToolTipText);
                    Assert.NotNull(items[0].Image);
                }
                foreach (DataSource source in Enum.GetValues(typeof(DataSource)))
                {
                    facade.DataSource = source;
                    // DataSource.None shows an empty item with no image and AutoSize off; every
                    // other source shows its resource text and an image.
                    bool shown = source != DataSource.None;
                    Assert.Equal(shown ? DTMDataSources.ResourceManager.GetString(source.ToString()) : string.Empty, items[2].Text);
                    Assert.Equal(shown, items[2].Image != null);
                    Assert.Equal(shown, items[2].AutoSize);
                }
            }
        }

        [Fact]
        public void IndicatorsFollowTheFacade()
        {
            var facade = new UiStatusFacade(Guid.Empty)
            {
                CommunicationInProgress = true,
                ModifiedInDtm = ModificationInDtm.UnequalToDevice,
                ServiceModeIsActive = true
            };
            using (var area = new StatusArea())
            {
                area.Initialize(facade);
                ToolStripItemCollection items = Items(area);
                // Communication in progress starts the icon timer with item 1 at ImageIndex 0;
                // ending it stops the timer and sets the index to -1.
                Assert.True(IconTimer(area).Enabled);
                Assert.Equal(0, items[1].ImageIndex);
                Assert.NotNull(items[3].Image);
                Assert.NotNull(items[5].Image);
                foreach (ParametersSummaryState state in Enum.GetValues(typeof(ParametersSummaryState)))
                {
                    facade.ParameterSummaryState = state;
                    // Every parameter summary state except NotModified shows an image on item 4.
                    Assert.Equal(state != ParametersSummaryState.NotModified, items[4].Image != null);
                }

                // The area must follow each setter at once through the facade's events, without a
                // new Initialize call.
                facade.CommunicationInProgress = false;
                facade.ModifiedInDtm = ModificationInDtm.EqualToDevice;
                facade.ServiceModeIsActive = false;
                Assert.False(IconTimer(area).Enabled);
                Assert.Equal(-1, items[1].ImageIndex);
                Assert.Null(items[3].Image);
                Assert.Null(items[5].Image);
            }
        }

        [Fact]
        public void AFacadeThatThrowsLeavesTheFieldsAsTheyWere()
        {
            var facade = new UiStatusFacade(Guid.Empty)
            {
                OnlineState = OnlineState.Connected,
                DataSource = DataSource.Device,
                CommunicationInProgress = true,
                ModifiedInDtm = ModificationInDtm.UnequalToDevice,
                ParameterSummaryState = ParametersSummaryState.Invalid,
                ServiceModeIsActive = true
            };
            using (var area = new StatusArea())
            {
                area.Initialize(facade);
                string before = Describe(area);
                // The second Initialize must not throw, and the timer flag and every item must
                // look exactly as before.
                area.Initialize(new ThrowingFacade());
                Assert.Equal(before, Describe(area));
            }
        }

        private static ToolStripItemCollection Items(Control area)
        {
            return ((StatusStrip)area.Controls[0]).Items;
        }

        private static Timer IconTimer(StatusArea area)
        {
            // Reads the private field by name, so renaming _communicationIconTimer breaks these
            // tests; Timer here is the Windows Forms timer.
            return (Timer)typeof(StatusArea).GetField("_communicationIconTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(area);
        }

        private static string Describe(StatusArea area)
        {
            // The snapshot joins the timer state with each item's text, tooltip, image presence
            // and image index.
            return IconTimer(area).Enabled + string.Concat(
                Items(area).Cast<ToolStripItem>().Select(i => "|" + i.Text + i.ToolTipText + (i.Image != null) + i.ImageIndex));
        }

        private sealed class ThrowingFacade : IUiStatusFacade
        {
            /// <summary>
            /// Subscriptions are accepted and discarded, so only the getters' exceptions reach
            /// StatusArea.
            /// </summary>
            public event CommunicationInProgressChangedHandler CommunicationInProgressChanged { add { } remove { } }

            public event DataSourceChangedHandler DataSourceChanged { add { } remove { } }

            public event ModifiedInDtmChangedHandler ModifiedInDtmChanged { add { } remove { } }

            public event ParametersSummaryStateChangedHandler ParametersSummaryStateChanged { add { } remove { } }

            public event OnlineStateChangedHandler OnlineStateChanged { add { } remove { } }

            public event ServiceModeActiveChangedHandler ServiceModeActiveChanged { add { } remove { } }

            public bool CommunicationInProgress => throw new InvalidOperationException();

            public OnlineState OnlineState => throw new InvalidOperationException();

            public DataSource DataSource => throw new InvalidOperationException();

            public ModificationInDtm ModifiedInDtm => throw new InvalidOperationException();

            public ParametersSummaryState ParameterSummaryState => throw new InvalidOperationException();

            public bool ServiceModeIsActive => throw new InvalidOperationException();
        }
    }
}
