/*
 * Extends IDrawSettings with the System.Drawing resources this view paints with. It supplies
 * brushes for boxes, intersections, failsafe elements and backgrounds, eleven single pens for
 * borders, selection, wires and separators, and five fonts. Two plain colors and one Region
 * complete the set, with arrays of pens and brushes for online states.
 */
using System.Drawing;
using Siemens.Welrator.Lang.CEM.Editor.UI.Data;
using Siemens.Welrator.Lang.CEM.Editor.UI.Design;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;

namespace Siemens.Welrator.Lang.CEM.Editor.UI.ViewInterface
{
    public interface ICemDrawSettingsBase : IDrawSettings
    {
        /// <summary>
        /// Brush, Pen, Font and Region all implement IDisposable. These properties are get-only, so
        /// callers draw with what the settings supply rather than creating their own.
        /// </summary>
        Brush BoxBackBrush { get; }

        Brush BoxHeaderBrush { get; }

        Brush CauseAndEffectBackgroundBrush { get; }

        Brush CollapsedIntersectionBackgroundBrush { get; }

        Brush CollapsedIntersectionOperationBrush { get; }

        Brush EditOnHoverBrush { get; }

        Brush IntersectionTextBrush { get; }

        Brush FailsafeFunctionBackBrush { get; }

        Brush FailsafeFunctionHeaderBrush { get; }

        Brush FailsafeConstantBackbrush { get; }

        Brush PromptTextBrush { get; }

        Brush CauseEffectAreaBackgroundBrush { get; }

        Brush IntersectionSelectionIndicatorBrush { get; }

        /// <summary>
        /// The only Region in the set: unlike the brushes and pens, it gives an area shape for the
        /// selection indicator, not a paint style.
        /// </summary>
        Region IntersectionSelectionIndicatorRegion { get; }

        Brush InactiveCEMSelectionBrush { get; }

        Brush CauseEffectIntersectionSelectionIndicationBrush { get; }

        Brush CemAreaTitleBackgroundBrush { get; }

        Brush OnlineStringBackGroundBrush { get; }

        Pen IntersectionBorderPen { get; }

        Pen CollapsedIntersectionBorderPen { get; }

        Pen CauseAndEffectBackgroundPen { get; }

        Pen BoxSelectionPen { get; }

        Pen BoxInactiveSelectionPen { get; }

        /// <summary>
        /// Wires get separate pens for Boolean and non-Boolean signals. Online drawing repeats this
        /// split with OnlineActivePen and OnlineNonBooleanActivePen.
        /// </summary>
        Pen BooleanWirePen { get; }

        Pen NonBooleanWirePen { get; }

        Pen FocusBackgroundPen { get; }

        Pen OperatorAndTypeSeparatorPen { get; }

        Pen IntersectionOperationBorderPen { get; }

        Pen IntersectionMeshPen { get; }

        Font IntersectionFont { get; }

        Font CauseAndEffectFont { get; }

        Font OperandFont { get; }

        Font CauseEffectIdFont { get; }

        Font CauseEffectTitleFont { get; }

        /// <summary>
        /// These two plain Colors sit beside brushes with matching names, FailsafeConstantBackbrush
        /// and CauseEffectAreaBackgroundBrush, for code that needs a Color value rather than a
        /// Brush.
        /// </summary>
        Color FailsafeConstantBackColor { get; }

        Color CauseEffectAreaBackgroundColor { get; }

        /// <summary>
        /// The online pens and brushes are arrays, so each online state can have several styles,
        /// while the unknown state has the single OnlineUnknownPen. The caller picks the array
        /// index.
        /// </summary>
        Pen[] OnlineActivePen { get; }

        Pen[] OnlineNonBooleanActivePen { get; }

        Pen[] OnlineInactivePen { get; }

        Pen OnlineUnknownPen { get; }

        Brush[] OnlineActiveBrush { get; }

        Brush[] OnlineInactiveBrush { get; }
    }
}
