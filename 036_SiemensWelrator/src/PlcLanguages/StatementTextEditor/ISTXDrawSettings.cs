using System.Drawing;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;

namespace Siemens.Welrator.PlcLanguages.StatementTextEditor {
    /// <summary>
    /// The color and font settings used by the text editor for STL and BRIVOBEX.
    /// </summary>
    public interface ISTXDrawSettings : IDrawSettings {
        /// <summary>
        /// Text color for content shown as inactive.
        /// </summary>
        Color STXEditorInactiveTextColor { get; }

        /// <summary>
        /// The border color of the text editor.
        /// </summary>
        Color STXEditorBorderColor { get; }

        /// <summary>
        /// The pen used to draw the border line of the text editor.
        /// </summary>
        Pen STXEditorBorderPenSingleLine { get; }

        /// <summary>
        /// The pen used to draw the border line of the text editor.
        /// </summary>
        Pen STXEditorBorderPenDoubleLine { get; }

        /// <summary>
        /// The pen used to draw the border line around the line number area within the text editor.
        /// </summary>
        Pen STXEditorBorderBorderPenLineNrArea { get; }

        /// <summary>
        /// The brush used to paint the background of the line number area within the text editor.
        /// </summary>
        Brush STXEditorLineNrAreaBkgndBrush { get; }

        /// <summary>
        /// Background of the line number area while the editor has the focus; the counterpart of
        /// STXEditorLineNrAreaBkgndBrush.
        /// </summary>
        Brush STXEditorLineNrAreaFocusBrush { get; }

        /// <summary>
        /// The text color of the line numbers in the text editor.
        /// </summary>
        Color STXEditorLineNrTextColor { get; }

        /// <summary>
        /// The brush used to paint the background of the text editor in case it loses the focus.
        /// </summary>
        Brush STXEditorReadonlyAreaBkgndBrush { get; }

        /// <summary>
        /// The color of the border around the text editor while it displays the token-based content.
        /// </summary>
        Color STXEditorTokenModeFrameColor { get; }

        /// <summary>
        /// The pen used to draw the container block area rectangle of multi-line text within the text editor.
        /// </summary>
        Pen STXEditorContainerStructLinePen { get; }

        /// <summary>
        /// The pen used to draw the multi-line area rectangle of multi-line text within the text editor.
        /// </summary>
        Pen STXEditorMultiLineStructLinePen { get; }

        /// <summary>
        /// The brush used to indicate the current line within the text editor.
        /// </summary>
        Brush STXEditorCurrentLineBrush { get; }

        /// <summary>
        /// The brush used to indicate dirty statement lines within the text editor.
        /// </summary>
        Brush STXEditorDirtyLineBrush { get; }

        /// <summary>
        /// The brush used to indicate the usage(s) of an operand within the text editor.
        /// </summary>
        Brush STXEditorAssociatedItemsBrush { get; }

        /// <summary>
        /// The color and font settings used as forecolor and background respectively when 
        /// drawing texts in the text editor which have a TargetLabel segment type.
        /// </summary>
        Brush STXLabelTargetForeBrush { get; }

        /// <summary>
        /// Background half of the TargetLabel pair described above.
        /// </summary>
        Brush STXLabelTargetBackBrush { get; }

        /// <summary>
        /// The color and font settings used as forecolor and background respectively when 
        /// drawing texts in the text editor which have a LanguageOperation segment type.
        /// </summary>
        Brush STXLanguageOperationForeBrush { get; }

        /// <summary>
        /// Background half of the LanguageOperation pair.
        /// </summary>
        Brush STXLanguageOperationBackBrush { get; }

        /// <summary>
        /// The color and font settings used as forecolor and background respectively when 
        /// drawing texts in the text editor which have a AbsoluteOperand segment type.
        /// </summary>
        Brush STXAbsoluteOperandForeBrush { get; }

        /// <summary>
        /// Background half of the AbsoluteOperand pair.
        /// </summary>
        Brush STXAbsoluteOperandBackBrush { get; }

        /// <summary>
        /// The color and font settings used as forecolor and background respectively when 
        /// drawing texts in the text editor which have a CommentBlock segment type.
        /// </summary>
        Brush STXCommentBlockForeBrush { get; }

        /// <summary>
        /// Background half of the CommentBlock pair.
        /// </summary>
        Brush STXCommentBlockBackBrush { get; }

        /// <summary>
        /// The back brush used as background when drawing texts in the text editor which have a Constant segment type.
        /// </summary>
        Brush STXConstantBackBrush { get; }

        /// <summary>
        /// The color and font settings used as forecolor and background respectively when 
        /// drawing texts in the text editor which have a Identifier segment type.
        /// </summary>
        Brush STXIdentifierForeBrush { get; }

        /// <summary>
        /// Background half of the Identifier pair.
        /// </summary>
        Brush STXIdentifierBackBrush { get; }

        /// <summary>
        /// The color and font settings used as forecolor and background respectively when 
        /// drawing texts in the text editor which have a LineComment segment type.
        /// </summary>
        Brush STXLineCommentForeBrush { get; }

        /// <summary>
        /// Background half of the LineComment pair.
        /// </summary>
        Brush STXLineCommentBackBrush { get; }

        /// <summary>
        /// The color and font settings used as forecolor and background respectively when 
        /// drawing texts in the text editor which have a PartialKeyword segment type.
        /// </summary>
        Brush STXPartialKeywordForeBrush { get; }

        /// <summary>
        /// Background half of the PartialKeyword pair.
        /// </summary>
        Brush STXPartialKeywordBackBrush { get; }

        /// <summary>
        /// The color and font settings used as forecolor and background respectively when 
        /// drawing texts in the text editor which have a ReservedWord segment type.
        /// </summary>
        Brush STXReservedWordForeBrush { get; }

        /// <summary>
        /// Background half of the ReservedWord pair.
        /// </summary>
        Brush STXReservedWordBackBrush { get; }

        /// <summary>
        /// The color and font settings used as forecolor and background respectively when 
        /// drawing texts in the text editor which have a SKZ segment type.
        /// </summary>
        Brush STXSKZForeBrush { get; }

        /// <summary>
        /// Background half of the SKZ pair.
        /// </summary>
        Brush STXSKZBackBrush { get; }

        /// <summary>
        /// The color and font settings used as forecolor and background respectively when 
        /// drawing texts in the text editor which have a StandardFunction segment type.
        /// </summary>
        Brush STXStandardFunctionForeBrush { get; }

        /// <summary>
        /// Background half of the StandardFunction pair.
        /// </summary>
        Brush STXStandardFunctionBackBrush { get; }

        /// <summary>
        /// The color and font settings used as forecolor and background respectively when 
        /// drawing texts in the text editor which have a Operation segment type.
        /// </summary>
        Brush STXOperationForeBrush { get; }

        /// <summary>
        /// Background half of the Operation pair.
        /// </summary>
        Brush STXOperationBackBrush { get; }

        /// <summary>
        /// The color and font settings used as forecolor and background respectively when 
        /// drawing texts in the text editor which have a FormalPara segment type.
        /// </summary>
        Brush STXFormalForeBrush { get; }

        /// <summary>
        /// Background half of the FormalPara pair.
        /// </summary>
        Brush STXFormalBackBrush { get; }

        /// <summary>
        /// The color and font settings used as forecolor and background respectively when 
        /// drawing texts in the text editor which are marked as dirty (DIRTY TEXT).
        /// </summary>
        Brush STXDirtyForeBrush { get; }

        /// <summary>
        /// Background half of the dirty text pair.
        /// </summary>
        Brush STXDirtyBackBrush { get; }

        /// <summary>
        /// The color and font settings used as forecolor and background respectively when 
        /// drawing texts in the text editor which are marked as error (ERROR TEXT).
        /// </summary>
        Brush STXErrorForeBrush { get; }

        /// <summary>
        /// Background half of the error text pair.
        /// </summary>
        Brush STXErrorBackBrush { get; }

        /// <summary>
        /// The Onln members style the online value display: a view background, a header, and the
        /// values themselves.
        /// </summary>
        Color STXOnlnViewBackColor { get; }

        Brush STXOnlnHeaderForeBrush { get; }

        Brush STXOnlnHeaderBackBrush { get; }

        Color STXOnlnValueForeColor { get; }

        Brush STXOnlnValueBackBrush { get; }

        /// <summary>
        /// Boolean values get separate backgrounds for true and for false, so their state is
        /// visible without reading the text.
        /// </summary>
        Brush STXOnlnValueBoolTBackBrush { get; }

        Brush STXOnlnValueBoolFBackBrush { get; }

        /// <summary>
        /// Foreground color for a value marked as old, as opposed to STXOnlnValueForeColor.
        /// </summary>
        Color STXOnlnValueOldForeColor { get; }

        /// <summary>
        /// Fallback font. Each segment type below also has its own FontStyle and Font.
        /// </summary>
        Font STXDefaultFont { get; }

        /// <summary>
        /// Each segment type has a FontStyle and a Font entry. When a segment type is added, add
        /// both, and keep them in line with the brush pairs above.
        /// </summary>
        FontStyle STXLabelTargetFontStyle { get; }

        Font STXLabelTargetFont { get; }

        FontStyle STXLanguageOperationFontStyle { get; }

        Font STXLanguageOperationFont { get; }

        FontStyle STXAbsoluteOperandFontStyle { get; }

        Font STXAbsoluteOperandFont { get; }

        FontStyle STXCommentBlockFontStyle { get; }

        Font STXCommentBlockFont { get; }

        FontStyle STXConstantFontStyle { get; }

        Font STXConstantFont { get; }

        FontStyle STXIdentifierFontStyle { get; }

        Font STXIdentifierFont { get; }

        FontStyle STXLineCommentFontStyle { get; }

        Font STXLineCommentFont { get; }

        FontStyle STXPartialKeywordFontStyle { get; }

        Font STXPartialKeywordFont { get; }

        FontStyle STXReservedWordFontStyle { get; }

        Font STXReservedWordFont { get; }

        FontStyle STXSKZFontStyle { get; }

        Font STXSKZFont { get; }

        FontStyle STXStandardFunctionFontStyle { get; }

        Font STXStandardFunctionFont { get; }

        FontStyle STXOperationFontStyle { get; }

        Font STXOperationFont { get; }

        FontStyle STXFormalFontStyle { get; }

        Font STXFormalFont { get; }

        FontStyle STXDirtyFontStyle { get; }

        Font STXDirtyFont { get; }

        FontStyle STXErrorFontStyle { get; }

        Font STXErrorFont { get; }

        /// <summary>
        /// The online header and value entries list Font before FontStyle, the reverse of the
        /// segment entries above.
        /// </summary>
        Font STXOnlnHeaderFont { get; }

        FontStyle STXOnlnHeaderFontStyle { get; }

        Font STXOnlnValueFont { get; }

        FontStyle STXOnlnValueFontStyle { get; }
    }
}
