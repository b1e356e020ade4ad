/*
 * Shows a host-side status bar of six labels that mirror the state of an IUiStatusFacade:
 * connection state, a blinking communication icon, data source, instance data set state, parameter
 * summary state and service mode. After construction, Initialize stores the facade, subscribes to
 * its change events and performs one refresh of every label. Each event handler ignores its
 * arguments and calls the matching Update method, which re-reads the facade property through
 * SafeGet and marshals onto the UI thread with Invoke when needed. Dispose unsubscribes from the
 * facade and stops the blink timer before the designer container is released.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Cynorix.ClrExtension.Common.HostProcess.ButtonlessUi
{
    /// <summary>
    /// A status bar control that stays blank until Initialize supplies a facade; until then every
    /// Update method returns at once.
    /// </summary>
    public class StatusArea : UserControl
    {
        /// <summary>
        /// The facade set by Initialize; every Update method reads its current values instead of
        /// trusting event arguments.
        /// </summary>
        private IUiStatusFacade _uiStatus;

        /// <summary>
        /// Counts blink timer ticks since communication last started; its parity picks the image
        /// index, so it is reset to 0 on each start.
        /// </summary>
        private int _commInProgressTickCount;

        /// <summary>
        /// The tick handler is attached here, not in ConnectEvents, so it stays attached for the
        /// control's lifetime; it only fires while the timer has been started.
        /// </summary>
        public StatusArea()
        {
            this.InitializeComponent();

            this._communicationIconTimer.Tick += this.HandleCommunicationIconTimerTick;
        }

        /// <summary>
        /// Precondition: call once after construction. A null facade leaves the bar blank, because
        /// ConnectEvents and every Update method return early. Calling it again adds each handler a
        /// second time, so each event would then trigger two refreshes.
        /// </summary>
        public void Initialize(IUiStatusFacade uiStatus)
        {
            this._uiStatus = uiStatus;
            this.ConnectEvents(true);

            // Refreshes every label once, because the events only report later changes.
            this.UpdateConnectionState();
            this.UpdateCommunicationInProgress();
            this.UpdateDataSource();
            this.UpdateInstanceDataSetState();
            this.UpdateSummarizedParameterState();
            this.UpdateServiceMode();
        }

        // ReSharper disable once UnusedParameter.Local
        private static void LogExcepiton(System.Exception exception)
        {
        }

        /// <summary>
        /// Runs getter and reports through succeed whether it returned; on any exception it passes
        /// the exception to LogExcepiton and returns default(T) with succeed false. The Update
        /// methods then leave their label unchanged instead of showing that default value.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static T SafeGet<T>(System.Func<T> getter, out bool succeed)
        {
            var result = default(T);
            succeed = false;

            try
            {
                result = getter();
                succeed = true;
            }
            catch (System.Exception exception)
            {
                LogExcepiton(exception);
            }

            return result;
        }

        /// <summary>
        /// Builds the two-frame blink image list lazily, on the first time communication starts; a
        /// non-null ImageList on the strip means it already exists. The list is created in the
        /// designer container, so disposing that container releases it too.
        /// </summary>
        private void InitCommInProgressImages()
        {
            if (this._statusStrip.ImageList != null)
            {
                // Already created.
                return;
            }

            var commInProgressIcon = Icons.StatusAreaIcons.CommunicationInProgress;
            var commInProgressIconRotated = Icons.StatusAreaIcons.CommunicationInProgressRotated;

            // Labels resolve ImageIndex through their owner strip's ImageList, so this list must
            // exist before UpdateCommunicationInProgress sets an index; index 0 is the normal icon
            // and 1 the rotated one.
            this._statusStrip.ImageList = new ImageList(this.components);
            this._statusStrip.ImageList.Images.Add(commInProgressIcon);
            this._statusStrip.ImageList.Images.Add(commInProgressIconRotated);
        }

        /// <summary>
        /// With true it subscribes the six facade events; with false it stops a running blink timer
        /// and removes the same six handlers. Without a facade it does nothing.
        /// </summary>
        private void ConnectEvents(bool connect)
        {
            if (this._uiStatus == null)
            {
                return;
            }

            if (connect)
            {
                this._uiStatus.CommunicationInProgressChanged += this.HandleCommunicationInProgressChanged;
                this._uiStatus.DataSourceChanged += this.HandleDataSourceChanged;
                this._uiStatus.ModifiedInDtmChanged += this.HandleModifiedInDtmChanged;
                this._uiStatus.ParametersSummaryStateChanged += this.HandleParametersSummaryStateChanged;
                this._uiStatus.OnlineStateChanged += this.HandleOnlineStateChanged;
                this._uiStatus.ServiceModeActiveChanged += this.HandleServiceModeActiveChanged;
            }
            else
            {
                // Stopping here keeps the icon from blinking after the bar has stopped listening
                // for the end of communication.
                if (this._communicationIconTimer.Enabled)
                {
                    this._communicationIconTimer.Stop();
                }

                this._uiStatus.CommunicationInProgressChanged -= this.HandleCommunicationInProgressChanged;
                this._uiStatus.DataSourceChanged -= this.HandleDataSourceChanged;
                this._uiStatus.ModifiedInDtmChanged -= this.HandleModifiedInDtmChanged;
                this._uiStatus.ParametersSummaryStateChanged -= this.HandleParametersSummaryStateChanged;
                this._uiStatus.OnlineStateChanged -= this.HandleOnlineStateChanged;
                this._uiStatus.ServiceModeActiveChanged -= this.HandleServiceModeActiveChanged;
            }
        }

        /// <summary>
        /// Lets the data source label size itself only when it has an image or text; otherwise it
        /// is pinned to 16 pixels. Example: an unknown data source clears both image and text, so
        /// AutoSize becomes false and the width is 16.
        /// </summary>
        private void UpdateAutoSizeDataSource()
        {
            // Checked before InvokeRequired so that nothing is marshalled to a control that has
            // already been disposed.
            if (this.IsDisposed)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                // Invoke is synchronous, so the calling thread waits until the UI thread has
                // applied the sizing.
                this.Invoke(new System.Action(this.UpdateAutoSizeDataSource));
                return;
            }

            this._dataSource.AutoSize = this._dataSource.Image != null || !string.IsNullOrEmpty(this._dataSource.Text);

            if (!this._dataSource.AutoSize)
            {
                this._dataSource.Width = 16;
            }
        }

        /// <summary>
        /// Same sizing rule as UpdateAutoSizeDataSource, applied to the connection state label.
        /// </summary>
        private void UpdateAutoSizeConnectionState()
        {
            if (this.IsDisposed)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new System.Action(this.UpdateAutoSizeConnectionState));
                return;
            }

            this._connectionState.AutoSize = this._connectionState.Image != null || !string.IsNullOrEmpty(this._connectionState.Text);

            if (!this._connectionState.AutoSize)
            {
                this._connectionState.Width = 16;
            }
        }

        /// <summary>
        /// Starts or stops the blinking communication icon. On start it shows frame 0 at once and
        /// resets the tick counter; on stop it sets ImageIndex to -1, which shows no image.
        /// </summary>
        private void UpdateCommunicationInProgress()
        {
            if (this._uiStatus == null || this.IsDisposed)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new System.Action(this.UpdateCommunicationInProgress));
                return;
            }

            bool succeeded;
            var communicationInProgress = SafeGet(() => this._uiStatus.CommunicationInProgress, out succeeded);

            if (!succeeded)
            {
                return;
            }

            if (communicationInProgress)
            {
                // Must run before ImageIndex is set, since the index refers to the strip's image
                // list.
                this.InitCommInProgressImages();

                this._commInProgressTickCount = 0;
                this._communicationInProgress.ImageIndex = 0;
                this._communicationIconTimer.Start();
            }
            else
            {
                this._communicationIconTimer.Stop();
                this._communicationInProgress.ImageIndex = -1;
            }
        }

        /// <summary>
        /// Maps the facade's online state to an icon, text and tooltip. ConnectedCheckingDevice
        /// reuses the Connecting icon with its own text, and the default branch shows Disconnected
        /// for every other value.
        /// </summary>
        private void UpdateConnectionState()
        {
            if (this._uiStatus == null || this.IsDisposed)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new System.Action(this.UpdateConnectionState));
                return;
            }

            bool succeeded;
            var state = SafeGet(() => this._uiStatus.OnlineState, out succeeded);

            if (!succeeded)
            {
                return;
            }

            switch (state)
            {
                case Fdt.Dtm.OnlineState.StandBy:
                    this._connectionState.Image = Icons.StatusAreaIcons.StandBy;
                    this._connectionState.Text = Texts.DTMConnectionStates.StandBy;
                    this._connectionState.ToolTipText = Texts.DTMConnectionStates.TooltipStandBy;
                    break;

                case Fdt.Dtm.OnlineState.Connecting:
                    this._connectionState.Image = Icons.StatusAreaIcons.Connecting;
                    this._connectionState.Text = Texts.DTMConnectionStates.Connecting;
                    this._connectionState.ToolTipText = Texts.DTMConnectionStates.TooltipConnecting;
                    break;

                case Fdt.Dtm.OnlineState.ConnectedCheckingDevice:
                    this._connectionState.Image = Icons.StatusAreaIcons.Connecting;
                    this._connectionState.Text = Texts.DTMConnectionStates.ConnectedCheckingDevice;
                    this._connectionState.ToolTipText = Texts.DTMConnectionStates.TooltipConnectedCheckingDevice;
                    break;

                case Fdt.Dtm.OnlineState.Connected:
                    this._connectionState.Image = Icons.StatusAreaIcons.Connected;
                    this._connectionState.Text = Texts.DTMConnectionStates.Connected;
                    this._connectionState.ToolTipText = Texts.DTMConnectionStates.TooltipConnected;
                    break;

                case Fdt.Dtm.OnlineState.Disconnecting:
                    this._connectionState.Image = Icons.StatusAreaIcons.Disconnecting;
                    this._connectionState.Text = Texts.DTMConnectionStates.Disconnecting;
                    this._connectionState.ToolTipText = Texts.DTMConnectionStates.TooltipDisconnecting;
                    break;

                case Fdt.Dtm.OnlineState.Disturbed:
                    this._connectionState.Image = Icons.StatusAreaIcons.DisconnectedDisturbed;
                    this._connectionState.Text = Texts.DTMConnectionStates.Disturbed;
                    this._connectionState.ToolTipText = Texts.DTMConnectionStates.TooltipDisturbed;
                    break;

                default:
                    this._connectionState.Image = Icons.StatusAreaIcons.Disconnected;
                    this._connectionState.Text = Texts.DTMConnectionStates.Disconnected;
                    this._connectionState.ToolTipText = Texts.DTMConnectionStates.TooltipDisconnected;
                    break;
            }

            // Runs after the image and text are set, because the sizing decision reads both.
            this.UpdateAutoSizeConnectionState();
        }

        /// <summary>
        /// Maps the data source to an icon and text. All three locked variants share the Locked
        /// icon and differ only in text; an unlisted value clears both, which shrinks the label to
        /// 16 pixels.
        /// </summary>
        private void UpdateDataSource()
        {
            if (this._uiStatus == null || this.IsDisposed)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new System.Action(this.UpdateDataSource));
                return;
            }

            bool succeeded;
            var ds = SafeGet(() => this._uiStatus.DataSource, out succeeded);

            if (!succeeded)
            {
                return;
            }

            switch (ds)
            {
                case Fdt.Dtm.Ui.DataSource.DataSet:
                    this._dataSource.Image = Icons.StatusAreaIcons.DataSet;
                    this._dataSource.Text = Texts.DTMDataSources.DataSet;
                    break;

                case Fdt.Dtm.Ui.DataSource.DataSetLocked:
                    this._dataSource.Image = Icons.StatusAreaIcons.Locked;
                    this._dataSource.Text = Texts.DTMDataSources.DataSetLocked;
                    break;

                case Fdt.Dtm.Ui.DataSource.Device:
                    this._dataSource.Image = Icons.StatusAreaIcons.Device;
                    this._dataSource.Text = Texts.DTMDataSources.Device;
                    break;

                case Fdt.Dtm.Ui.DataSource.DeviceLocked:
                    this._dataSource.Image = Icons.StatusAreaIcons.Locked;
                    this._dataSource.Text = Texts.DTMDataSources.DeviceLocked;
                    break;

                case Fdt.Dtm.Ui.DataSource.DeviceAndDataSet:
                    this._dataSource.Image = Icons.StatusAreaIcons.DeviceDataSet;
                    this._dataSource.Text = Texts.DTMDataSources.DeviceAndDataSet;
                    break;

                case Fdt.Dtm.Ui.DataSource.DeviceAndDataSetLocked:
                    this._dataSource.Image = Icons.StatusAreaIcons.Locked;
                    this._dataSource.Text = Texts.DTMDataSources.DeviceAndDataSetLocked;
                    break;

                default:
                    this._dataSource.Image = null;
                    this._dataSource.Text = string.Empty;
                    break;
            }

            this.UpdateAutoSizeDataSource();
        }

        /// <summary>
        /// The direct mode label shows its icon only while service mode is active; otherwise its
        /// image is cleared and the label stays empty.
        /// </summary>
        private void UpdateServiceMode()
        {
            if (this._uiStatus == null || this.IsDisposed)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new System.Action(this.UpdateServiceMode));
                return;
            }

            bool succeeded;
            var serviceModeActive = SafeGet(() => this._uiStatus.ServiceModeIsActive, out succeeded);

            if (!succeeded)
            {
                return;
            }

            this._directMode.Image = serviceModeActive
                                         ? Icons.StatusAreaIcons.DirectMode
                                         : null;
        }

        /// <summary>
        /// Only the UnequalToDevice modification state shows an icon; every other value clears it.
        /// </summary>
        private void UpdateInstanceDataSetState()
        {
            if (this._uiStatus == null || this.IsDisposed)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new System.Action(this.UpdateInstanceDataSetState));
                return;
            }

            bool succeeded;
            var modifiedInDtm = SafeGet(() => this._uiStatus.ModifiedInDtm, out succeeded);

            if (!succeeded)
            {
                return;
            }

            // The handler's bool argument is not used; the enum read from the facade decides what
            // is shown.
            if (modifiedInDtm == Fdt.Dtm.DataAccess.ModificationInDtm.UnequalToDevice)
            {
                this._instanceDataSetState.Image = Icons.StatusAreaIcons.DataSetUnequalDevice;
            }
            else
            {
                this._instanceDataSetState.Image = null;
            }
        }

        /// <summary>
        /// Insecure, Invalid and ModifiedLocally each have their own icon from the general
        /// StatusIcons set; NotModified and any unlisted value leave the label empty.
        /// </summary>
        private void UpdateSummarizedParameterState()
        {
            if (this._uiStatus == null || this.IsDisposed)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new System.Action(this.UpdateSummarizedParameterState));
                return;
            }

            bool succeeded;
            var pss = SafeGet(() => this._uiStatus.ParameterSummaryState, out succeeded);

            if (!succeeded)
            {
                return;
            }

            switch (pss)
            {
                case Fdt.Dtm.Ui.ParametersSummaryState.Insecure:
                    this._parameterState.Image = Icons.StatusIcons.InsecureValue;
                    break;

                case Fdt.Dtm.Ui.ParametersSummaryState.Invalid:
                    this._parameterState.Image = Icons.StatusIcons.InvalidValue;
                    break;

                case Fdt.Dtm.Ui.ParametersSummaryState.ModifiedLocally:
                    this._parameterState.Image = Icons.StatusIcons.ValueIsChangedByUser;
                    break;

                case Fdt.Dtm.Ui.ParametersSummaryState.NotModified:
                    this._parameterState.Image = null;
                    break;

                default:
                    this._parameterState.Image = null;
                    break;
            }
        }

        /// <summary>
        /// With the 1000 ms interval the counter runs 1, 2, 3, ..., so the index alternates 1, 0,
        /// 1, ... and the icon flips between normal and rotated once per second.
        /// </summary>
        private void HandleCommunicationIconTimerTick(object sender, System.EventArgs e)
        {
            this._commInProgressTickCount++;
            this._communicationInProgress.ImageIndex = this._commInProgressTickCount % 2;
        }

        /// <summary>
        /// Each handler ignores its arguments and re-reads the facade through the Update method,
        /// which also handles calls arriving off the UI thread.
        /// </summary>
        private void HandleCommunicationInProgressChanged(System.Guid dtmSystemTag, bool isCommunicating)
        {
            this.UpdateCommunicationInProgress();
        }

        private void HandleDataSourceChanged(Fdt.Dtm.Ui.DataSource newDataSource)
        {
            this.UpdateDataSource();
        }

        private void HandleModifiedInDtmChanged(System.Guid dtmSystemTag, bool modifiedInDtm)
        {
            this.UpdateInstanceDataSetState();
        }

        private void HandleParametersSummaryStateChanged(Fdt.Dtm.Ui.ParametersSummaryState newSummaryState)
        {
            this.UpdateSummarizedParameterState();
        }

        private void HandleOnlineStateChanged(
            System.Guid dtmSystemTag,
            Fdt.Dtm.OnlineState onlineState,
            Fdt.Communication.CommunicationError error)
        {
            this.UpdateConnectionState();
        }

        private void HandleServiceModeActiveChanged(bool serviceModeIsActive, string descriptor)
        {
            this.UpdateServiceMode();
        }

        /// <summary>
        /// Unsubscribing first keeps the facade from raising events into a disposed control;
        /// disposing components then also releases the blink timer and the image list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ConnectEvents(false);
                if (this.components != null)
                {
                    this.components.Dispose();
                    this.components = null;
                }
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer layout: the strip shows the six labels left to right in the AddRange order, all
        /// start with AutoSize false, and the blink timer interval is 1000 ms.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Globalization",
            "CA1303:Do not pass literals as localized parameters",
            MessageId = "System.Windows.Forms.ToolStripItem.set_Text(System.String)")]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._statusStrip = new System.Windows.Forms.StatusStrip();
            this._connectionState = new System.Windows.Forms.ToolStripStatusLabel();
            this._communicationInProgress = new System.Windows.Forms.ToolStripStatusLabel();
            this._dataSource = new System.Windows.Forms.ToolStripStatusLabel();
            this._instanceDataSetState = new System.Windows.Forms.ToolStripStatusLabel();
            this._parameterState = new System.Windows.Forms.ToolStripStatusLabel();
            this._directMode = new System.Windows.Forms.ToolStripStatusLabel();
            this._communicationIconTimer = new System.Windows.Forms.Timer(this.components);
            this._statusStrip.SuspendLayout();
            this.SuspendLayout();
            //
            // _statusStrip
            //
            this._statusStrip.Items.AddRange(
                new System.Windows.Forms.ToolStripItem[]
                    {
                        this._connectionState,
                        this._communicationInProgress,
                        this._dataSource,
                        this._instanceDataSetState,
                        this._parameterState,
                        this._directMode
                    });
            this._statusStrip.Location = new System.Drawing.Point(0, -2);
            this._statusStrip.Name = "_statusStrip";
            this._statusStrip.ShowItemToolTips = true;
            this._statusStrip.Size = new System.Drawing.Size(606, 24);
            this._statusStrip.SizingGrip = false;
            this._statusStrip.TabIndex = 0;
            //
            // _connectionState
            //
            this._connectionState.AutoSize = false;
            this._connectionState.BackColor = System.Drawing.SystemColors.Control;
            this._connectionState.BorderSides =
                System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this._connectionState.ImageScaling =
                System.Windows.Forms.ToolStripItemImageScaling.None;
            this._connectionState.Name = "_connectionState";
            this._connectionState.Padding = new System.Windows.Forms.Padding(0, 0, 8, 0);
            this._connectionState.Size = new System.Drawing.Size(24, 19);
            //
            // _communicationInProgress
            //
            this._communicationInProgress.AutoSize = false;
            this._communicationInProgress.BorderSides =
                System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this._communicationInProgress.DisplayStyle =
                System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._communicationInProgress.ImageScaling =
                System.Windows.Forms.ToolStripItemImageScaling.None;
            this._communicationInProgress.Name = "_communicationInProgress";
            this._communicationInProgress.Size = new System.Drawing.Size(32, 19);
            //
            // _dataSource
            //
            this._dataSource.AutoSize = false;
            this._dataSource.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this._dataSource.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._dataSource.Name = "_dataSource";
            this._dataSource.Padding = new System.Windows.Forms.Padding(0, 0, 8, 0);
            this._dataSource.Size = new System.Drawing.Size(24, 19);
            //
            // _instanceDataSetState
            //
            this._instanceDataSetState.AutoSize = false;
            this._instanceDataSetState.BorderSides =
                System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this._instanceDataSetState.DisplayStyle =
                System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._instanceDataSetState.ImageScaling =
                System.Windows.Forms.ToolStripItemImageScaling.None;
            this._instanceDataSetState.Name = "_instanceDataSetState";
            this._instanceDataSetState.Size = new System.Drawing.Size(32, 19);
            //
            // _parameterState
            //
            this._parameterState.AutoSize = false;
            this._parameterState.BorderSides =
                System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this._parameterState.DisplayStyle =
                System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._parameterState.ImageScaling =
                System.Windows.Forms.ToolStripItemImageScaling.None;
            this._parameterState.Name = "_parameterState";
            this._parameterState.Size = new System.Drawing.Size(32, 19);
            //
            // _directMode
            //
            this._directMode.AutoSize = false;
            this._directMode.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this._directMode.DisplayStyle =
                System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._directMode.ImageScaling =
                System.Windows.Forms.ToolStripItemImageScaling.None;
            this._directMode.Name = "_directMode";
            this._directMode.Size = new System.Drawing.Size(32, 19);
            //
            // _communicationIconTimer
            //
            this._communicationIconTimer.Interval = 1000;
            //
            // StatusArea
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._statusStrip);
            this.Name = "StatusArea";
            this.Size = new System.Drawing.Size(606, 22);
            this._statusStrip.ResumeLayout(false);
            this._statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.StatusStrip _statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel _connectionState;
        private System.Windows.Forms.ToolStripStatusLabel _communicationInProgress;
        /// <summary>
        /// Created in the components container, so it is disposed along with it in Dispose.
        /// </summary>
        private System.Windows.Forms.Timer _communicationIconTimer;
        private System.Windows.Forms.ToolStripStatusLabel _dataSource;
        private System.Windows.Forms.ToolStripStatusLabel _instanceDataSetState;
        private System.Windows.Forms.ToolStripStatusLabel _parameterState;
        private System.Windows.Forms.ToolStripStatusLabel _directMode;

        /// <summary>
        /// Owns the blink timer and the lazily created image list; set to null after disposal in
        /// Dispose.
        /// </summary>
        private IContainer components;

        #endregion
    }
}
