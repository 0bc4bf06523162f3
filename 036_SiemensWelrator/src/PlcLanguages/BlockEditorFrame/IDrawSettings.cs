/*
 * Supplies the colours, brushes, pens and fonts for drawing editor content, plus named image
 * resources and a Changed event. Every member is read-only, so appearance comes from the
 * implementation alone. Not every colour has a matching brush and pen: CommentForeColor and
 * OperandCommentColor have neither, and HoverColor and OperandExtenderColor have brushes but no
 * pens.
 */
using System;
using System.Drawing;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public interface IDrawSettings
    {
        /// <summary>
        /// Changed carries plain EventArgs, so subscribers learn only that something changed and
        /// must re-read the members they use.
        /// </summary>
        event EventHandler Changed;
        /// <summary>
        /// Images are looked up by string name and returned as an ImageResource from
        /// Siemens.Automation.Basics.
        /// </summary>
        ImageResource GetResource(String name);

        Color ForeColor      { get; }
        Color BackColor      { get; }
        Color CommentForeColor { get; }
        Color CommentBackColor { get; }
        Brush CommentBackBrush { get; }
        Color InactiveBackColor   { get; }
        Color ErrorColor     { get; }
        Color WarningColor   { get; }
        Color FocusColor     { get; }
        Color SelectionColor { get; }
        Color SelectionFrontColor { get; }
        Color InactiveSelectionColor { get; }
        Color OperandColor   { get; }
        Color HighlightColor { get; }
        Color HoverColor { get; }
        Color OperandExtenderColor { get; }
        Color OperandCommentColor { get; }

        Brush ForeBrush      { get; }
        Brush BackBrush      { get; }
        Brush InactiveBackBrush   { get; }
        Brush ErrorBrush     { get; }
        Brush WarningBrush   { get; }
        Brush FocusBrush     { get; }
        Brush SelectionBrush { get; }
        Brush SelectionFrontBrush { get; }
        Brush InactiveSelectionBrush { get; }
        Brush OperandBrush   { get; }
        Brush HighlightBrush { get; }
        Brush HoverBrush { get; }
        Brush OperandExtenderBrush { get; }

        Pen   ForePen        { get; }
        Pen   BackPen        { get; }
        Pen   InactiveBackPen     { get; }
        Pen   ErrorPen       { get; }
        Pen   WarningPen     { get; }
        Pen   FocusPen       { get; }
        Pen   SelectionPen { get; }
        Pen   SelectionFrontPen { get; }
        Pen   InactiveSelectionPen { get; }
        Pen   HighlightPen { get; }
        Pen   OperandPen   { get; }

        Font DefaultFont { get; }
        Font ErrorFont { get; }
        Font OperandExtenderFont { get; }
        /// <summary>
        /// This is the only pen with no matching colour or brush property.
        /// </summary>
        Pen UndefinedSymbolWigglyPen { get; }

        /// <summary>
        /// Constant text comes only as a colour and a brush, with no pen.
        /// </summary>
        Color ConstantForeColor                    { get; }
        Brush ConstantForeBrush                    { get; }

        // Graph editor
        Color ComparisonElementColor               { get; }
        Brush ComparisonElementBrush               { get; }
        Color ComparisonLineColor                  { get; }
        Brush ComparisonLineBrush                  { get; }
    }
}
