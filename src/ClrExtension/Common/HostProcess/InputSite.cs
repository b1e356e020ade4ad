/*
 * Adapts an HwndSource to the WPF keyboard input site contract so that tabbing past the last stop
 * raises TabbingFinished.
 */
using System;
using System.Windows.Input;
using System.Windows.Interop;

namespace Cynorix.ClrExtension.Common.HostProcess
{
    internal class InputSite : IKeyboardInputSite
    {
        private readonly HwndSource _hwndSource;

        public InputSite( HwndSource hwndSource )
        {
            _hwndSource = hwndSource;
        }

        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event Action TabbingFinished = () => { };

        #region IKeyboardInputSite Members

        public IKeyboardInputSink Sink
        {
            get
            {
                return _hwndSource;
            }
        }

        public Boolean OnNoMoreTabStops( TraversalRequest request )
        {
            TabbingFinished();

            // Returning true reports the traversal request as handled by this site.
            return true;
        }

        public void Unregister()
        {
        }

        #endregion
    }
}
