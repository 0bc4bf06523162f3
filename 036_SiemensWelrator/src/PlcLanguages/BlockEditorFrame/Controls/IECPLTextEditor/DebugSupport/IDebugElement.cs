using System;
using System.Drawing;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;



namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport
{
    #region enums
    /// <summary>
    /// Values 1, 2 and 4 are bit-like, but the enum has no [Flags] attribute. So ReadAccess |
    /// WriteAccess = 3 has no named member and ToString() prints "3".
    /// </summary>
    public enum DebugInfoAccessMode : byte
    {
        None = 0,
        ReadAccess = 1,
        WriteAccess = 2,
        Unreachable = 4,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Default = 5,
    }

    public enum DisplayFormat 
    {
        /// <summary>
        /// Automatic = 0 is default(DisplayFormat).
        /// </summary>
        Automatic,
        Decimal,
        Hexadecimal,
        FloatingPoint,
        Binary,
        Default = Automatic,
        Hex = Hexadecimal
    }

    #endregion


    #region Online Debug Value

    /// <summary>
    /// Provides all relevant information of an Online Debug value.
    /// </summary>
    public interface ITEDebugValue
    {
        /// <summary>
        /// Dynamically calculated number of milliseconds between now and the moment the 
        /// value was updated last time.
        /// </summary>
        Int32 Age { get; set; }
        /// <summary>
        /// The status is valid, 
        /// - if there is no status value
        /// - the status value means certainly 'OK'
        /// </summary>
        Boolean StatusValid { get; }
        /// <summary>
        /// Get and sets the currently display value format.
        /// </summary>
        Format OutputFormat { get; set; }
        /// <summary>
        /// The resulting, potentially formatted display value.
        /// </summary>
        String OutputString { get; }
        /// <summary>
        /// Provides a abject of the current data type.
        /// </summary>
        TypeClass DataType { get; }

        /// <summary>
        /// Returns the default format.
        /// </summary>
        Format DefaultFormat { get; }
        /// <summary>
        /// Returns a enumeration of all applicable formats.
        /// </summary>
        IEnumerable<Format> PossibleFormatList { get; }
        /// <summary>
        /// Provides access to detail information for structured data types.
        /// </summary>
        ISplTypeInfo SplTypeInfo { get; }
    }

    #endregion


    #region Online Debug Info

    /// <summary>
    /// SetDebugValue supplies the value; AccessMode, age, validity and OutputString are read here.
    /// PossibleDisplayFormatList lists the formats offered for SetDisplayFormat.
    /// </summary>
    public interface ITEDebugInfo
    {
        DebugInfoAccessMode AccessMode { get; }
        Int32 DebugValueAge { get; }
        Boolean IsDebugValueValid { get; }
        String OutputString { get; }

        IList<DisplayFormat> PossibleDisplayFormatList { get; }
        void SetDebugValue(ITEDebugValue debugValue);
        void SetDisplayFormat(DisplayFormat displayFormat);
    }

    #endregion


    #region Online Debug Item

    public interface ITEDebugItem
    {
        IPLINode Node { get; }
        Int32 RefId { get; }
        Int32 DebugInfoUId { get; }
        /// <summary>
        /// Exposed as a concrete List, so callers can add to or remove from the collection they
        /// receive.
        /// </summary>
        List<ITEDebugInfo> DebugInfos { get; }
        Color BackColor { get; }
        DisplayFormat CurrentDisplayFormat { get; }
 
        /// <summary>
        /// Summary of the debug value over this item. HasDebugValue tells whether a value exists at
        /// all, separately from whether it is valid.
        /// </summary>
        Int32 DebugValueAge { get; }
        Boolean IsDebugValueValid { get; }
        Boolean HasDebugValue { get; }
        String OutputString { get; }
        IList<DisplayFormat> PossibleDisplayFormatList { get; }
 
        void SetDisplayFormat(DisplayFormat displayFormat);
    }

    #endregion


    #region Online Debug Element

    public interface ITEDebugElement
    {
        String DisplayName { get; }
        String AbsoluteDisplayValue { get; }
        Marks MarkFlag { get; }
        Color ForeColor { get; }
        List<ITEDebugItem> IndexDebugItems { get; }
        ITEDebugItem DebugItem { get; }
        IIdent Ident { get; }

        /// <summary>
        /// Both out strings are assigned on every normal return, as C# requires.
        /// </summary>
        void GetTooltipText(String coulmn, out String tooltipText, out String cascadeText );
        /// <summary>
        /// Rectangles are grouped by Color key. Color.Equals also compares the name, so a named
        /// color and the same ARGB from FromArgb become separate keys.
        /// </summary>
        Dictionary<Color, List<Rectangle>>  NameBackColorRectangles(Graphics gfx, Font font, Rectangle rectangle);
        /// <summary>
        /// Hit test at point. It takes the same graphics, font and rectangle as
        /// NameBackColorRectangles, so both measure the same layout.
        /// </summary>
        ITEDebugItem GetDebugItem(Graphics gfx, Font font, Rectangle rectangle, Point point);
    }

    #endregion
}
