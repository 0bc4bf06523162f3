/*
 * Holds string keys for editor display settings, grouped into general flags, STL view sizes and
 * overlay column widths. Most keys equal their constant names, but the STL keys add an STL.
 * prefix, the overlay keys add a BRIVOBEX. prefix, and TagCommentsLocation maps to
 * FLGShowTagComments. Code that matches keys compares these values, so renaming a constant changes
 * nothing for it, while changing a value does.
 */
using System;
using System.ComponentModel;

using Siemens.Automation.Basics;   // for class ImageResource, Siemens.Automation.Basics.dll
using Siemens.Automation.UI.Controls.WindowlessFramework;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// The class holds only constants. As const strings, each value is compiled into every assembly
    /// that references it.
    /// </summary>
    public static class DisplaySettingsDefines
    {
        public const string Mnemonic                 = "Mnemonic";
        public const string ShowSymbolNames          = "ShowSymbolNames";
        public const string ShowAdditionalSymbolInfo = "ShowAdditionalSymbolInfo";
        public const string AutomaticOperandBrowser  = "AutomaticOperandBrowser";
        public const string ShowComments             = "ShowComments";
        public const string ShowAditionalOperandInfo = "ShowAditionalOperandInfo";
        public const string WordWrap                 = "WordWrap";
        public const string ReadOnly                 = "ReadOnly";
        /// <summary>
        /// Of all the keys here, only this one has a remark naming its value type.
        /// </summary>
        public const string KnowHowProtected         = "KnowHowProtected";    // Boolean
        public const string OperandRepresentation    = "OperandRepresentation";
        /// <summary>
        /// The Brivobex variants are separate keys, so the BRIVOBEX editor can hold operand
        /// representation and tag comment settings apart from the general OperandRepresentation and
        /// ShowTagComments keys.
        /// </summary>
        public const string BrivobexOperandRepresentation = "BrivobexOperandRepresentation";
        public const string DisableIntellisenseButton = "DisableIntellisenseButton";
        public const string ShowFreeformComments = "ShowFreeformComments";
        public const string AllowParameterHiding = "AllowParameterHiding";
        public const string ShowTagComments = "ShowTagComments";
        public const string BrivobexShowTagComments = "BrivobexShowTagComments";
        /// <summary>
        /// The value is FLGShowTagComments, not TagCommentsLocation, so a text search for the
        /// constant name will not find the key.
        /// </summary>
        public const string TagCommentsLocation = "FLGShowTagComments";
        public const string SetNetworkTitleAutomatically = "SetNetworkTitleAutomatically";
        public const string AutoCompletionDialog = "AutoCompletionDialog";

        /// <summary>
        /// The shared STL. prefix keeps these keys apart from any general key with the same
        /// remainder.
        /// </summary>
        public const string STLViewSymInfoWidth          = "STL.ViewSymInfoWidth";
        public const string STLViewDebugValueWidth       = "STL.ViewDebugValueWidth";
        public const string STLViewDebugRLOWidth         = "STL.ViewDebugRLOWidth";
        public const string STLViewDebugInOutRatio       = "STL.ViewDebugInOutRatio";
        public const string STLViewDebugWidth            = "STL.ViewDebugWidth";
        public const string STLViewTagInfoWidth          = "STL.ViewTagInfoWidth";
        /// <summary>
        /// The offline and online views have separate child location keys, so each position is kept
        /// on its own.
        /// </summary>
        public const string STLViewChildLocationOffline  = "STL.ViewChildLocationOffline";
        public const string STLViewChildLocationOnline   = "STL.ViewChildLocationOnline";

        // Overlay windows / line panel
        public const string IECPLOverlayLeft             = "BRIVOBEX.IECPLOverlayLeft";
        /// <summary>
        /// The key values carry the "BRIVOBEX." prefix even though the constant names do not mention
        /// BRIVOBEX.
        /// </summary>
        public const string IECPLOverlayColumnNameWidth  = "BRIVOBEX.IECPLOverlayColumnNameWidth";
        public const string IECPLOverlayColumnAbsValueWidth = "BRIVOBEX.IECPLOverlayColumnAbsValueWidth";
        public const string IECPLOverlayColumnCommentWidth  = "BRIVOBEX.IECPLOverlayColumnCommentWidth";
        public const string IECPLOverlayColumnDebugValueWidth = "BRIVOBEX.IECPLOverlayColumnDebugValueWidth";
        /// <summary>
        /// The value ends in NetworkOverlayLeft and drops the IECPL part of the constant name.
        /// </summary>
        public const string IECPLNetworkOverlayLeft = "BRIVOBEX.NetworkOverlayLeft"; 

        // No persistent explicitly set diagram specific local settings, 
        // See also HasChangedSettingsToPersist()
        public const String IsLocalSettingChanged        = "IsLocalSettingChanged";
    }
}
