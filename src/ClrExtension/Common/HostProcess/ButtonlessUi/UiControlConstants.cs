namespace Cynorix.ClrExtension.Common.HostProcess.ButtonlessUi
{
    /// <summary>
    /// Container class for global UI configuration constants.
    /// </summary>
    static class UiControlConstants
    {
        
        #region Constants

        /// <summary>Distance between the control buttons in the action area.</summary>
        public const int ActionAreaButtonDistance = 10;                       
        /// <summary>Height of the control buttons in the action area.</summary>
        public const int ActionAreaButtonHeight = 28;                        
        /// <summary>Width of the control buttons in the action area.</summary>
        public const int ActionAreaButtonWidth = 100;
        /// <summary>Width of the area which contains the buttons in the action area.</summary>
        public const int ActionAreaSeparationSpaceWidth = 30;
        /// <summary>Distance between the logo item and the first button in the action area.</summary>
        public const int ActionAreaLogoSpaceHorizontal = 10;
        /// <summary>Distance between the logo item and the text for Name / Vendor / Version in the action area.</summary>
        public const int ActionAreaLogoSpaceVertical = 10;
        /// <summary>Small correction for the width of the logo text in the action area.</summary>
        public const int ActionAreaLogoTextWidthCorrection = 3;

        #endregion

    }
}
