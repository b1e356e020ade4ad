/*
 * Creates host windows for UIs and groups them into one HostForm per system tag. Each window gets
 * an integer key and a close callback. When a window reports closing, it is dropped, and its form
 * is force-closed once the form has no tabs and no owned windows left. A user closing a form is
 * passed on as a close request to every window of that system. Window creation runs synchronously
 * on the app's synchronization context.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Cynorix.ClrExtension.Common.HostProcess
{
    internal class UiHost : IUiHost
    {
        private readonly Dictionary<Guid, HostForm> _hostForms;
        private readonly Dictionary<int, UiHostWindow> _hostWindows;
        /// <summary>
        /// Next window key, taken and then incremented for each window; the first key is 0.
        /// </summary>
        private int _lastKey;

        public UiHost()
        {
            _hostForms = new Dictionary<Guid, HostForm>();
            _hostWindows = new Dictionary<int, UiHostWindow>();
        }

        public IUiHostWindow CreateWindow(HostWindowConfiguration configuration,
                                          IUiStatusFacade uiStatus,
                                          Fdt.Dtm.Ui.IStandardActions standardActions,
                                          Fdt.Dtm.Ui.IApplicationSpecificActions customActions)
        {
            // Send returns the window built by the delegate, so the caller gets a finished window.
            return App.SynchronizationContext.Send<IUiHostWindow>(() =>
                {
                    // Windows with the same system tag share one form; the first such window
                    // creates it.
                    HostForm hostForm = _hostForms.ContainsKey(configuration.DtmSystemTag)
                                            ? _hostForms[configuration.DtmSystemTag]
                                            : CreateHostForm(configuration.DtmSystemTag, configuration.SystemGuiLabel);
                    UiHostWindow window;
                    int key = _lastKey++;
                    if (configuration.IsModal)
                    {
                        window = new ModalUiHostWindow(hostForm, configuration, key, UiHostWindowClosed);
                    }
                    else
                    {
                        // Only modeless windows receive the status facade and the action sources.
                        window = new ModelessUiHostWindow(hostForm, configuration, key, UiHostWindowClosed, uiStatus,
                                                          standardActions, customActions);
                    }
                    _hostWindows.Add(key, window);
                    return window;
                });
        }

        /// <summary>
        /// The title is the system label, or the resource template formatted with the tag when the
        /// label is null or empty. The form is registered before Show, and since it has no tabs
        /// yet, Show leaves it hidden. If setup throws before the hand-off, the finally disposes
        /// the form.
        /// </summary>
        private HostForm CreateHostForm(Guid dtmSystemTag, string systemGuiLabel)
        {
            var hostForm = new HostForm();
            try
            {
                hostForm.DtmSystemTag = dtmSystemTag;

                hostForm.Text = String.IsNullOrEmpty(systemGuiLabel)
                                    ? String.Format(CultureInfo.InvariantCulture, Resources.HostFormTextTemplate,
                                                    dtmSystemTag)
                                    : systemGuiLabel;
                
                hostForm.CloseAllRequested += HandleHostFormCloseAllRequested;
                _hostForms.Add(dtmSystemTag, hostForm);

                HostForm result = hostForm;
                hostForm = null;
                result.Show();
                return result;
            }
            finally
            {
                if (hostForm != null)
                {
                    hostForm.Dispose();
                }
            }
        }

        /// <summary>
        /// Sends a close request to every window whose configuration carries the form's system tag;
        /// windows that do close report back through UiHostWindowClosed.
        /// </summary>
        private void HandleHostFormCloseAllRequested(object sender, EventArgs e)
        {
            var hostForm = (HostForm) sender;
            Guid systemTag = hostForm.DtmSystemTag;
            foreach (KeyValuePair<int, UiHostWindow> it in _hostWindows.Where(it => it.Value.WindowConfiguration.DtmSystemTag == systemTag))
            {
                it.Value.InvokeUiCloseRequest();
            }
        }

        /// <summary>
        /// The window must still be in the dictionary so its form can be found, which is why the
        /// lookup comes before Remove; an unknown key makes the dictionary indexer throw.
        /// </summary>
        private void UiHostWindowClosed(int key)
        {
            UiHostWindow window = _hostWindows[key];
            HostForm hostForm = _hostForms[window.WindowConfiguration.DtmSystemTag];
            _hostWindows.Remove(key);
            CloseHostFormIfEmpty(hostForm);
        }

        /// <summary>
        /// ForceClose bypasses the form's cancel-on-close handling. Unsubscribing and removing the
        /// entry means the next window for this tag gets a new form.
        /// </summary>
        private void CloseHostFormIfEmpty(HostForm hostForm)
        {
            if (!hostForm.HasTabs && !hostForm.HasOwnedWindows)
            {
                hostForm.ForceClose();
                hostForm.CloseAllRequested -= HandleHostFormCloseAllRequested;
                _hostForms.Remove(hostForm.DtmSystemTag);
            }
        }
    }
}
