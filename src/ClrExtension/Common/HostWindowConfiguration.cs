/*
 * Serializable window settings for IUiHost.CreateWindow: DTM system tag, GUI label, modality and
 * the description of the UI function.
 */
using System;
using Fdt.Dtm.Functions;

namespace Cynorix.ClrExtension.Common
{
    [Serializable]
    internal class HostWindowConfiguration
    {
        public Guid DtmSystemTag { get; set; }

        public string SystemGuiLabel { get; set; }

        public bool IsModal { get; set; }

        public UiFunctionInfo UiFunction { get; set; }
    }
}
