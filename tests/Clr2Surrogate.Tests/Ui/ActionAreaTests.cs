/*
 * Checks how ActionArea turns standard and application-specific action sets into buttons, what
 * each button invokes, and how the row is laid out again when the sets change. TestActions plays
 * both action interfaces, is built from a short text form of the standard actions, and records
 * every invoked id. The helpers read buttons in left-to-right order and render them as text, so
 * expected values read like the visible button row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Cynorix.ClrExtension.Common.HostProcess.ButtonlessUi;
using Fdt;
using Fdt.Dtm.Ui;
using Xunit;

namespace Cynorix.ClrExtension.Tests.Ui
{
    public class ActionAreaTests
    {
        /// <summary>
        /// With Apply present, Close appears as an OK and Cancel pair sharing its enabled state,
        /// followed by Apply; Help is an image button, rendered "?".
        /// </summary>
        [Theory]
        [InlineData("Close Help", "Close ?")]
        [InlineData("Apply- Help-", "Apply- ?-")]
        [InlineData("Apply Close-", "OK- Cancel- Apply")]
        [InlineData("", "")]
        public void StandardButtonsFollowTheActionSet(string standardActions, string expected)
        {
            using (ActionArea area = CreateArea(new TestActions(standardActions)))
            {
                Assert.Equal(expected, Show(area));
            }
        }

        [Fact]
        public void ButtonsInvokeTheirActions()
        {
            var actions = new TestActions("Apply Close Help", new ApplicationSpecificActionItem(7, "Calibrate", true),
                                          new ApplicationSpecificActionItem(9, "Reset", false));
            using (ActionArea area = CreateArea(actions))
            {
                // Custom actions come first, Calibrate and the disabled Reset, then the standard
                // buttons.
                Assert.Equal("Calibrate Reset- OK Cancel Apply ?", Show(area));
                // Clicking the enabled buttons left to right yields 7 for Calibrate, Apply then
                // Close for OK, Close for Cancel, Apply, and Help for the image button.
                foreach (Button button in Buttons(area).Where(b => b.Enabled))
                {
                    button.PerformClick();
                }
                Assert.Equal("7 Apply Close Close Apply Help", string.Join(" ", actions.Invoked));
            }
        }

        [Fact]
        public void ChangedActionSetsRelayoutTheButtons()
        {
            var actions = new TestActions("Close");
            using (ActionArea area = CreateArea(actions))
            {
                actions.ChangeStandardActions("Apply Close");
                // Standard buttons sit 110 pixels apart; adding a custom action places it at the
                // left edge without moving them.
                Assert.Equal("OK@270 Cancel@380 Apply@490", Layout(area));
                actions.ChangeCustomActions(new ApplicationSpecificActionItem(3, "Test", true));
                Assert.Equal("Test@10 OK@270 Cancel@380 Apply@490", Layout(area));
            }
        }

        private static ActionArea CreateArea(TestActions actions)
        {
            // The expected positions in ChangedActionSetsRelayoutTheButtons are measured with this
            // width, set before Initialize.
            var area = new ActionArea { Width = 600 };
            area.Initialize(actions, actions);
            return area;
        }

        private static IEnumerable<Button> Buttons(Control area)
        {
            // Every child of the area is taken to be a Button; the cast fails otherwise.
            return area.Controls.Cast<Button>().OrderBy(b => b.Left);
        }

        private static string Layout(Control area)
        {
            return string.Join(" ", Buttons(area).Select(b => b.Text + "@" + b.Left));
        }

        private static string Show(Control area)
        {
            // Image buttons are written as "?" instead of their text, and a trailing "-" marks a
            // disabled button.
            return string.Join(" ", Buttons(area).Select(b => (b.Image != null ? "?" : b.Text) + (b.Enabled ? "" : "-")));
        }
    }

    internal sealed class TestActions : IStandardActions, IApplicationSpecificActions
    {
        /// <summary>
        /// Holds StandardActionId values and int ids in the order the actions were invoked.
        /// </summary>
        public readonly List<object> Invoked = new List<object>();

        public TestActions(string standardActions, params ApplicationSpecificActionItem[] customActions)
        {
            ActionItemSet = Parse(standardActions);
            ApplicationSpecificActionItemSet = new FdtList<ApplicationSpecificActionItem>(customActions);
        }

        public event StandardActionItemSetChangedHandler StandardActionItemSetChanged;

        public event ApplicationSpecificActionItemSetChangedHandler ApplicationSpecificActionItemSetChanged;

        public FdtList<StandardActionItem> ActionItemSet { get; private set; }

        public FdtList<ApplicationSpecificActionItem> ApplicationSpecificActionItemSet { get; private set; }

        public void InvokeStandardAction(StandardActionId actionId)
        {
            Invoked.Add(actionId);
        }

        public void InvokeApplicationSpecificAction(int actionId)
        {
            Invoked.Add(actionId);
        }

        public void ChangeStandardActions(string standardActions)
        {
            ActionItemSet = Parse(standardActions);
            // Raised without a null check, so this may only be called after ActionArea.Initialize
            // has subscribed; the same holds for ChangeCustomActions.
            StandardActionItemSetChanged(ActionItemSet);
        }

        public void ChangeCustomActions(params ApplicationSpecificActionItem[] customActions)
        {
            ApplicationSpecificActionItemSet = new FdtList<ApplicationSpecificActionItem>(customActions);
            ApplicationSpecificActionItemSetChanged(ApplicationSpecificActionItemSet);
        }

        // "Apply- Close": the standard actions, a trailing '-' marks a disabled one.
        private static FdtList<StandardActionItem> Parse(string standardActions)
        {
            // Enum.Parse rejects unknown names; empty entries are dropped, so "" gives an empty
            // set.
            return new FdtList<StandardActionItem>(
                standardActions.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(
                    a => new StandardActionItem((StandardActionId)Enum.Parse(typeof(StandardActionId), a.TrimEnd('-')), !a.EndsWith("-"))));
        }
    }
}
