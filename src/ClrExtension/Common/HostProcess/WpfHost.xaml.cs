/*
 * WPF container for one piece of hosted content that communicates with a parent window through
 * custom window messages. WinForms content is wrapped in a WindowsFormsHost. WndHook answers size
 * queries by measuring against a constraint packed into lparam and returning the desired size
 * packed the same way. It also records the remote parent's handle and moves focus into the content
 * on request. MeasureOverride reports the WinForms control's own size until WPF has laid the
 * content out.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Interop;
using Cynorix.FrameComponent.Utilities;
using WinForms = System.Windows.Forms;

namespace Cynorix.ClrExtension.Common.HostProcess
{
    public partial class WpfHost
    {
        /// <summary>
        /// Message ids shared with the remote parent for the size query, the parent-handle
        /// announcement and the focus request; the focus id is used in both directions.
        /// </summary>
        private const int WM_NOTIFYPARENTSIZECHANGED = 1025;
        private const int WM_SETPARENT = 1026;
        private const int WM_SETFOCUSCHILD = 1027;

        private readonly HwndSource _hwndSource;
        private WinForms.Control _winFormsContent;
        private UIElement _wpfContent;
        /// <summary>
        /// Handle received with WM_SETPARENT; it is zero until that message arrives.
        /// </summary>
        private IntPtr _hwndRemoteParent;

        public WpfHost(HwndSource hwndSource)
        {
            InitializeComponent();
            Background = SystemColors.ControlBrush;
            _hwndSource = hwndSource;
        }

        /// <summary>
        /// True once the control has a non-zero width equal to its desired width, both truncated to
        /// int; an actual width of 300.4 and a desired width of 300.9 count as equal.
        /// </summary>
        private bool IsSizeInitialized
        {
            get
            {
                var actualWidth = (int) ActualWidth;
                if (actualWidth == 0)
                {
                    return false;
                }
                var desiredWidth = (int) DesiredSize.Width;
                return actualWidth == desiredWidth;
            }
        }

        /// <summary>
        /// Accepts a UIElement or a WinForms control. WinForms containers are switched to DPI
        /// scaling, wrapped in a WindowsFormsHost and remembered for the first measure. Width and
        /// Height are reset to NaN so the content sizes itself to the host instead of keeping fixed
        /// dimensions.
        /// </summary>
        public void SetContent(object content)
        {
            var wpfContent = content as UIElement;
            if (wpfContent == null)
            {
                var winFormsContent = content as WinForms.Control;
                if (winFormsContent != null)
                {
                    var convertedContainer = winFormsContent as WinForms.ContainerControl;
                    if (convertedContainer != null)
                    {
                        convertedContainer.AutoScaleMode = WinForms.AutoScaleMode.Dpi;
                    }

                    wpfContent = new WindowsFormsHost {Child = winFormsContent};
                    _winFormsContent = winFormsContent;
                }
            }

            if (wpfContent != null)
            {
                var wpfContentElement = wpfContent as FrameworkElement;
                if (wpfContentElement != null)
                {
                    wpfContentElement.Width = Double.NaN;
                    wpfContentElement.Height = Double.NaN;
                }

                _wpfContent = wpfContent;
            }
            ContentHost.Children.Add(wpfContent);
        }

        /// <summary>
        /// Handles the three custom messages and marks them handled; any other message is left
        /// unhandled and gets a zero result.
        /// </summary>
        public IntPtr WndHook(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            IntPtr res = IntPtr.Zero;
            switch (msg)
            {
                case WM_NOTIFYPARENTSIZECHANGED:
                    // Example: lparam 0xFFFF00C8 means width 200 and unbounded height; a desired
                    // size of 200 by 150 is then returned as 200 | 150 << 16, which is 9830600.
                    Size constraint = IntPtrToSizeConstraint(lparam);
                    Measure(constraint);
                    res = SizeToIntPtr(DesiredSize);
                    handled = true;
                    break;

                case WM_SETFOCUSCHILD:
                    FocusChildControl();
                    handled = true;
                    break;

                case WM_SETPARENT:
                    _hwndRemoteParent = wparam;
                    handled = true;
                    break;

                default:
                    handled = false;
                    break;
            }
            return res;
        }

        public void MoveFocusToRemoteParentWindow()
        {
            // Sends the focus request back to the remote parent; before WM_SETPARENT arrives the
            // target handle is zero.
            NativeMethods.SendMessage(_hwndRemoteParent, WM_SETFOCUSCHILD, IntPtr.Zero, IntPtr.Zero);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // * IsSizeInitialized does not work on first call because ActualWidth and DesiredSize are not set yet.
            // * When !IsSizeInitialized the WinForms control is used for measuring with the PixelToDip call.
            // * If IsSizeInitialized gets true for the second call we assume that this control instance is safe to use 
            //   without prior measurement.

            if (_winFormsContent != null)
            {
                if (IsSizeInitialized)
                {
                    // WinForms content remains instantiated in case it needs to be referenced by measure methods or somewhere else.
                    _winFormsContent = null;
                }
                else
                {
                    return GuiConverter.PixelToDip(_winFormsContent.Size);
                }
            }

            return base.MeasureOverride(constraint);
        }

        /// <summary>
        /// Packs the width into the low 16 bits and the height into the next 16, dropping fractions
        /// and keeping only the low 16 bits of each dimension.
        /// </summary>
        private static IntPtr SizeToIntPtr(Size size)
        {
            return new IntPtr((((int)size.Width) & 0xFFFF) | ((((int)size.Height) & 0xFFFF) << 16));
        }

        /// <summary>
        /// Reverse of SizeToIntPtr for constraints, except that a half equal to 0xFFFF means that
        /// dimension is unbounded.
        /// </summary>
        private static Size IntPtrToSizeConstraint(IntPtr ptr)
        {
            long lw = ptr.ToInt64();
            var width = (int)(lw & 0xFFFF);
            var height = (int)((lw & 0xFFFF0000) >> 16);
            return new Size(width != 0xFFFF ? width : Double.PositiveInfinity,
                            height != 0xFFFF ? height : Double.PositiveInfinity);
        }

        /// <summary>
        /// Activates and focuses the HwndSource window first, then moves keyboard focus to the
        /// first focusable element of the content; for WinForms content that element is its
        /// WindowsFormsHost.
        /// </summary>
        private void FocusChildControl()
        {
            NativeMethods.SetForegroundWindow(_hwndSource.Handle);
            NativeMethods.SetFocus(_hwndSource.Handle);

            if (_wpfContent != null)
            {
                _wpfContent.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
            else if (_winFormsContent != null)
            {
                _winFormsContent.Focus();
            }
        }
    }
}
