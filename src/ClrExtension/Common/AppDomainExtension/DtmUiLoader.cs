/*
 * Runs inside a DTM's own AppDomain. Load builds an InteractionManager from the passed
 * configuration, initializes it and asks it for the UI function, then records that function and
 * the root path. CreateClientWindow later asks that function for its control, works out the
 * control's size, and returns a native window built by SurrogateManager. Load must run before
 * CreateClientWindow.
 */
using System;
using System.Windows;
using Cynorix.ClrExtension.Common.Surrogate;
using Fdt.Dtm.Ui;
using Fdt.InteractionManagement;
using OEMFDTContainer.Runtime.Fdt2Runtime.InteractionManagers;
using Drawing = System.Drawing;
using Forms = System.Windows.Forms;

namespace Cynorix.ClrExtension.Common.AppDomainExtension
{
    internal class DtmUiLoader : MarshalByRefObject
    {
        private IInteractionManager _interactionManager;
        private IDtmUiFunction _uiFunction;

        public string DtmRootPath { get; private set; }

        public IDtmUiFunction Load(DtmObjectLoadingInfo objectLoadingInfo, InteractionManagerConfiguration configuration)
        {
            _interactionManager = new InteractionManager(configuration);
            _interactionManager.Initialize(false);
            _uiFunction = _interactionManager.LoadDtmUiFunction(objectLoadingInfo);
            DtmRootPath = objectLoadingInfo.DtmRootPath;
            return _uiFunction;
        }

        public IntPtr CreateClientWindow(out Drawing.Size size)
        {
            // Throws InvalidCastException unless the loaded function is a control function.
            object createdControl = ((IDtmUiControlFunction)_uiFunction).CreateControl();

            var winFormsControl = createdControl as Forms.Control;
            if (winFormsControl != null)
            {
                size = winFormsControl.Size;
            }
            else
            {
                // A control that is not WinForms must be a WPF UIElement. Measuring it with
                // unlimited space gives its natural size, which is truncated to int, so a width of
                // 120.7 becomes 120.
                var wpfControl = (UIElement)createdControl;
                wpfControl.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                size = new Drawing.Size((int)wpfControl.DesiredSize.Width, (int)wpfControl.DesiredSize.Height);
            }

            return SurrogateManager.CreateClientWindow(createdControl);
        }

        /// <summary>
        /// A null lease keeps the loader reachable across the boundary for as long as its domain
        /// exists.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
