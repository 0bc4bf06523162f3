namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
	using System.Drawing;
	using System.Drawing.Drawing2D;

	using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.PLInterface;

	/// <summary>
	/// Drawing settings of the graphical editor.
	/// </summary>
	public interface IFLGDrawSettings : IDrawSettings
	{
		///<summary>
		/// Initialized value brush
		///</summary>
		/// <returns>Initialized value brush</returns>
		System.Drawing.Brush InitializedValueBrush
		{
			get;
		}


		///<summary>
		/// Initialized value font
		///</summary>
		/// <returns>Initialized value font</returns>
		Font InitializedValueFont
		{
			get;
		}

		///<summary>
		/// BoxBackColor
		///</summary>
		/// <returns>BoxBackColor</returns>
		Color BoxBackColor
		{
			get;
		}

		///<summary>
		/// BoxBackBrush
		///</summary>
		/// <returns>BoxBackBrush</returns>
		Brush BoxBackBrush
		{
			get;
		}

		///<summary>
		/// BoxBackPen
		///</summary>
		/// <returns>BoxBackPen</returns>
		Pen BoxBackPen
		{
			get;
		}

		///<summary>
		/// Brush of Box Header Color
		///</summary>
		/// <returns>Brush of Box Header Color</returns>
		Brush BoxHeaderBrush
		{
			get;
		}

		/// <summary>
		/// Gets the color of user notification indicator.
		/// </summary>
		/// <returns>The color of user notification indicator.</returns>
		Color UserNotificationIndicatorColor
		{
			get;
		}

		/// <summary>
		/// Gets the brush of user notification indicator.
		/// </summary>
		/// <returns>The brush of user notification indicator.</returns>
		Brush UserNotificationIndicatorBrush
		{
			get;
		}

		///<summary>
		/// BooleanWirePen
		///</summary>
		/// <returns>BooleanWirePen</returns>
		Pen BooleanWirePen
		{
			get;
		}

		///<summary>
		/// BooleanWireBrush
		///</summary>
		/// <returns>BooleanWireBrush</returns>
		Brush BooleanWireBrush
		{
			get;
		}

		///<summary>
		/// NonBooleanWirePen
		///</summary>
		/// <returns>NonBooleanWirePen</returns>
		Pen NonBooleanWirePen
		{
			get;
		}

		///<summary>
		/// BoxFramePen
		///</summary>
		/// <returns>BoxFramePen</returns>
		Pen BoxFramePen
		{
			get;
		}

		///<summary>
		/// Box selection pen
		///</summary>
		/// <returns>Box selection pen</returns>
		Pen BoxSelectionPen
		{
			get;
		}

		/// <summary>
		/// Returns the pen used for drawing the selection indicator around inactive boxes.
		/// </summary>
		Pen BoxInactiveSelectionPen
		{
			get;
		}

		///<summary>
		/// OperandFont
		///</summary>
		/// <returns>OperandFont</returns>
		Font OperandFont
		{
			get;
		}

		///<summary>
		/// Invalid operand font
		///</summary>
		/// <returns>Invalid operand  font</returns>
		Font InvalidOperandFont
		{
			get;
		}

		///<summary>
		/// BoxHeaderFont
		///</summary>
		/// <returns>BoxHeaderFont</returns>
		Font BoxHeaderFont
		{
			get;
		}

		///<summary>
		/// FormalNameSeparator
		///</summary>
		/// <returns>FormalNameSeparator</returns>
		Bitmap FormalNameSeparator
		{
			get;
		}

		/// <summary>
		/// Gets the brush for drawing the hidden box formal name.
		/// </summary>
		Brush HiddenFormalNameBrush
		{
			get;
		}

		///<summary>
		/// OperandCommentBrush
		///</summary>
		/// <returns>OperandCommentBrush</returns>
		Brush OperandCommentBrush
		{
			get;
		}

		/// <summary>
		/// Pen for a wire while it is being moved. It is declared without a summary, unlike most
		/// members here, so implementations should still return a usable pen.
		/// </summary>
		Pen MovingWirePen
		{
			get;
		}

		/// <summary>
		/// Highlighted counterpart of MovingWirePen, paired with HighlightMovingWireArrowCap for
		/// the line end.
		/// </summary>
		Pen HighlightMovingWirePen
		{
			get;
		}

		/// <summary>
		/// Gets the line end cap used on highlighted moving wires.
		/// </summary>
		AdjustableArrowCap HighlightMovingWireArrowCap
		{
			get;
		}

		/// <summary>
		/// Color of the highlight frame. HighlightFrameBrush is its brush form, so implementations
		/// should keep the two consistent.
		/// </summary>
		Color HighlightFrameColor
		{
			get;
		}

		/// <summary>
		/// Brush form of HighlightFrameColor.
		/// </summary>
		Brush HighlightFrameBrush
		{
			get;
		}

		///<summary>
		/// HighlightIndicatorBrush
		///</summary>
		/// <returns>HighlightIndicatorBrush</returns>
		Brush HighlightIndicatorBrush
		{
			get;
		}

		///<summary>
		/// MarkColor
		///</summary>
		/// <returns>MarkColor</returns>
		Color MarkColor
		{
			get;
		}

		///<summary>
		/// MarkBrush
		///</summary>
		/// <returns>MarkBrush</returns>
		Brush MarkBrush
		{
			get;
		}

		///<summary>
		/// MarkFrameColor
		///</summary>
		/// <returns>MarkFrameColor</returns>
		Color MarkFrameColor
		{
			get;
		}

		///<summary>
		/// MarkFrameBrush
		///</summary>
		/// <returns>MarkFrameBrush</returns>
		Brush MarkFrameBrush
		{
			get;
		}


		///<summary>
		/// FocusBackgroundPen
		///</summary>
		/// <returns>FocusBackgroundPen</returns>
		Pen FocusBackgroundPen
		{
			get;
		}

		///<summary>
		/// LinkOperandBrush
		///</summary>
		/// <returns>LinkOperandBrush</returns>
		Brush LinkOperandBrush
		{
			get;
		}

		///<summary>
		/// InactiveFLGSelectionBrush
		///</summary>
		/// <returns>InactiveFLGSelectionBrush</returns>
		Brush InactiveFLGSelectionBrush
		{
			get;
		}

		/// <summary>
		/// Border pen of rung connectors, drawn together with RungConnectorFillBrush or
		/// AlternateRungConnectorFillBrush.
		/// </summary>
		Pen RungConnectorBorderPen
		{
			get;
		}

		///<summary>
		/// RungConnectorFillBrush
		///</summary>
		/// <returns>RungConnectorFillBrush</returns>
		Brush RungConnectorFillBrush
		{
			get;
		}

		///<summary>
		/// AlternateRungConnectorFillBrush
		///</summary>
		/// <returns>AlternateRungConnectorFillBrush</returns>
		Brush AlternateRungConnectorFillBrush
		{
			get;
		}

		///<summary>
		/// RungConnectorFont
		///</summary>
		/// <returns>RungConnectorFont</returns>
		Font RungConnectorFont
		{
			get;
		}

		///<summary>
		/// RungSegmentSeparatorPen
		///</summary>
		/// <returns>RungSegmentSeparatorPen</returns>
		Pen RungSegmentSeparatorPen
		{
			get;
		}

		///<summary>
		/// OnlineActiveColor.
		///</summary>
		/// <returns>OnlineActiveColor.</returns>
		Color[] OnlineActiveColor
		{
			// Array-valued, unlike OnlineUnknownColor. Callers index into it, so implementations
			// must not return an empty array where an entry is read.
			get;
		}

		///<summary>
		/// OnlineInactiveColor
		///</summary>
		/// <returns>OnlineInactiveColor</returns>
		Color[] OnlineInactiveColor
		{
			get;
		}

		///<summary>
		/// OnlineUnknownColor
		///</summary>
		/// <returns>OnlineUnknownColor</returns>
		Color OnlineUnknownColor
		{
			get;
		}

		///<summary>
		/// OnlineStringBackColor
		///</summary>
		/// <returns>OnlineStringBackColor</returns>
		Color OnlineStringBackColor
		{
			get;
		}

		///<summary>
		/// OnlineNonBooleanActiveColor
		///</summary>
		/// <returns>OnlineNonBooleanActiveColor</returns>
		Color[] OnlineNonBooleanActiveColor
		{
			get;
		}

		///<summary>
		/// DebugValueColor
		///</summary>
		/// <returns>DebugValueColor</returns>
		Color[] DebugValueColor
		{
			get;
		}

		///<summary>
		/// Online error Color
		///</summary>
		/// <returns>Online error Color</returns>
		Color[] OnlineErrorColor
		{
			get;
		}

		/// <summary>
		/// OnlineActiveBrush
		/// </summary>
		/// <returns>OnlineActiveBrush</returns>
		Brush[] OnlineActiveBrush
		{
			// Brush array beside the OnlineActiveColor array. The shown contract does not tie
			// their lengths or indices together.
			get;
		}

		/// <summary>
		/// OnlineInactiveBrush
		/// </summary>
		/// <returns>OnlineInactiveBrush</returns>
		Brush[] OnlineInactiveBrush
		{
			get;
		}

		/// <summary>
		/// OnlineUnknownBrush
		/// </summary>
		/// <returns>OnlineUnknownBrush</returns>
		Brush OnlineUnknownBrush
		{
			get;
		}

		///<summary>
		/// Online error Brush
		///</summary>
		/// <returns>Online error Brush</returns>
		Brush[] OnlineErrorBrush
		{
			get;
		}

		///<summary>
		/// OnlineStringBackGroundBrush
		///</summary>
		/// <returns>OnlineStringBackGroundBrush</returns>
		Brush OnlineStringBackGroundBrush
		{
			get;
		}

		///<summary>
		/// OnlineNonBooleanActiveBrush
		///</summary>
		/// <returns>OnlineNonBooleanActiveBrush</returns>
		Brush[] OnlineNonBooleanActiveBrush
		{
			get;
		}

		///<summary>
		/// DebugValueBrush
		///</summary>
		/// <returns>DebugValueBrush</returns>
		Brush[] DebugValueBrush
		{
			get;
		}

		///<summary>
		/// OnlineActivePen
		///</summary>
		/// <returns>OnlineActivePen</returns>
		Pen[] OnlineActivePen
		{
			// Pen array for online active drawing, declared in the same array form as the online
			// brushes and colors.
			get;
		}

		///<summary>
		/// OnlineInactivePen
		///</summary>
		/// <returns>OnlineInactivePen</returns>
		Pen[] OnlineInactivePen
		{
			get;
		}

		///<summary>
		/// OnlineUnknownPen
		///</summary>
		/// <returns>OnlineUnknownPen</returns>
		Pen OnlineUnknownPen
		{
			get;
		}

		///<summary>
		/// OnlineStringBackGroundPen
		///</summary>
		/// <returns>OnlineStringBackGroundPen</returns>
		Pen OnlineStringBackGroundPen
		{
			get;
		}

		///<summary>
		/// OnlineNonBooleanActivePen
		///</summary>
		/// <returns>OnlineNonBooleanActivePen</returns>
		Pen[] OnlineNonBooleanActivePen
		{
			get;
		}

		///<summary>
		/// DebugValueFont
		///</summary>
		/// <returns>DebugValueFont</returns>
		Font DebugValueFont
		{
			get;
		}

		/// <summary>
		/// OperandCharsPerLine
		/// </summary>
		/// <returns>OperandCharsPerLine</returns>
		int OperandCharsPerLine
		{
			// Integer layout limit for operand text. Zero or negative values are not ruled out by
			// this contract.
			get;
		}

		/// <summary>
		/// OperandLines
		/// </summary>
		/// <returns>OperandLines</returns>
		int OperandLines
		{
			// Integer number of operand lines, kept beside OperandCharsPerLine as a text layout
			// limit.
			get;
		}

		///<summary>
		/// Draw selection when inactive
		///</summary>
		/// <returns>Draw selection when inactive</returns>
		bool DrawSelectionWhenInactive
		{
			// When false, inactive editors may skip selection drawing. BoxInactiveSelectionPen and
			// InactiveFLGSelectionBrush are the styles for when it is drawn.
			get;
		}

		/// <summary>
		/// Gets drawing font of comment boxes.
		/// </summary>
		/// <returns>Font object</returns>
		Font CommentBoxFont
		{
			get;
		}

		/// <summary>
		/// Gets color of foreground in comment boxes.
		/// </summary>
		/// <returns>Color object</returns>
		Color CommentBoxForegroundColor
		{
			get;
		}

		/// <summary>
		/// Gets brush of foreground in comment boxes.
		/// </summary>
		/// <returns>Brush object</returns>
		Brush CommentBoxForegroundBrush
		{
			get;
		}

		/// <summary>
		/// Gets color of background in comment boxes.
		/// </summary>
		/// <returns>Color object</returns>
		Color CommentBoxBackgroundColor
		{
			get;
		}

		/// <summary>
		/// Gets brush of background in comment boxes.
		/// </summary>
		/// <returns>Brush object</returns>
		Brush CommentBoxBackgroundBrush
		{
			get;
		}

		/// <summary>
		/// Gets color of comment box border.
		/// </summary>
		/// <returns>Color object</returns>
		Color CommentBoxBorderColor
		{
			get;
		}

		/// <summary>
		/// Gets pen of body in comment boxes.
		/// </summary>
		/// <returns>Pen object</returns>
		Pen CommentBoxBorderPen
		{
			get;
		}

		/// <summary>
		/// Gets color of comment box rubber line.
		/// </summary>
		/// <returns>Color object</returns>
		Color CommentBoxRubberLineColor
		{
			get;
		}

		/// <summary>
		/// Gets pen of comment box rubber line.
		/// </summary>
		/// <returns>Pen object</returns>
		Pen CommentBoxRubberLinePen
		{
			get;
		}

		/// <summary>
		/// Gets brush of the chevron in comment boxes that are not expanded.
		/// </summary>
		/// <returns>Brush object</returns>
		Brush CommentBoxChevronBrush
		{
			get;
		}

		/// <summary>
		/// Gets brush of the expander in comment boxes that are expanded.
		/// </summary>
		/// <returns>Brush object</returns>
		Brush CommentBoxExpanderBrush
		{
			get;
		}
		///<summary>
		/// Gets failsafe box header color
		///</summary>
		/// <returns>Failsafe box header color</returns>
		Color FailsafeBoxHeaderColor
		{
			get;
		}

		///<summary>
		/// Gets failsafe box header brush
		///</summary>
		/// <returns>Failsafe box header brush</returns>
		Brush FailsafeBoxHeaderBrush
		{
			get;
		}

		///<summary>
		/// FailsafeBoxBackColor
		///</summary>
		/// <returns>FailsafeBoxBackColor</returns>
		Color FailsafeBoxBackColor
		{
			get;
		}

		///<summary>
		/// FailsafeBoxBackBrush
		///</summary>
		/// <returns>FailsafeBoxBackBrush</returns>
		Brush FailsafeBoxBackBrush
		{
			get;
		}

		///<summary>
		/// Gets failsafe constant back color
		///</summary>
		/// <returns>Failsafe constant back color</returns>
		Color FailsafeConstantBackColor
		{
			get;
		}

		///<summary>
		/// Gets failsafe constant back brush
		///</summary>
		/// <returns>Failsafe constant back brush</returns>
		Brush FailsafeConstantBackbrush
		{
			// The member name is spelled with a lower-case b, unlike FailsafeBoxBackBrush.
			// Implementers must match this exact name.
			get;
		}
	}
}
