/*
 * Builds and maintains a strip of buttons for a hosted UI. Standard buttons (Ok, Cancel, Apply,
 * Close) and a square help button sit on the right, and each application-specific action gets a
 * left-anchored button. Initialize stores the two action sources and subscribes to their
 * item-set-changed events. On setup and on every change the same sequence runs: resize the button
 * lists to the needed counts, set each button's text, enabled state and tag, lay them out, then
 * hide any that would overlap. Clicks read the button's Tag to decide which action to invoke on
 * the stored source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Cynorix.ClrExtension.Common.HostProcess.ButtonlessUi.Icons;
using Cynorix.ClrExtension.Common.HostProcess.ButtonlessUi.Texts;
using Fdt;
using Fdt.Dtm;
using Fdt.Dtm.Functions;
using Fdt.Dtm.Ui;
using WinForms = System.Windows.Forms;

namespace Cynorix.ClrExtension.Common.HostProcess.ButtonlessUi
{
    public partial class ActionArea : WinForms.UserControl
    {
        /// <summary>
        /// Kind of a standard button, kept in its Tag so HandleStandardButtonClick can map a click
        /// to one or two standard actions.
        /// </summary>
        private enum StandardButtonType
        {
            Ok,
            Apply,
            Cancel,
            Close,
            Help
        }

        /// <summary>
        /// Layout gaps: 10 from the right edge to the rightmost button, 10 between standard
        /// buttons, 10 from the left edge and between custom buttons, and at least 30 between the
        /// last visible custom button and the right-hand group.
        /// </summary>
        private const int FirstStandardButtonRightMargin = 10;
        private const int StandardButtonMargin = 10;
        private const int CustomButtonMargin = 10;
        private const int CustomButtonVisibilityMargin = 30;

        /// <summary>
        /// Buttons in left-to-right display order, so index 0 of the standard list is the leftmost
        /// standard button; the lists own their buttons and dispose them when shrunk.
        /// </summary>
        private readonly List<Button> _standardButtons;
        private readonly List<Button> _customButtons;

        /// <summary>
        /// Null whenever no help action is offered; PrepareHelpButton creates and destroys it, so
        /// its presence also serves as the help flag for layout and visibility.
        /// </summary>
        private Control _helpButton;
        private IStandardActions _standardActions;
        private IApplicationSpecificActions _customActions;

        public ActionArea()
        {
            _standardButtons = new List<Button>();
            _customButtons = new List<Button>();
            InitializeComponent();
        }

        /// <summary>
        /// Can be called again to switch sources: handlers on the previous sources are removed
        /// first so they stop updating this control, then the buttons are rebuilt from the new
        /// ones. Either source may be null, which gives no buttons of that kind. When called from
        /// another thread it re-enters itself on the control's thread through Invoke.
        /// </summary>
        public void Initialize(IStandardActions standardActions, IApplicationSpecificActions customActions)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => Initialize(standardActions, customActions)));
                return;
            }

            UnregisterEvents();
            _standardActions = standardActions;
            _customActions = customActions;
            RegisterEvents();

            // Both button sets must be settled before LayoutButtons, because custom-button
            // visibility is decided from the standard buttons' positions.
            UpdateStandardActions();
            UpdateCustomActions();
            LayoutButtons();
        }

        /// <summary>
        /// Only visibility and tab order are recomputed here; the anchors already move the
        /// right-hand buttons with the edge, so a narrower control hides custom buttons that come
        /// within 30 of that group and standard buttons that cross the left margin.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateVisibleAndTabIndex();
        }

        private static void SetButton(Control button, string text, bool enabled, object tag)
        {
            button.Text = text;
            button.Enabled = enabled;
            button.Tag = tag;
        }

        private void RegisterEvents()
        {
            if (_standardActions != null)
            {
                _standardActions.StandardActionItemSetChanged += HandleStandardActionItemSetChanged;
            }
            if (_customActions != null)
            {
                _customActions.ApplicationSpecificActionItemSetChanged += HandleApplicationSpecificActionItemSetChanged;
            }
        }

        private void UnregisterEvents()
        {
            if (_standardActions != null)
            {
                _standardActions.StandardActionItemSetChanged -= HandleStandardActionItemSetChanged;
            }
            if (_customActions != null)
            {
                _customActions.ApplicationSpecificActionItemSetChanged -=
                    HandleApplicationSpecificActionItemSetChanged;
            }
        }

        /// <summary>
        /// Maps the offered standard actions to buttons: Close and Apply give Ok, Cancel, Apply in
        /// that order; Close alone gives Close; Apply alone gives Apply; neither gives no standard
        /// button. Help is handled separately as the icon button. A null source or a null item set
        /// removes all of them, help included.
        /// </summary>
        private void UpdateStandardActions()
        {
            if (_standardActions == null || _standardActions.ActionItemSet == null)
            {
                PrepareButtons(_standardButtons, 0, true);
                PrepareHelpButton(false);
                return;
            }

            FdtList<StandardActionItem> standardActionItems = _standardActions.ActionItemSet;
            StandardActionItem applyActionItem = standardActionItems.FirstOrDefault(a => a.ActionId == StandardActionId.Apply);
            StandardActionItem closeActionItem = standardActionItems.FirstOrDefault(a => a.ActionId == StandardActionId.Close);

            if (closeActionItem != null)
            {
                if (applyActionItem != null)
                {
                    PrepareButtons(_standardButtons, 3, true);
                    // Ok triggers both Apply and Close, so it is enabled only when both are; for
                    // example, Apply disabled and Close enabled leaves Ok and Apply disabled and
                    // Cancel enabled.
                    SetButton(_standardButtons[0], StandardButtonTexts.Ok, applyActionItem.Enabled && closeActionItem.Enabled, StandardButtonType.Ok);
                    SetButton(_standardButtons[1], StandardButtonTexts.Cancel, closeActionItem.Enabled, StandardButtonType.Cancel);
                    SetButton(_standardButtons[2], StandardButtonTexts.Apply, applyActionItem.Enabled, StandardButtonType.Apply);
                }
                else
                {
                    PrepareButtons(_standardButtons, 1, true);
                    SetButton(_standardButtons[0], StandardButtonTexts.Close, closeActionItem.Enabled, StandardButtonType.Close);
                }
            }
            else if (applyActionItem != null)
            {
                PrepareButtons(_standardButtons, 1, true);
                SetButton(_standardButtons[0], StandardButtonTexts.Apply, applyActionItem.Enabled, StandardButtonType.Apply);
            }
            else
            {
                PrepareButtons(_standardButtons, 0, true);
            }

            StandardActionItem helpActionItem = standardActionItems.FirstOrDefault(a => a.ActionId == StandardActionId.Help);
            if (helpActionItem != null)
            {
                PrepareHelpButton(true);
                _helpButton.Enabled = helpActionItem.Enabled;
            }
            else
            {
                PrepareHelpButton(false);
            }
        }

        /// <summary>
        /// One button per application-specific item, in the item set's order, labelled with the
        /// item's Label and tagged with its ActionId for the click handler; a null item set counts
        /// as zero items.
        /// </summary>
        private void UpdateCustomActions()
        {
            if (_customActions == null)
            {
                PrepareButtons(_customButtons, 0, false);
                return;
            }

            FdtList<ApplicationSpecificActionItem> customActionItems = _customActions.ApplicationSpecificActionItemSet;
            var count = 0;
            if (customActionItems != null)
            {
                count = customActionItems.Count;
            }

            PrepareButtons(_customButtons, count, false);

            for (var i = 0; i < count; i++)
            {
                Button button = _customButtons[i];
                ApplicationSpecificActionItem actionItem = customActionItems[i];
                SetButton(button, actionItem.Label, actionItem.Enabled, actionItem.ActionId);
            }
        }

        /// <summary>
        /// Grows or shrinks the list to expectedCount while reusing the existing buttons, so
        /// callers only need to reset text, state and tag afterwards. New buttons are added to
        /// Controls; surplus ones at the end are removed from Controls and disposed before the
        /// range is cut from the list. The TabIndex set here is provisional, because
        /// UpdateVisibleAndTabIndex renumbers it.
        /// </summary>
        private void PrepareButtons(List<Button> buttons, int expectedCount, bool isStandardButton)
        {
            int currentCount = buttons.Count;
            if (currentCount < expectedCount)
            {
                for (int i = currentCount; i < expectedCount; i++)
                {
                    var button = CreateNewButton(isStandardButton);
                    button.TabIndex = i + 1;
                    buttons.Add(button);
                    Controls.Add(button);
                }
            }
            else if (currentCount > expectedCount)
            {
                for (int i = expectedCount; i < currentCount; i++)
                {
                    Button button = buttons[i];
                    Controls.Remove(button);
                    button.Dispose();
                }
                buttons.RemoveRange(expectedCount, currentCount - expectedCount);
            }
        }

        /// <summary>
        /// Returns at once when the button's existence already matches show, so repeated updates do
        /// not recreate it.
        /// </summary>
        private void PrepareHelpButton(bool show)
        {
            if ((_helpButton != null) == show)
            {
                return;
            }

            if (show)
            {
                // The finally disposes the button unless it was handed to Controls and
                // _helpButton, which sets the local to null, so an exception during setup does not
                // leak it.
                var helpButton = new WinForms.Button();
                try
                {
                    helpButton.Size = new System.Drawing.Size(UiControlConstants.ActionAreaButtonHeight, UiControlConstants.ActionAreaButtonHeight);
                    helpButton.Top = (Height - helpButton.Height)/2;
                    helpButton.Anchor = AnchorStyles.Right;
                    helpButton.Image = ActionAreaIcons.Help;
                    helpButton.Cursor = Cursors.Hand;
                    // TabStop starts false, but UpdateVisibleAndTabIndex later sets it to match
                    // visibility.
                    helpButton.TabStop = false;
                    helpButton.Tag = StandardButtonType.Help;
                    helpButton.Click += HandleStandardButtonClick;

                    Controls.Add(helpButton);
                    _helpButton = helpButton;
                    helpButton = null;
                }
                finally
                {
                    if (helpButton != null)
                    {
                        helpButton.Dispose();
                    }
                }
            }
            else
            {
                Controls.Remove(_helpButton);
                _helpButton.Dispose();
                _helpButton = null;
            }
        }

        /// <summary>
        /// Standard buttons anchor right and custom buttons left, so resizing keeps each group at
        /// its own edge. The null hand-off in the try block disposes the button if setup throws.
        /// </summary>
        private Button CreateNewButton(bool isStandardButton)
        {
            var button = new WinForms.Button();
            try
            {
                button.Anchor = isStandardButton
                                    ? AnchorStyles.Right
                                    : AnchorStyles.Left;
                button.Size = new System.Drawing.Size(UiControlConstants.ActionAreaButtonWidth, UiControlConstants.ActionAreaButtonHeight);

                if (isStandardButton)
                {
                    button.Click += HandleStandardButtonClick;
                }
                else
                {
                    button.Click += HandleCustomButtonClick;
                }

                Button result = button;
                button = null;
                return result;
            }
            finally
            {
                if (button != null)
                {
                    button.Dispose();
                }
            }
        }

        /// <summary>
        /// Positions must be set before visibility is computed, because visibility is judged from
        /// each button's Left and Right.
        /// </summary>
        private void LayoutButtons()
        {
            LayoutStandardButtons();
            LayoutCustomButtons();
            UpdateVisibleAndTabIndex();
        }

        /// <summary>
        /// Places buttons from the right edge leftwards: help first, then the standard buttons from
        /// last to first, each centred vertically. Example: Width 400, one 75-wide Close button and
        /// no help give x = 390 and a Left of 315.
        /// </summary>
        private void LayoutStandardButtons()
        {
            var x = Width - FirstStandardButtonRightMargin;
            if (_helpButton != null)
            {
                _helpButton.Top = (Height - _helpButton.Height)/2;
                _helpButton.Left = x - _helpButton.Width;
                x = _helpButton.Left - StandardButtonMargin;
            }

            for (int i = _standardButtons.Count - 1; i >= 0; i--)
            {
                Button button = _standardButtons[i];
                button.Top = (Height - button.Height)/2;
                button.Left = x - button.Width;
                x = button.Left - StandardButtonMargin;
            }
        }

        /// <summary>
        /// Places custom buttons left to right starting at x = 10, each one at its predecessor's
        /// Right plus 10; with 75-wide buttons the Lefts are 10, 95 and 180.
        /// </summary>
        private void LayoutCustomButtons()
        {
            var x = CustomButtonMargin;
            foreach (var button in _customButtons)
            {
                button.Top = (Height - button.Height)/2;
                button.Left = x;
                x = button.Right + CustomButtonMargin;
            }
        }

        /// <summary>
        /// Hides buttons that would collide and renumbers tab order: visible custom buttons come
        /// first from 1, then visible standard buttons, then help. The custom limit is the leftmost
        /// right-hand element (first standard button, else help, else Width) minus 30. For example,
        /// with the first standard button at Left 315, a custom button shows only if its Right is
        /// at most 285. Standard buttons and help show only while their Left is greater than 10.
        /// </summary>
        private void UpdateVisibleAndTabIndex()
        {
            var tabIndex = 1;
            var maxCustomButtonX = Width;
            if (_helpButton != null)
            {
                maxCustomButtonX = _helpButton.Left;
            }
            if (_standardButtons.Count > 0)
            {
                maxCustomButtonX = _standardButtons[0].Left;
            }
            maxCustomButtonX -= CustomButtonVisibilityMargin;

            foreach (Button button in _customButtons)
            {
                button.Visible = button.Right <= maxCustomButtonX;
                button.TabStop = button.Visible;
                if (button.Visible)
                {
                    button.TabIndex = tabIndex++;
                }
            }

            var minStandardButtonX = CustomButtonMargin;
            foreach (Button button in _standardButtons)
            {
                button.Visible = button.Left > minStandardButtonX;
                button.TabStop = button.Visible;
                if (button.Visible)
                {
                    button.TabIndex = tabIndex++;
                }
            }

            if (_helpButton != null)
            {
                _helpButton.Visible = _helpButton.Left > minStandardButtonX;
                _helpButton.TabStop = _helpButton.Visible;
                if (_helpButton.Visible)
                {
                    _helpButton.TabIndex = tabIndex;
                }
            }
        }

        /// <summary>
        /// May be raised from another thread, so it re-enters on the control's thread. The passed
        /// set is not used; UpdateCustomActions re-reads the set from the source.
        /// </summary>
        private void HandleApplicationSpecificActionItemSetChanged(FdtList<ApplicationSpecificActionItem> newActionItemSet)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => HandleApplicationSpecificActionItemSetChanged(newActionItemSet)));
                return;
            }

            UpdateCustomActions();
            LayoutButtons();
        }

        /// <summary>
        /// Same pattern for standard actions: marshal to the control's thread, then rebuild from
        /// the source's current ActionItemSet.
        /// </summary>
        private void HandleStandardActionItemSetChanged(FdtList<StandardActionItem> newActionItemSet)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => HandleStandardActionItemSetChanged(newActionItemSet)));
                return;
            }

            UpdateStandardActions();
            LayoutButtons();
        }

        /// <summary>
        /// Forwards the ActionId that UpdateCustomActions stored in the Tag; clicks are ignored
        /// once the source has been cleared, as after Dispose.
        /// </summary>
        private void HandleCustomButtonClick(object sender, EventArgs e)
        {
            if (_customActions == null)
            {
                return;
            }

            var actionId = (int) ((Button) sender).Tag;
            _customActions.InvokeApplicationSpecificAction(actionId);
        }

        /// <summary>
        /// Ok invokes Apply and then Close, in that order; Cancel and Close both invoke Close. A
        /// null source makes every click a no-op.
        /// </summary>
        private void HandleStandardButtonClick(object sender, EventArgs e)
        {
            if (_standardActions == null)
            {
                return;
            }

            var standardButtonType = (StandardButtonType)((Button) sender).Tag;
            switch (standardButtonType)
            {
                case StandardButtonType.Apply:
                    _standardActions.InvokeStandardAction(StandardActionId.Apply);
                    break;

                case StandardButtonType.Ok:
                    _standardActions.InvokeStandardAction(StandardActionId.Apply);
                    _standardActions.InvokeStandardAction(StandardActionId.Close);
                    break;

                case StandardButtonType.Cancel:
                    _standardActions.InvokeStandardAction(StandardActionId.Close);
                    break;

                case StandardButtonType.Close:
                    _standardActions.InvokeStandardAction(StandardActionId.Close);
                    break;

                case StandardButtonType.Help:
                    _standardActions.InvokeStandardAction(StandardActionId.Help);
                    break;
            }
        }

        /// <summary>
        /// Events are unregistered whatever the disposing flag is, so the action sources no longer
        /// hold this control's handlers; the buttons live in Controls and are disposed with it by
        /// base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            UnregisterEvents();
            _standardActions = null;
            _customActions = null;

            base.Dispose(disposing);
        }
    }
}
