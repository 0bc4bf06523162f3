/*
 * Supplies the colors, pens, brushes, fonts and images that the block editors draw with, and
 * exposes them through several drawing-settings interfaces from one object. Values come from three
 * sources: the theme fetched once per instance, the IECPLColors table, and literal colors. Font
 * sizes and families are read from the display settings by string key. Pens and brushes built from
 * a plain color are cached by GetSolidBrush and GetPen. The FLG, STX and CEM groups are built
 * lazily the first time one of their members is read, guarded by flags or null checks. Changing
 * the graphics unit rebuilds the fonts that already exist and raises Changed, and Dispose releases
 * the groups that were created.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings
{
  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.Collections.Generic;
  using Siemens.Automation.UI.Dpi;
  using Siemens.Automation.UI.Theming;
  using Siemens.Welrator.Lang.CEM.Editor.UI.ViewInterface;
  using Siemens.Welrator.Lang.CEM.Editor.View.FrameApplication.Resources;
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
  using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
  using Siemens.Welrator.PlcLanguages.GraphEditor;
  using Siemens.Welrator.PlcLanguages.StatementTextEditor;
  using Siemens.Welrator.PlcLanguages.Utilities.Resource;
  using Tuple = System.Tuple<System.Drawing.Color, float>;

  /// <summary>
  ///   Represents a collection of display settings
  /// </summary>
  public class DrawSettings : IFLGDrawSettings, IDrawSettings, ISTXDrawSettings, IGraphDrawSettings, ICemDrawSettingsBase, IDisposable
  {
    /// <summary>
    /// Number of age stages for online values: each online color, pen and brush array below holds
    /// two entries, with index 0 the current color and index 1 the aged one.
    /// </summary>
    private const int c_OnlineAgeCount = 2;

    private const int c_PenLineWidth = 2;

    /// <summary>
    /// Source of the font sizes, the STX font family and the operand dimensions. It is indexed by
    /// string key, and the numeric values are unboxed with an int cast, so a missing key or a value
    /// that is not a boxed int makes resource creation throw.
    /// </summary>
    private readonly IDisplaySettings m_DisplaySettings;

    /// <summary>
    /// Cache for GetResource, created on the first lookup rather than in the constructor.
    /// </summary>
    private Dictionary<string, ImageResource> m_ResourceMap;

    /// <summary>
    /// Created in CreateCommonRessources. CreateFLGRessources clones it as the starting point for
    /// the box inactive-selection pen, so it must exist before any FLG member is read.
    /// </summary>
    private Pen m_InactiveSelectionPen;

    private Pen m_FocusPen;

    private Pen m_ErrorPen;

    private Color m_ComparisonElementColor;

    private Brush m_ComparisonElementBrush;

    private Color m_ComparisonLineColor;

    private Brush m_ComparisonLineBrush;

    /// <summary>
    /// Set only at the end of CreateFLGRessources. Every FLG getter tests it and builds the whole
    /// group on first use; RecreateFonts and Dispose test it so they only touch FLG objects that
    /// exist.
    /// </summary>
    private bool m_FLGRessourcesCreated;

    private Font m_InitializedValueFont;

    /// <summary>
    /// Two dashed pens, current and aged, built once in CreateFLGRessources. The same array
    /// instance is handed to every caller of OnlineInactivePen.
    /// </summary>
    private Pen[] m_OnlineInactivePen;

    private Font m_FLGOperandFont;

    private Font m_FLGInvalidOperandFont;

    private Font m_FLGBoxHeaderFont;

    private Font m_FLGDebugValueFont;

    private Font m_OperandExtenderFont;

    /// <summary>
    /// A 256 by 1 bitmap holding a horizontal gradient line, drawn once in CreateFLGRessources and
    /// then returned as is.
    /// </summary>
    private Bitmap m_FormalNameSeparator;

    private Pen m_FLGMovingWirePen;

    private Pen m_FLGHighlightMovingWirePen;

    private AdjustableArrowCap m_FLGHighlightMovingWireArrowCap;

    private Pen m_BoxInactiveSelectionPen;

    private Pen m_BoxSelectionPen;

    private Font m_FLGCommentBoxFont;

    private Pen m_STXEditorBorderBorderPenLineNrArea;

    private Font m_STXDefaultFont;

    private Font m_STXLabelTargetFont;

    private Font m_STXLanguageOperationFont;

    private Font m_STXAbsoluteOperandFont;

    private Font m_STXCommentBlockFont;

    private Font m_STXConstantFont;

    private Font m_STXIdentifierFont;

    private Font m_STXLineCommentFont;

    private Font m_STXPartialKeywordFont;

    private Font m_STXReservedWordFont;

    private Font m_STXSKZFont;

    private Font m_STXStandardFunctionFont;

    private Font m_STXOperationFont;

    private Font m_STXFormalFont;

    private Font m_STXErrorFont;

    private Font m_STXDirtyFont;

    private Font m_STXOnlnHeaderFont;

    private Font m_STXOnlnValueFont;

    /// <summary>
    /// Set at the end of CreateSTXRessources. The STX font getters test it, and RecreateFonts and
    /// Dispose only touch STX fonts when it is true.
    /// </summary>
    private bool m_STXRessourcesCreated;

    private SolidBrush m_SelectionBoxInsideBrush;

    private Pen m_SelectionBoxFramePen;

    private Pen m_JumpLinePen;

    private Pen m_ConnectabelBranchPen;

    private Pen m_NotConnectableBranchPen;

    /// <summary>
    /// Read only by DisposeCemResources. The CEM getters test their own field for null instead, so
    /// any null CEM field triggers a full CreateCemResources.
    /// </summary>
    private bool m_CemResourcesCreated;

    private Brush m_CauseAndEffectBackgroundBrush;

    private Brush m_CollapsedIntersectionBackgroundBrush;

    private Brush m_IntersectionTextBrush;

    private Brush m_IntersectionSelectionIndicatorBrush;

    private Brush m_CollapsedIntersectionOperationBackgroundBrush;

    private Brush m_PromptTextBrush;

    private Brush m_CauseEffectIntersectionSelectionIndicationBrush;

    private Brush m_CauseEffectAreaBackgroundBrush;

    private Brush m_CemAreaTitleBackgroundBrush;

    private Pen m_CauseAndEffectBackgroundPen;

    private Pen m_CollapsedIntersectionBorderPen;

    private Pen m_OperatorAndTypeSeparatorPen;

    private Pen m_IntersectionMeshPen;

    private Pen m_IntersectionOperationBorderPen;

    private Pen m_IntersectionBorderPen;

    private Font m_IntersectionFont;

    private Font m_CauseAndEffectFont;

    private Font m_CauseEffectIdFont;

    private Font m_CauseEffectTitleFont;

    /// <summary>
    /// Built in CreateCemResources with the parameterless Region constructor, which GDI+ defines as
    /// an infinite region.
    /// </summary>
    private Region m_IntersectionSelectionIndicatorRegion;

    internal Color FadingFormBackColor
    {
      get
      {
        return IECPLColors.FadingFormBackColor;
      }
    }

    /// <summary>
    /// Theme-owned objects such as this pen are returned directly; this class neither caches them
    /// in its own dictionaries nor disposes them.
    /// </summary>
    internal Pen InsertLinePen
    {
      get
      {
        return m_Theme.Pen.DarkBlue;
      }
    }
    internal Brush InsertLineBrush
    {
      get
      {
        return m_Theme.Brush.DarkBlue;
      }
    }

    internal Color FontCommentColor
    {
      get
      {
        return Color.FromArgb(115, 127, 208); //Color based on the UX prototype for BlockEditor - Task Cards UI.
      }
    }

    internal static Color TaskCardBackground
    {
      get
      {
        return Color.FromArgb(232, 234, 247); //Color based on the UX prototype for BlockEditor - Task Card UI.
      }
    }

    /// <summary>
    /// Goes through GetPen, so repeated reads reuse one cached pen resource for this color at the
    /// default width of 1 after DPI scaling.
    /// </summary>
    public Pen CommentLinePen
    {
      get
      {
        return GetPen(Color.FromArgb(207, 207, 233));
      }
    }

    /// <summary>
    /// The unit that every font built from the display settings is created with. Changing it
    /// rebuilds those fonts, because a Font's unit cannot be changed after construction.
    /// </summary>
    internal GraphicsUnit GraphicsUnit
    {
      get
      {
        return m_GraphicsUnit;
      }

      set
      {
        // Setting the same unit again returns here, so it neither rebuilds fonts nor raises
        // Changed.
        if (m_GraphicsUnit == value)
        {
          return;
        }

        m_GraphicsUnit = value;
        RecreateFonts();
      }
    }

    /// <summary>
    /// Swaps all unit-dependent fonts for new ones and then notifies listeners. The common fonts
    /// always exist after construction, so they are rebuilt unconditionally. The CEM fonts are not
    /// touched, because they are built without this unit.
    /// </summary>
    private void RecreateFonts()
    {
      DisposeCommonFonts();
      CreateCommonFonts();

      // The FLG and STX groups are rebuilt only if they were already created. Otherwise their
      // later lazy creation reads the new GraphicsUnit anyway.
      if (m_FLGRessourcesCreated)
      {
        DisposeFLGFonts();
        CreateFLGFonts();
      }

      if (m_STXRessourcesCreated)
      {
        DisposeSTXFonts();
        CreateSTXFonts();
      }

      // Raised after the fonts are replaced, so listeners that re-read fonts get the new
      // instances.
      OnChanged();
    }

    /// <summary>
    /// Screen use: delegates with forPrinting false, which keeps the Point unit.
    /// </summary>
    public DrawSettings(IDisplaySettings displaySettings)
      : this(displaySettings, false) { }

    #region private members

    /// <summary>
    /// Fetched once when the instance is built. The focus, selection, error, warning, font and
    /// insert-line members read their values from it on every access.
    /// </summary>
    private readonly Theme m_Theme = ThemeManager.Instance.GetTheme();

    /// <summary>
    /// Field initializers run before the constructor body, so this default is already in place when
    /// the constructor decides on the unit.
    /// </summary>
    private GraphicsUnit m_GraphicsUnit = GraphicsUnit.Point;

    private readonly Color m_FLGCommentBoxChevronColor = IECPLColors.CommentBoxChevronBrush;

    private readonly Color m_FLGCommentBoxExpanderColor = IECPLColors.CommentBoxExpanderBrush;

    /// <summary>
    /// Placeholder only: every read goes through OperandCharsPerLine, which first runs
    /// CreateFLGRessources and overwrites this with the display setting.
    /// </summary>
    private int m_OperandCharsPerLine = 8;

    /// <summary>
    /// Same as above. OperandLines triggers CreateFLGRessources, which replaces this with the
    /// operand-height setting before the value can be read.
    /// </summary>
    private int m_OperandLines = 99;

    /// <summary>
    /// Unlike the operand dimensions, CreateFLGRessources does not overwrite this, so it stays true
    /// until the setter changes it.
    /// </summary>
    private bool m_DrawSelectionWhenInactive = true;

    private readonly Color m_SelectionBoxFrameColor = Color.FromArgb(183, 183, 225);

    private readonly Color m_SelectionBoxInsideColor = Color.FromArgb(245, 245, 255);

    private readonly Color m_JumpLineColor = Color.LightBlue;

    private readonly Color m_ConnectableBranchColor = IECPLColors.HighlightBrush;

    private readonly Color m_NotConnectableBranchColor = Color.Red;

    // Collapsed Intersection
    private readonly Color m_CollapsedIntersectionBackgroundColor = Color.FromArgb(255, 217, 217, 217);

    // Intersection
    private readonly Color m_CollapsedIntersectionBorderColor = Color.FromArgb(255, 200, 200, 200);

    private readonly Color m_CollapsedIntersectionFunctionBackgroundColor = Color.FromArgb(255, 154, 157, 178);

    private readonly Color m_IntersectionTextColor = Color.Black;

    private readonly Color m_IntersectionOperationBorderColor = Color.FromArgb(255, 154, 157, 178);

    private readonly Color m_IntersectionBorderColor = Color.FromArgb(255, 240, 240, 240);

    // CEM
    private readonly Color m_PromptTextColor = Color.FromArgb(255, 138, 138, 138);

    private readonly Color m_IntersectionMeshColor = Color.FromArgb(255, 233, 234, 241);

    private readonly Color m_CauseEffectAreaBackgroundColor = Color.FromArgb(255, 245, 245, 246);

    /// <summary>
    /// Alpha 100 of 255 makes the selection indicator brush partly transparent, so the intersection
    /// underneath stays visible.
    /// </summary>
    private readonly Color m_IntersectionSelectionIndicatorColor = Color.FromArgb(100, 229, 230, 235);

    private readonly Color m_CauseEffectIntersectionSelectionIndicationColor = Color.FromArgb(255, 193, 206, 233);

    private readonly Color m_CemAreaTitleBackgroundColor = Color.FromArgb(255, 217, 217, 217);

    /// <summary>
    /// Cache behind GetSolidBrush, keyed by Color. System.Drawing compares Colors by more than the
    /// ARGB value, so a named color and an equal FromArgb value can occupy separate entries.
    /// </summary>
    private readonly IDictionary<Color, BrushResource> m_BrushResources = new PEDictionary<Color, BrushResource>();

    /// <summary>
    /// Cache behind GetPen, keyed by the color together with the already DPI-scaled width, so the
    /// same color at different widths yields different pens.
    /// </summary>
    private readonly IDictionary<Tuple, PenResource> m_PenResources = new PEDictionary<Tuple, PenResource>();

    /// <summary>
    ///   Initializes a new instance of the <see cref="DrawSettings"/> class.
    /// </summary>
    /// <param name="displaySettings">The display settings.</param>
    /// <param name="forPrinting">if set to <c>true</c> for printing.</param>
    public DrawSettings(IDisplaySettings displaySettings, bool forPrinting)
    {
      m_DisplaySettings = displaySettings;

      // The field is assigned directly instead of through the GraphicsUnit property. The setter
      // would call RecreateFonts, which disposes common fonts that do not exist yet. Printing uses
      // Pixel and the screen uses Point.
      m_GraphicsUnit = forPrinting ? GraphicsUnit.Pixel : GraphicsUnit.Point;

      // Builds the focus, error and inactive-selection pens, the comparison colors and the common
      // font. FocusBackgroundPen and the FLG group depend on these.
      CreateCommonRessources();
    }

    /// <summary>
    /// CompareSource and CompareTarget both set the comparison element color to (174, 215, 214),
    /// fetch the matching cached brush and raise Changed. Any other mode changes nothing and raises
    /// no event, so the values set in CreateCommonRessources remain.
    /// </summary>
    public void SetEditorMode(EditorMode mode)
    {
      switch (mode)
      {
        case EditorMode.CompareSource:
          m_ComparisonElementColor = Color.FromArgb(174, 215, 214);
          m_ComparisonElementBrush = GetSolidBrush(m_ComparisonElementColor);
          OnChanged();
          break;
        case EditorMode.CompareTarget:
          m_ComparisonElementColor = Color.FromArgb(174, 215, 214);
          m_ComparisonElementBrush = GetSolidBrush(m_ComparisonElementColor);
          OnChanged();
          break;
      }
    }

    public Color ConnectableBranchColor
    {
      get
      {
        return m_ConnectableBranchColor;
      }
    }

    /// <summary>
    /// Built on first access and kept until Dispose. The pen is drawn inside the outline, has a 3
    /// by 5 arrow cap at the end and round joins.
    /// </summary>
    public Pen ConnectableBranchPen
    {
      get
      {
        if (m_ConnectabelBranchPen == null)
        {
          // This width of 2 is used as given, whereas pens from GetPen are passed through
          // DpiAwarenessHelper.GetScaledValue.
          m_ConnectabelBranchPen = new Pen(ConnectableBranchColor)
          {
            Alignment = PenAlignment.Inset,
            CustomEndCap = new AdjustableArrowCap(3, 5),
            LineJoin = LineJoin.Round,
            Width = 2,
          };
        }

        return m_ConnectabelBranchPen;
      }
    }

    public Color JumpLineColor
    {
      get
      {
        return m_JumpLineColor;
      }
    }

    /// <summary>
    /// Built on first access with the default width of 1, and disposed in Dispose only if it was
    /// ever created.
    /// </summary>
    public Pen JumpLinePen
    {
      get
      {
        if (m_JumpLinePen == null)
        {
          m_JumpLinePen = new Pen(JumpLineColor);
        }

        return m_JumpLinePen;
      }
    }

    public Color NotConnectableBranchColor
    {
      get
      {
        return m_NotConnectableBranchColor;
      }
    }

    /// <summary>
    /// Same shape as ConnectableBranchPen, with the same inset alignment, arrow cap and round join,
    /// but left at the default width of 1.
    /// </summary>
    public Pen NotConnectableBranchPen
    {
      get
      {
        if (m_NotConnectableBranchPen == null)
        {
          m_NotConnectableBranchPen = new Pen(NotConnectableBranchColor)
          {
            Alignment = PenAlignment.Inset,
            CustomEndCap = new AdjustableArrowCap(3, 5),
            LineJoin = LineJoin.Round,
          };
        }

        return m_NotConnectableBranchPen;
      }
    }

    public Color SelectionBoxFrameColor
    {
      get
      {
        return m_SelectionBoxFrameColor;
      }
    }

    /// <summary>
    /// Width 0 is the GDI+ convention for a line exactly one device pixel wide, whatever transform
    /// the Graphics has.
    /// </summary>
    public Pen SelectionBoxFramePen
    {
      get
      {
        if (m_SelectionBoxFramePen == null)
        {
          m_SelectionBoxFramePen = new Pen(SelectionBoxFrameColor, 0)
          {
            Alignment = PenAlignment.Inset,
          };
        }

        return m_SelectionBoxFramePen;
      }
    }

    /// <summary>
    /// Created on first access and owned by this instance, unlike the cached brushes from
    /// GetSolidBrush. Dispose releases it when it is not null.
    /// </summary>
    public Brush SelectionBoxInsideBrush
    {
      get
      {
        if (m_SelectionBoxInsideBrush == null)
        {
          m_SelectionBoxInsideBrush = new SolidBrush(SelectionBoxInsideColor);
        }

        return m_SelectionBoxInsideBrush;
      }
    }

    public Color SelectionBoxInsideColor
    {
      get
      {
        return m_SelectionBoxInsideColor;
      }
    }

    public Color FailsafeBoxHeaderColor
    {
      get
      {
        return IECPLColors.FailsafeBoxHeaderBrush;
      }
    }

    /// <summary>
    /// Reads the same IECPLColors entry as FailsafeBoxHeaderColor, so both members always describe
    /// one color.
    /// </summary>
    public Brush FailsafeBoxHeaderBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.FailsafeBoxHeaderBrush);
      }
    }

    public Color FailsafeBoxBackColor
    {
      get
      {
        return IECPLColors.FailsafeBoxBackBrush;
      }
    }

    public Brush FailsafeBoxBackBrush
    {
      get
      {
        return GetSolidBrush(FailsafeBoxBackColor);
      }
    }

    public StringFormat OutputOperandStringFormat { get; private set; }

    #region IDrawSettings Members

    public Color FailsafeConstantBackColor
    {
      get
      {
        return IECPLColors.FailsafeConstantBackbrush;
      }
    }

    public Brush FailsafeConstantBackbrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.FailsafeConstantBackbrush);
      }
    }

    public Brush InitializedValueBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.InitializedValueBrush);
      }
    }

    /// <summary>
    /// Every FLG font getter follows this pattern: if the FLG flag is false, the whole group is
    /// created first, including pens, the separator bitmap and the operand dimensions, and then the
    /// field is returned.
    /// </summary>
    public Font InitializedValueFont
    {
      get
      {
        if (!m_FLGRessourcesCreated)
        {
          CreateFLGRessources();
        }

        return m_InitializedValueFont;
      }
    }

    public Pen OnlineUnknownPen
    {
      get
      {
        return GetPen(IECPLColors.OnlineUnknownPen, 2);
      }
    }

    /// <summary>
    /// Reading this forces FLG creation, which loads the value from the FLG.OperandWidth display
    /// setting.
    /// </summary>
    public int OperandCharsPerLine
    {
      get
      {
        if (!m_FLGRessourcesCreated)
        {
          CreateFLGRessources();
        }

        return m_OperandCharsPerLine;
      }
    }

    public Pen OnlineStringBackGroundPen
    {
      get
      {
        return GetPen(IECPLColors.OnlineStringBackGroundBrush, 1);
      }
    }

    /// <summary>
    /// A new two-element array is built on each read. The pens inside come from the GetPen cache at
    /// width 2 before scaling, in the same current/aged order as OnlineActiveColor.
    /// </summary>
    public Pen[] OnlineActivePen
    {
      get
      {
        return new[]
          {
            GetPen(OnlineActiveColor[0], 2),
            GetPen(OnlineActiveColor[1], 2),
          };
      }
    }

    public Brush OnlineUnknownBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.OnlineUnknownPen);
      }
    }

    /// <summary>
    /// Index 0 is the current color and index 1 the aged color. The matching brush and pen arrays
    /// are built from this array entry by entry.
    /// </summary>
    public Color[] OnlineActiveColor
    {
      get
      {
        return new[]
          {
            IECPLColors.OnlineActivePen,
            IECPLColors.OnlineActivePenAged,
          };
      }
    }

    public Color[] OnlineErrorColor
    {
      get
      {
        return new[]
          {
            IECPLColors.OnlineErrorPen,
            IECPLColors.OnlineErrorPenAged,
          };
      }
    }

    public Color[] DebugValueColor
    {
      get
      {
        return new[]
          {
            IECPLColors.DebugValueColor,
            IECPLColors.DebugValueColorAged,
          };
      }
    }

    public int OperandLines
    {
      get
      {
        if (!m_FLGRessourcesCreated)
        {
          CreateFLGRessources();
        }

        return m_OperandLines;
      }
    }

    /// <summary>
    /// The getter forces FLG creation even though this flag is a plain field not built by that
    /// group.
    /// </summary>
    public bool DrawSelectionWhenInactive
    {
      get
      {
        if (!m_FLGRessourcesCreated)
        {
          CreateFLGRessources();
        }

        return m_DrawSelectionWhenInactive;
      }

      set
      {
        // An unchanged value returns before any work, so no FLG resources are created and no
        // Changed event is raised.
        if (m_DrawSelectionWhenInactive == value)
        {
          return;
        }

        // The FLG group is created before the value is stored. Creation does not touch this field,
        // so the order does not affect the stored value.
        if (!m_FLGRessourcesCreated)
        {
          CreateFLGRessources();
        }

        m_DrawSelectionWhenInactive = value;

        OnChanged();
      }
    }

    public Brush OnlineStringBackGroundBrush
    {
      get
      {
        return GetSolidBrush(OnlineStringBackColor);
      }
    }

    /// <summary>
    /// Unlike OnlineInactivePen, this builds a fresh array of cached solid brushes on every read,
    /// with no dash style involved.
    /// </summary>
    public Brush[] OnlineInactiveBrush
    {
      get
      {
        return new[]
          {
            GetSolidBrush(OnlineInactiveColor[0]),
            GetSolidBrush(OnlineInactiveColor[1]),
          };
      }
    }

    public Color OnlineStringBackColor
    {
      get
      {
        return IECPLColors.OnlineStringBackGroundBrush;
      }
    }

    public Color OnlineUnknownColor
    {
      get
      {
        return IECPLColors.OnlineUnknownPen;
      }
    }

    public Color[] OnlineInactiveColor
    {
      get
      {
        return new[]
          {
            IECPLColors.OnlineInactivePen,
            IECPLColors.OnlineInactivePenAged,
          };
      }
    }

    public Color BoxBackColor
    {
      get
      {
        return IECPLColors.BoxBackBrush;
      }
    }

    public Pen BoxSelectionPen
    {
      get
      {
        if (!m_FLGRessourcesCreated)
        {
          CreateFLGRessources();
        }

        return m_BoxSelectionPen;
      }
    }

    /// <summary>
    /// Takes its width from FocusPen. FocusPen is created in CreateCommonRessources at width 1, so
    /// this resolves to GetPen(Color.Gray, 1), which is then DPI-scaled.
    /// </summary>
    public Pen FocusBackgroundPen
    {
      get
      {
        return GetPen(Color.Gray, FocusPen.Width);
      }
    }

    public Pen BoxInactiveSelectionPen
    {
      get
      {
        if (!m_FLGRessourcesCreated)
        {
          CreateFLGRessources();
        }

        return m_BoxInactiveSelectionPen;
      }
    }

    public Color UserNotificationIndicatorColor
    {
      get
      {
        return IECPLColors.UserNotificationIndicatorBrush;
      }
    }

    public Brush[] OnlineActiveBrush
    {
      get
      {
        return new[]
          {
            GetSolidBrush(OnlineActiveColor[0]),
            GetSolidBrush(OnlineActiveColor[1]),
          };
      }
    }

    public Brush[] OnlineErrorBrush
    {
      get
      {
        return new[]
          {
            GetSolidBrush(OnlineErrorColor[0]),
            GetSolidBrush(OnlineErrorColor[1]),
          };
      }
    }

    /// <summary>
    /// Returns the stored dashed pens from CreateFLGRessources rather than cached ones from GetPen,
    /// so every reader gets the same array instance.
    /// </summary>
    public Pen[] OnlineInactivePen
    {
      get
      {
        if (!m_FLGRessourcesCreated)
        {
          CreateFLGRessources();
        }

        return m_OnlineInactivePen;
      }
    }

    public Brush BoxBackBrush
    {
      get
      {
        return GetSolidBrush(BoxBackColor);
      }
    }

    public Pen BoxBackPen
    {
      get
      {
        return GetPen(BoxBackColor, 1);
      }
    }

    public Brush InactiveFLGSelectionBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.InactiveFLGSelectionBrush);
      }
    }

    public Brush BoxHeaderBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.BoxHeaderBrush);
      }
    }

    public Brush BooleanWireBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.BooleanWirePen);
      }
    }

    public Brush UserNotificationIndicatorBrush
    {
      get
      {
        return GetSolidBrush(UserNotificationIndicatorColor);
      }
    }

    public Pen BooleanWirePen
    {
      get
      {
        return GetPen(IECPLColors.BooleanWirePen, 2);
      }
    }

    /// <summary>
    /// GetPen with the default width of 1 produces the same cache key as BoxBackPen, so both
    /// properties share one pen resource.
    /// </summary>
    public Pen BoxFramePen
    {
      get
      {
        return GetPen(BoxBackColor);
      }
    }

    public Pen NonBooleanWirePen
    {
      get
      {
        return GetPen(IECPLColors.NonBooleanWirePen, 2);
      }
    }

    public Font OperandFont
    {
      get
      {
        if (!m_FLGRessourcesCreated)
        {
          CreateFLGRessources();
        }

        return m_FLGOperandFont;
      }
    }

    public Font OperandExtenderFont
    {
      get
      {
        if (!m_FLGRessourcesCreated)
        {
          CreateFLGRessources();
        }

        return m_OperandExtenderFont;
      }
    }

    public Font InvalidOperandFont
    {
      get
      {
        if (!m_FLGRessourcesCreated)
        {
          CreateFLGRessources();
        }

        return m_FLGInvalidOperandFont;
      }
    }

    public Font BoxHeaderFont
    {
      get
      {
        if (!m_FLGRessourcesCreated)
        {
          CreateFLGRessources();
        }

        return m_FLGBoxHeaderFont;
      }
    }

    public Bitmap FormalNameSeparator
    {
      get
      {
        if (!m_FLGRessourcesCreated)
        {
          CreateFLGRessources();
        }

        return m_FormalNameSeparator;
      }
    }

    public Brush HiddenFormalNameBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.HiddenFormalNameBrush);
      }
    }

    public Brush OperandCommentBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.OperandCommentColor);
      }
    }

    public Brush[] OnlineNonBooleanActiveBrush
    {
      get
      {
        return new[]
          {
            GetSolidBrush(OnlineNonBooleanActiveColor[0]),
            GetSolidBrush(OnlineNonBooleanActiveColor[1]),
          };
      }
    }

    /// <summary>
    /// Both entries are black, so the current and aged non-boolean brushes and pens resolve to the
    /// same cached black resource.
    /// </summary>
    public Color[] OnlineNonBooleanActiveColor
    {
      get
      {
        return new[]
          {
            Color.Black,
            Color.Black,
          };
      }
    }

    public Pen[] OnlineNonBooleanActivePen
    {
      get
      {
        return new[]
          {
            GetPen(OnlineNonBooleanActiveColor[0], 2),
            GetPen(OnlineNonBooleanActiveColor[1], 2),
          };
      }
    }

    public Brush[] DebugValueBrush
    {
      get
      {
        return new[]
          {
            GetSolidBrush(DebugValueColor[0]),
            GetSolidBrush(DebugValueColor[1]),
          };
      }
    }

    public Font DebugValueFont
    {
      get
      {
        if (!m_FLGRessourcesCreated)
        {
          CreateFLGRessources();
        }

        return m_FLGDebugValueFont;
      }
    }

    public Pen MovingWirePen
    {
      get
      {
        if (!m_FLGRessourcesCreated)
        {
          CreateFLGRessources();
        }

        return m_FLGMovingWirePen;
      }
    }

    public Pen HighlightMovingWirePen
    {
      get
      {
        if (!m_FLGRessourcesCreated)
        {
          CreateFLGRessources();
        }

        return m_FLGHighlightMovingWirePen;
      }
    }

    public AdjustableArrowCap HighlightMovingWireArrowCap
    {
      get
      {
        if (!m_FLGRessourcesCreated)
        {
          CreateFLGRessources();
        }

        return m_FLGHighlightMovingWireArrowCap;
      }
    }

    public Brush LinkOperandBrush
    {
      get
      {
        return GetSolidBrush(Color.Blue);
      }
    }

    public Pen RungConnectorBorderPen
    {
      get
      {
        return GetPen(Color.Black, 2);
      }
    }

    public Brush RungConnectorFillBrush
    {
      get
      {
        return GetSolidBrush(Color.FromArgb(176, 224, 230));
      }
    }
    public Brush AlternateRungConnectorFillBrush
    {
      get
      {
        return GetSolidBrush(Color.FromArgb(144, 238, 144));
      }
    }
    /// <summary>
    /// Delegates to OperandFont, so reading it also triggers FLG creation.
    /// </summary>
    public Font RungConnectorFont
    {
      get
      {
        return OperandFont;
      }
    }

    public Pen RungSegmentSeparatorPen
    {
      get
      {
        return GetPen(Color.LightGray, 2);
      }
    }

    public Brush HighlightFrameBrush
    {
      get
      {
        return GetSolidBrush(HighlightFrameColor);
      }
    }

    public Color HighlightFrameColor
    {
      get
      {
        return Color.Black;
      }
    }

    public Brush HighlightIndicatorBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.MarkHighlightBrush);
      }
    }
    public Brush MarkBrush
    {
      get
      {
        return GetSolidBrush(MarkColor);
      }
    }
    public Color MarkColor
    {
      get
      {
        return IECPLColors.MarkBrush;
      }
    }
    public Brush MarkFrameBrush
    {
      get
      {
        return GetSolidBrush(MarkFrameColor);
      }
    }
    public Color MarkFrameColor
    {
      get
      {
        return IECPLColors.MarkFrameBrush;
      }
    }

    public Font CommentBoxFont
    {
      get
      {
        if (!m_FLGRessourcesCreated)
        {
          CreateFLGRessources();
        }

        return m_FLGCommentBoxFont;
      }
    }

    public Color CommentBoxForegroundColor
    {
      get
      {
        return IECPLColors.CommentBoxForegroundBrush;
      }
    }

    public Brush CommentBoxForegroundBrush
    {
      get
      {
        return GetSolidBrush(CommentBoxForegroundColor);
      }
    }

    public Color CommentBoxBackgroundColor
    {
      get
      {
        return IECPLColors.CommentBoxBackgroundBrush;
      }
    }

    public Brush CommentBoxBackgroundBrush
    {
      get
      {
        return GetSolidBrush(CommentBoxBackgroundColor);
      }
    }

    public Color CommentBoxBorderColor
    {
      get
      {
        return IECPLColors.CommentBoxBorderPen;
      }
    }

    public Pen CommentBoxBorderPen
    {
      get
      {
        return GetPen(CommentBoxBorderColor);
      }
    }

    /// <summary>
    /// Reads the same IECPLColors entry as CommentBoxBorderColor, so CommentBoxRubberLinePen and
    /// CommentBoxBorderPen resolve to the same cached pen.
    /// </summary>
    public Color CommentBoxRubberLineColor
    {
      get
      {
        return IECPLColors.CommentBoxBorderPen;
      }
    }

    public Pen CommentBoxRubberLinePen
    {
      get
      {
        return GetPen(CommentBoxRubberLineColor);
      }
    }

    /// <summary>
    /// The chevron and expander colors are fixed once in readonly fields from IECPLColors when the
    /// instance is built. The brushes are fetched from the cache on each read.
    /// </summary>
    public Brush CommentBoxChevronBrush
    {
      get
      {
        return GetSolidBrush(m_FLGCommentBoxChevronColor);
      }
    }

    public Brush CommentBoxExpanderBrush
    {
      get
      {
        return GetSolidBrush(m_FLGCommentBoxExpanderColor);
      }
    }

    public Color STXEditorInactiveTextColor
    {
      get
      {
        return IECPLColors.STXEditorInactiveTextColor;
      }
    }

    public Color STXEditorBorderColor
    {
      get
      {
        return IECPLColors.STXEditorBorderColor;
      }
    }

    public Pen STXEditorBorderPenSingleLine
    {
      get
      {
        return GetPen(STXEditorBorderColor);
      }
    }

    public Pen STXEditorBorderPenDoubleLine
    {
      get
      {
        return GetPen(STXEditorBorderColor, 2);
      }
    }

    /// <summary>
    /// The only STX pen stored in a field. It is dotted, built in CreateSTXRessources, and released
    /// in Dispose when the STX flag is set.
    /// </summary>
    public Pen STXEditorBorderBorderPenLineNrArea
    {
      get
      {
        if (!m_STXRessourcesCreated)
        {
          CreateSTXRessources();
        }

        return m_STXEditorBorderBorderPenLineNrArea;
      }
    }

    public Brush STXEditorLineNrAreaBkgndBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXEditorLineNrAreaBkgndBrush);
      }
    }

    public Brush STXEditorLineNrAreaFocusBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXEditorLineNrAreaFocusBrush);
      }
    }

    public Color STXEditorLineNrTextColor
    {
      get
      {
        return IECPLColors.STXEditorLineNr;
      }
    }

    public Brush STXEditorReadonlyAreaBkgndBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXEditorReadonlyAreaBkgndBrush);
      }
    }

    public Color STXEditorTokenModeFrameColor
    {
      get
      {
        return Color.LightGray;
      }
    }

    public Pen STXEditorMultiLineStructLinePen
    {
      get
      {
        return GetPen(Color.Gray);
      }
    }

    public Pen STXEditorContainerStructLinePen
    {
      get
      {
        return GetPen(Color.Gray);
      }
    }

    public Brush STXEditorCurrentLineBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXEditorCurrentLineBrush);
      }
    }

    public Brush STXEditorDirtyLineBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXEditorDirtyLineBrush);
      }
    }

    public Brush STXEditorAssociatedItemsBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXEditorAssociatedItemsBrush);
      }
    }

    public Font STXDefaultFont
    {
      get
      {
        if (!m_STXRessourcesCreated)
        {
          CreateSTXRessources();
        }

        return m_STXDefaultFont;
      }
    }

    public Brush STXLabelTargetForeBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXLabelTargetForeBrush);
      }
    }

    public Brush STXLabelTargetBackBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXLabelTargetBackBrush);
      }
    }

    public FontStyle STXLabelTargetFontStyle
    {
      get
      {
        return FontStyle.Regular;
      }
    }

    public Font STXLabelTargetFont
    {
      get
      {
        if (!m_STXRessourcesCreated)
        {
          CreateSTXRessources();
        }

        return m_STXLabelTargetFont;
      }
    }

    public Brush STXLanguageOperationForeBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXLanguageOperationForeBrush);
      }
    }

    public Brush STXLanguageOperationBackBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXLanguageOperationBackBrush);
      }
    }

    public FontStyle STXLanguageOperationFontStyle
    {
      get
      {
        return FontStyle.Regular;
      }
    }

    public Font STXLanguageOperationFont
    {
      get
      {
        if (!m_STXRessourcesCreated)
        {
          CreateSTXRessources();
        }

        return m_STXLanguageOperationFont;
      }
    }

    public Brush STXAbsoluteOperandForeBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXAbsoluteOperandForeBrush);
      }
    }

    public Brush STXAbsoluteOperandBackBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXAbsoluteOperandBackBrush);
      }
    }

    public FontStyle STXAbsoluteOperandFontStyle
    {
      get
      {
        return FontStyle.Regular;
      }
    }

    /// <summary>
    /// An explicit interface implementation, reachable only through an ISTXDrawSettings reference.
    /// It still uses the same lazy STX creation.
    /// </summary>
    Font ISTXDrawSettings.STXAbsoluteOperandFont
    {
      get
      {
        if (!m_STXRessourcesCreated)
        {
          CreateSTXRessources();
        }

        return m_STXAbsoluteOperandFont;
      }
    }

    public Brush STXCommentBlockForeBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXCommentBlockForeBrush);
      }
    }

    public Brush STXCommentBlockBackBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXCommentBlockBackBrush);
      }
    }

    public FontStyle STXCommentBlockFontStyle
    {
      get
      {
        return FontStyle.Regular;
      }
    }

    Font ISTXDrawSettings.STXCommentBlockFont
    {
      get
      {
        if (!m_STXRessourcesCreated)
        {
          CreateSTXRessources();
        }

        return m_STXCommentBlockFont;
      }
    }

    public Brush STXConstantBackBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXConstantBackBrush);
      }
    }

    public FontStyle STXConstantFontStyle
    {
      get
      {
        return FontStyle.Regular;
      }
    }

    public Font STXConstantFont
    {
      get
      {
        if (!m_STXRessourcesCreated)
        {
          CreateSTXRessources();
        }

        return m_STXConstantFont;
      }
    }

    public Brush STXIdentifierForeBrush
    {
      get
      {
        return GetSolidBrush(Color.Black);
      }
    }

    public Brush STXIdentifierBackBrush
    {
      get
      {
        return GetSolidBrush(Color.White);
      }
    }

    public FontStyle STXIdentifierFontStyle
    {
      get
      {
        return FontStyle.Regular;
      }
    }

    public Font STXIdentifierFont
    {
      get
      {
        if (!m_STXRessourcesCreated)
        {
          CreateSTXRessources();
        }

        return m_STXIdentifierFont;
      }
    }

    public Brush STXLineCommentForeBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXLineCommentForeBrush);
      }
    }

    public Brush STXLineCommentBackBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXLineCommentBackBrush);
      }
    }

    public FontStyle STXLineCommentFontStyle
    {
      get
      {
        return FontStyle.Regular;
      }
    }

    Font ISTXDrawSettings.STXLineCommentFont
    {
      get
      {
        if (!m_STXRessourcesCreated)
        {
          CreateSTXRessources();
        }

        return m_STXLineCommentFont;
      }
    }

    public Brush STXPartialKeywordForeBrush
    {
      get
      {
        return GetSolidBrush(Color.Blue);
      }
    }

    public Brush STXPartialKeywordBackBrush
    {
      get
      {
        return GetSolidBrush(Color.White);
      }
    }

    public FontStyle STXPartialKeywordFontStyle
    {
      get
      {
        return FontStyle.Regular;
      }
    }

    Font ISTXDrawSettings.STXPartialKeywordFont
    {
      get
      {
        if (!m_STXRessourcesCreated)
        {
          CreateSTXRessources();
        }

        return m_STXPartialKeywordFont;
      }
    }

    public Brush STXReservedWordForeBrush
    {
      get
      {
        return GetSolidBrush(Color.Blue);
      }
    }

    public Brush STXReservedWordBackBrush
    {
      get
      {
        return GetSolidBrush(Color.White);
      }
    }

    public FontStyle STXReservedWordFontStyle
    {
      get
      {
        return FontStyle.Regular;
      }
    }

    Font ISTXDrawSettings.STXReservedWordFont
    {
      get
      {
        if (!m_STXRessourcesCreated)
        {
          CreateSTXRessources();
        }

        return m_STXReservedWordFont;
      }
    }

    public Brush STXSKZForeBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXSKZForeBrush);
      }
    }

    public Brush STXSKZBackBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXSKZBackBrush);
      }
    }

    public FontStyle STXSKZFontStyle
    {
      get
      {
        return FontStyle.Regular;
      }
    }

    Font ISTXDrawSettings.STXSKZFont
    {
      get
      {
        if (!m_STXRessourcesCreated)
        {
          CreateSTXRessources();
        }

        return m_STXSKZFont;
      }
    }

    public Brush STXStandardFunctionForeBrush
    {
      get
      {
        return GetSolidBrush(Color.Blue);
      }
    }

    public Brush STXStandardFunctionBackBrush
    {
      get
      {
        return GetSolidBrush(Color.White);
      }
    }

    public FontStyle STXStandardFunctionFontStyle
    {
      get
      {
        return FontStyle.Regular;
      }
    }

    Font ISTXDrawSettings.STXStandardFunctionFont
    {
      get
      {
        if (!m_STXRessourcesCreated)
        {
          CreateSTXRessources();
        }

        return m_STXStandardFunctionFont;
      }
    }

    /// <summary>
    /// Uses the same IECPLColors entries as the language-operation brushes, so both token kinds
    /// draw with one cached brush pair.
    /// </summary>
    public Brush STXOperationForeBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXLanguageOperationForeBrush);
      }
    }

    public Brush STXOperationBackBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXLanguageOperationBackBrush);
      }
    }

    public FontStyle STXOperationFontStyle
    {
      get
      {
        return FontStyle.Regular;
      }
    }

    Font ISTXDrawSettings.STXOperationFont
    {
      get
      {
        if (!m_STXRessourcesCreated)
        {
          CreateSTXRessources();
        }

        return m_STXOperationFont;
      }
    }

    public Brush STXFormalForeBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXFormalForeBrush);
      }
    }

    public Brush STXFormalBackBrush
    {
      get
      {
        return GetSolidBrush(Color.White);
      }
    }

    public FontStyle STXFormalFontStyle
    {
      get
      {
        return FontStyle.Regular;
      }
    }

    public Font STXFormalFont
    {
      get
      {
        if (!m_STXRessourcesCreated)
        {
          CreateSTXRessources();
        }

        return m_STXFormalFont;
      }
    }

    public Brush STXErrorForeBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXErrorForeBrush);
      }
    }

    public Brush STXErrorBackBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXErrorBackBrush);
      }
    }

    /// <summary>
    /// The only STX style that is not regular. CreateSTXFonts reads it, so error tokens use a bold
    /// italic font at the common STX size.
    /// </summary>
    public FontStyle STXErrorFontStyle
    {
      get
      {
        return FontStyle.Bold | FontStyle.Italic;
      }
    }

    public Font STXErrorFont
    {
      get
      {
        if (!m_STXRessourcesCreated)
        {
          CreateSTXRessources();
        }

        return m_STXErrorFont;
      }
    }

    public Brush STXDirtyForeBrush
    {
      get
      {
        return GetSolidBrush(Color.Black);
      }
    }

    public Brush STXDirtyBackBrush
    {
      get
      {
        return GetSolidBrush(Color.LightGoldenrodYellow);
      }
    }

    public FontStyle STXDirtyFontStyle
    {
      get
      {
        return FontStyle.Regular;
      }
    }

    public Font STXDirtyFont
    {
      get
      {
        if (!m_STXRessourcesCreated)
        {
          CreateSTXRessources();
        }

        return m_STXDirtyFont;
      }
    }

    public Color STXOnlnViewBackColor
    {
      get
      {
        return Color.White;
      }
    }

    public Font STXOnlnHeaderFont
    {
      get
      {
        if (!m_STXRessourcesCreated)
        {
          CreateSTXRessources();
        }

        return m_STXOnlnHeaderFont;
      }
    }

    public FontStyle STXOnlnHeaderFontStyle
    {
      get
      {
        return FontStyle.Regular;
      }
    }

    public Brush STXOnlnHeaderForeBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXOnlnHeaderForeBrush);
      }
    }

    public Brush STXOnlnHeaderBackBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXOnlnHeaderBackBrush);
      }
    }

    public Font STXOnlnValueFont
    {
      get
      {
        if (!m_STXRessourcesCreated)
        {
          CreateSTXRessources();
        }

        return m_STXOnlnValueFont;
      }
    }

    public FontStyle STXOnlnValueFontStyle
    {
      get
      {
        return FontStyle.Regular;
      }
    }

    public Color STXOnlnValueForeColor
    {
      get
      {
        return IECPLColors.STXOnlnValueForeColor;
      }
    }

    public Brush STXOnlnValueBackBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXOnlnValueBackBrush);
      }
    }

    public Brush STXOnlnValueBoolTBackBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXOnlnValueBoolTBackBrush);
      }
    }

    public Brush STXOnlnValueBoolFBackBrush
    {
      get
      {
        return GetSolidBrush(IECPLColors.STXOnlnValueBoolFBackBrush);
      }
    }

    public Color STXOnlnValueOldForeColor
    {
      get
      {
        return IECPLColors.STXOnlnValueOldForeColor;
      }
    }

    #endregion IDrawSettings Members

    /// <inheritdoc cref="IFLGDrawSettings.Changed"/>
    public event EventHandler Changed;

    public Color FocusColor
    {
      get
      {
        return m_Theme.Color.Focus;
      }
    }

    /// <summary>
    /// Plain field access with no lazy creation. The value is set by CreateCommonRessources, which
    /// the constructor runs.
    /// </summary>
    public Pen FocusPen
    {
      get
      {
        return m_FocusPen;
      }
    }

    public Brush FocusBrush
    {
      get
      {
        return m_Theme.Brush.Focus;
      }
    }

    public Color SelectionColor
    {
      get
      {
        return m_Theme.Color.Selection;
      }
    }

    /// <summary>
    /// The theme's pen is returned unchanged. CreateFLGRessources clones it before widening it for
    /// box selection, so the theme object itself is never modified here.
    /// </summary>
    public Pen SelectionPen
    {
      get
      {
        return m_Theme.Pen.Selection;
      }
    }

    public Brush SelectionBrush
    {
      get
      {
        return m_Theme.Brush.Selection;
      }
    }

    public Color SelectionFrontColor
    {
      get
      {
        return Color.White;
      }
    }

    public Pen SelectionFrontPen
    {
      get
      {
        return GetPen(SelectionFrontColor, 2);
      }
    }

    public Brush SelectionFrontBrush
    {
      get
      {
        return GetSolidBrush(SelectionFrontColor);
      }
    }

    public Color InactiveSelectionColor
    {
      get
      {
        return IECPLColors.InactiveSelectionBrush;
      }
    }
    public Pen InactiveSelectionPen
    {
      get
      {
        return m_Theme.Pen.SelectionInActive;
      }
    }

    public Brush InactiveSelectionBrush
    {
      get
      {
        return m_Theme.Brush.SelectionInActive;
      }
    }

    public Color HoverColor
    {
      get
      {
        return IECPLColors.Hover;
      }
    }

    public Brush HoverBrush
    {
      get
      {
        return GetSolidBrush(HoverColor);
      }
    }

    public Color OperandExtenderColor
    {
      get
      {
        return Color.FromArgb(0, 153, 153);
      }
    }

    public Color OperandCommentColor
    {
      get
      {
        return Color.FromArgb(103, 6, 103);
      }
    }

    public Brush OperandExtenderBrush
    {
      get
      {
        return GetSolidBrush(OperandExtenderColor);
      }
    }

    public Color ErrorColor
    {
      get
      {
        return m_Theme.Color.Error;
      }
    }

    /// <summary>
    /// Created in CreateCommonRessources from the theme error color, at width 2 with inset
    /// alignment, and owned by this instance.
    /// </summary>
    public Pen ErrorPen
    {
      get
      {
        return m_ErrorPen;
      }
    }

    public Brush ErrorBrush
    {
      get
      {
        return m_Theme.Brush.Error;
      }
    }

    /// <summary>
    /// Shares the theme default font with DefaultFont rather than building a font from the display
    /// settings.
    /// </summary>
    public Font ErrorFont
    {
      get
      {
        return m_Theme.Font.Default;
      }
    }

    public Color WarningColor
    {
      get
      {
        return m_Theme.Color.FontWarning;
      }
    }

    public Pen WarningPen
    {
      get
      {
        return m_Theme.Pen.FontWarning;
      }
    }

    public Brush WarningBrush
    {
      get
      {
        return m_Theme.Brush.FontWarning;
      }
    }

    public Color OperandColor
    {
      get
      {
        return IECPLColors.OperandBrush;
      }
    }

    public Pen OperandPen
    {
      get
      {
        return GetPen(OperandColor);
      }
    }

    public Brush OperandBrush
    {
      get
      {
        return GetSolidBrush(OperandColor);
      }
    }

    public Color ForeColor
    {
      get
      {
        return m_Theme.Color.Font;
      }
    }

    /// <summary>
    /// Always black at width 2 before scaling, independent of ForeColor, which comes from the
    /// theme.
    /// </summary>
    public Pen ForePen
    {
      get
      {
        return GetPen(Color.Black, 2);
      }
    }

    public Brush ForeBrush
    {
      get
      {
        return m_Theme.Brush.Font;
      }
    }

    public Font DefaultFont
    {
      get
      {
        return m_Theme.Font.Default;
      }
    }

    public Color BackColor
    {
      get
      {
        return IECPLColors.BackBrush;
      }
    }

    public Pen BackPen
    {
      get
      {
        return GetPen(BackColor);
      }
    }

    public Brush BackBrush
    {
      get
      {
        return GetSolidBrush(BackColor);
      }
    }

    public Color InactiveBackColor
    {
      get
      {
        return m_Theme.Color.White;
      }
    }

    public Pen InactiveBackPen
    {
      get
      {
        return GetPen(InactiveBackColor);
      }
    }

    public Brush InactiveBackBrush
    {
      get
      {
        return GetSolidBrush(InactiveBackColor);
      }
    }

    public Color CommentForeColor
    {
      get
      {
        return IECPLColors.STXCommentBlockForeBrush;
      }
    }

    public Color CommentBackColor
    {
      get
      {
        return IECPLColors.STXCommentBlockBackBrush;
      }
    }

    public Brush CommentBackBrush
    {
      get
      {
        return GetSolidBrush(CommentBackColor);
      }
    }

    public Color HighlightColor
    {
      get
      {
        return IECPLColors.HighlightBrush;
      }
    }

    public Pen HighlightPen
    {
      get
      {
        return GetPen(HighlightColor, 2);
      }
    }

    public Brush HighlightBrush
    {
      get
      {
        return GetSolidBrush(HighlightColor);
      }
    }

    /// <summary>
    /// Also uses the theme error color, but through the GetPen cache at width 1 scaled, so it is a
    /// different object from ErrorPen.
    /// </summary>
    public Pen UndefinedSymbolWigglyPen
    {
      get
      {
        return GetPen(m_Theme.Color.Error);
      }
    }

    /// <summary>
    /// Gets a resource.
    /// </summary>
    /// <param name="name">The name property of the resource.</param>
    /// <returns>The resource.</returns>
    public ImageResource GetResource(string name)
    {
      // The map is created on the first call. Later calls find it already present.
      if (m_ResourceMap == null)
      {
        m_ResourceMap = new Dictionary<string, ImageResource>();
      }

      ImageResource resource;

      // Each name is resolved once. Repeated requests return the stored ImageResource, and a null
      // name makes the dictionary lookup throw ArgumentNullException.
      if (!m_ResourceMap.TryGetValue(name, out resource))
      {
        // Resources are looked up against the GeneralResources type under the given name, and the
        // result is stored for later calls.
        resource = new ImageResource(typeof(Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources.GeneralResources), name);

        m_ResourceMap.Add(name, resource);
      }

      return resource;
    }

    public Color ComparisonElementColor
    {
      get
      {
        return m_ComparisonElementColor;
      }
    }

    /// <summary>
    /// Set in CreateCommonRessources and replaced by SetEditorMode. It comes from the GetSolidBrush
    /// cache, so this class does not dispose it separately.
    /// </summary>
    public Brush ComparisonElementBrush
    {
      get
      {
        return m_ComparisonElementBrush;
      }
    }

    public Color ComparisonLineColor
    {
      get
      {
        return m_ComparisonLineColor;
      }
    }

    public Brush ComparisonLineBrush
    {
      get
      {
        return m_ComparisonLineBrush;
      }
    }

    public Color ConstantForeColor
    {
      get
      {
        return IECPLColors.ConstantForeBrush;
      }
    }

    public Brush ConstantForeBrush
    {
      get
      {
        return GetSolidBrush(ConstantForeColor);
      }
    }

    #endregion private members

    /// <summary>
    /// Each CEM getter tests only its own field for null, but CreateCemResources rebuilds every CEM
    /// object. In practice the first CEM read creates the whole group.
    /// </summary>
    public Brush CauseAndEffectBackgroundBrush
    {
      get
      {
        if (m_CauseAndEffectBackgroundBrush == null)
        {
          CreateCemResources();
        }

        return m_CauseAndEffectBackgroundBrush;
      }
    }
    public Pen CauseAndEffectBackgroundPen
    {
      get
      {
        if (m_CauseAndEffectBackgroundPen == null)
        {
          CreateCemResources();
        }

        return m_CauseAndEffectBackgroundPen;
      }
    }

    public Brush CollapsedIntersectionBackgroundBrush
    {
      get
      {
        if (m_CollapsedIntersectionBackgroundBrush == null)
        {
          CreateCemResources();
        }

        return m_CollapsedIntersectionBackgroundBrush;
      }
    }
    public Pen CollapsedIntersectionBorderPen
    {
      get
      {
        if (m_CollapsedIntersectionBorderPen == null)
        {
          CreateCemResources();
        }

        return m_CollapsedIntersectionBorderPen;
      }
    }
    public Brush CollapsedIntersectionOperationBrush
    {
      get
      {
        if (m_CollapsedIntersectionOperationBackgroundBrush == null)
        {
          CreateCemResources();
        }

        return m_CollapsedIntersectionOperationBackgroundBrush;
      }
    }

    public Brush CauseEffectIntersectionSelectionIndicationBrush
    {
      get
      {
        if (m_CauseEffectIntersectionSelectionIndicationBrush == null)
        {
          CreateCemResources();
        }

        return m_CauseEffectIntersectionSelectionIndicationBrush;
      }
    }

    public Brush PromptTextBrush
    {
      get
      {
        if (m_PromptTextBrush == null)
        {
          CreateCemResources();
        }

        return m_PromptTextBrush;
      }
    }

    public Brush CauseEffectAreaBackgroundBrush
    {
      get
      {
        if (m_CauseEffectAreaBackgroundBrush == null)
        {
          CreateCemResources();
        }

        return m_CauseEffectAreaBackgroundBrush;
      }
    }

    public Brush CemAreaTitleBackgroundBrush
    {
      get
      {
        if (m_CemAreaTitleBackgroundBrush == null)
        {
          CreateCemResources();
        }

        return m_CemAreaTitleBackgroundBrush;
      }
    }
    public Brush IntersectionSelectionIndicatorBrush
    {
      get
      {
        if (m_IntersectionSelectionIndicatorBrush == null)
        {
          CreateCemResources();
        }

        return m_IntersectionSelectionIndicatorBrush;
      }
    }
    public Region IntersectionSelectionIndicatorRegion
    {
      get
      {
        if (m_IntersectionSelectionIndicatorRegion == null)
        {
          CreateCemResources();
        }

        return m_IntersectionSelectionIndicatorRegion;
      }
    }
    /// <summary>
    /// Reuses the FLG inactive-selection brush, so CEM and FLG show inactive selection identically.
    /// </summary>
    public Brush InactiveCEMSelectionBrush
    {
      get
      {
        return InactiveFLGSelectionBrush;
      }
    }

    public Pen OperatorAndTypeSeparatorPen
    {
      get
      {
        if (m_OperatorAndTypeSeparatorPen == null)
        {
          CreateCemResources();
        }

        return m_OperatorAndTypeSeparatorPen;
      }
    }
    public Pen IntersectionOperationBorderPen
    {
      get
      {
        if (m_IntersectionOperationBorderPen == null)
        {
          CreateCemResources();
        }

        return m_IntersectionOperationBorderPen;
      }
    }
    public Pen IntersectionBorderPen
    {
      get
      {
        if (m_IntersectionBorderPen == null)
        {
          CreateCemResources();
        }

        return m_IntersectionBorderPen;
      }
    }
    public Pen IntersectionMeshPen
    {
      get
      {
        if (m_IntersectionMeshPen == null)
        {
          CreateCemResources();
        }

        return m_IntersectionMeshPen;
      }
    }

    /// <inheritdoc cref="IFLGDrawSettings.EditOnHoverBrush"/>
    public Brush EditOnHoverBrush
    {
      // Same cached brush as UserNotificationIndicatorBrush.
      get { return UserNotificationIndicatorBrush; }
    }

    public Brush IntersectionTextBrush
    {
      get
      {
        if (m_IntersectionTextBrush == null)
        {
          CreateCemResources();
        }

        return m_IntersectionTextBrush;
      }
    }

    public Brush FailsafeFunctionBackBrush
    {
      get
      {
        return FailsafeBoxBackBrush;
      }
    }

    public Brush FailsafeFunctionHeaderBrush
    {
      get
      {
        return FailsafeBoxHeaderBrush;
      }
    }

    public Font IntersectionFont
    {
      get
      {
        if (m_IntersectionFont == null)
        {
          CreateCemResources();
        }

        return m_IntersectionFont;
      }
    }
    public Font CauseAndEffectFont
    {
      get
      {
        if (m_CauseAndEffectFont == null)
        {
          CreateCemResources();
        }

        return m_CauseAndEffectFont;
      }
    }
    public Font CauseEffectIdFont
    {
      get
      {
        if (m_CauseEffectIdFont == null)
        {
          CreateCemResources();
        }

        return m_CauseEffectIdFont;
      }
    }

    public Font CauseEffectTitleFont
    {
      get
      {
        if (m_CauseEffectTitleFont == null)
        {
          CreateCemResources();
        }

        return m_CauseEffectTitleFont;
      }
    }

    public Color CauseEffectAreaBackgroundColor
    {
      get
      {
        return m_CauseEffectAreaBackgroundColor;
      }
    }

    /// <summary>
    /// Runs the managed cleanup, then tells the garbage collector that no finalization is needed
    /// for this object.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// All cleanup happens only when disposing is true. A call with false does nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Drops the cached brush and pen resource entries, so later GetSolidBrush or GetPen calls
        // would build new ones.
        m_BrushResources.Clear();
        m_PenResources.Clear();

        m_InactiveSelectionPen.Dispose();
        m_FocusPen.Dispose();
        m_ErrorPen.Dispose();
        m_OperandExtenderFont.Dispose();

        DisposeCommonFonts();

        // The FLG objects are released only if the group was created, since their fields stay null
        // until then.
        if (m_FLGRessourcesCreated)
        {
          m_FormalNameSeparator.Dispose();
          m_FLGMovingWirePen.Dispose();
          m_FLGHighlightMovingWirePen.Dispose();
          m_FLGHighlightMovingWireArrowCap.Dispose();
          m_BoxInactiveSelectionPen.Dispose();
          m_BoxSelectionPen.Dispose();

          // Walks both entries of the dashed online-inactive pen array, current and aged.
          for (var index = 0; index < 2; ++index)
          {
            m_OnlineInactivePen[index].Dispose();
          }

          DisposeFLGFonts();
        }

        // The STX pen and fonts exist only after CreateSTXRessources has run.
        if (m_STXRessourcesCreated)
        {
          m_STXEditorBorderBorderPenLineNrArea.Dispose();
          m_STXLabelTargetFont.Dispose();
          m_STXLanguageOperationFont.Dispose();
          m_STXPartialKeywordFont.Dispose();

          DisposeSTXFonts();
        }

        // The lazily built selection box and branch pens or brushes may never have been read, so
        // each one is checked for null before disposal.
        if (m_SelectionBoxInsideBrush != null)
        {
          m_SelectionBoxInsideBrush.Dispose();
        }

        if (m_SelectionBoxFramePen != null)
        {
          m_SelectionBoxFramePen.Dispose();
        }

        if (m_JumpLinePen != null)
        {
          m_JumpLinePen.Dispose();
        }

        if (m_ConnectabelBranchPen != null)
        {
          m_ConnectabelBranchPen.Dispose();
        }

        if (m_NotConnectableBranchPen != null)
        {
          m_NotConnectableBranchPen.Dispose();
        }

        // Guarded by its own flag, which it clears, so the CEM group is released at most once per
        // creation.
        DisposeCemResources();
      }
    }

    /// <summary>
    /// Raises Changed with this instance as sender and null event arguments. Listeners must not
    /// expect an EventArgs instance.
    /// </summary>
    protected virtual void OnChanged()
    {
      // Without subscribers the event field is null, so invoking it unchecked would throw a
      // NullReferenceException.
      if (Changed != null)
      {
        Changed(this, null);
      }
    }

    /// <summary>
    /// Run by the constructor. It builds the objects that other members read without lazy checks,
    /// such as FocusPen and ErrorPen, and that CreateFLGRessources clones.
    /// </summary>
    public void CreateCommonRessources()
    {
      // Dotted focus pen at the default width of 1. FocusBackgroundPen copies this width.
      m_FocusPen = new Pen(FocusColor)
      {
        DashStyle = DashStyle.Dot,
      };

      // Width 2 with inset alignment keeps the error outline inside the shape's bounds.
      m_ErrorPen = new Pen(m_Theme.Color.Error, 2)
      {
        Alignment = PenAlignment.Inset,
      };

      // Must be built before CreateFLGRessources, which clones this pen for the box
      // inactive-selection pen.
      m_InactiveSelectionPen = new Pen(InactiveSelectionColor)
      {
        Alignment = PenAlignment.Inset,
      };

      // Starting comparison colors and cached brushes. SetEditorMode may later replace the element
      // color and brush for the compare modes.
      m_ComparisonElementColor = IECPLColors.ComparisonElementBrush;
      m_ComparisonElementBrush = GetSolidBrush(ComparisonElementColor);
      m_ComparisonLineColor = IECPLColors.ComparisonLineBrush;
      m_ComparisonLineBrush = GetSolidBrush(ComparisonLineColor);

      // Called last, after the pens, because it only needs the theme and the display settings.
      CreateCommonFonts();
    }

    private void CreateCommonFonts()
    {
      // The FLG.FontSize value is unboxed as int and then converted to float, so a stored 10
      // becomes a 10.0 bold font in the current GraphicsUnit.
      m_OperandExtenderFont = new Font(
        m_Theme.Font.Default.FontFamily,
        (float)(int)m_DisplaySettings["FLG.FontSize"],
        FontStyle.Bold,
        GraphicsUnit,
        m_Theme.Font.Default.GdiCharSet);
    }

    /// <summary>
    /// Paired with CreateCommonFonts. RecreateFonts calls the two back to back when the unit
    /// changes.
    /// </summary>
    private void DisposeCommonFonts()
    {
      m_OperandExtenderFont.Dispose();
    }

    /// <summary>
    /// Builds every FLG object in one go. The flag is set only at the very end, so if a step
    /// throws, the next FLG getter tries the whole creation again.
    /// </summary>
    public void CreateFLGRessources()
    {
      // Two dashed pens, current and aged colors, at a DPI-scaled width of 2. They are owned by
      // this instance and released in Dispose.
      m_OnlineInactivePen = new[] {
        new Pen(OnlineInactiveColor[0], DpiAwarenessHelper.GetScaledValue(2)),
        new Pen(OnlineInactiveColor[1], DpiAwarenessHelper.GetScaledValue(2)),
      };
      m_OnlineInactivePen[0].DashStyle = DashStyle.Dash;
      m_OnlineInactivePen[1].DashStyle = DashStyle.Dash;

      // The moving-wire pen is dotted and the highlight version is solid. Both use round joins so
      // that wire corners look continuous while a wire is dragged.
      m_FLGMovingWirePen = new Pen(IECPLColors.MovingWirePen, 2);
      m_FLGMovingWirePen.LineJoin = LineJoin.Round;
      m_FLGMovingWirePen.DashStyle = DashStyle.Dot;

      m_FLGHighlightMovingWirePen = new Pen(HighlightColor, 2);
      m_FLGHighlightMovingWirePen.LineJoin = LineJoin.Round;
      m_FLGHighlightMovingWirePen.DashStyle = DashStyle.Solid;

      // The theme selection pen is cloned so that setting inset alignment and width 2 does not
      // alter the shared theme pen.
      m_BoxSelectionPen = (Pen)SelectionPen.Clone();
      m_BoxSelectionPen.Alignment = PenAlignment.Inset;
      m_BoxSelectionPen.Width = 2;

      // Cloned from the common inactive-selection pen, then recolored, and given the box selection
      // pen's width of 2. That is why the box selection pen must be built first.
      m_BoxInactiveSelectionPen = (Pen)m_InactiveSelectionPen.Clone();
      m_BoxInactiveSelectionPen.Color = IECPLColors.InactiveFLGSelectionBrush;
      m_BoxInactiveSelectionPen.Width = m_BoxSelectionPen.Width;
      m_BoxInactiveSelectionPen.Alignment = PenAlignment.Inset;

      // An arrow cap with width 3 and height 5. MiddleInset 1 pulls the base of the arrow inward.
      // It is exposed separately and not attached to any pen here.
      m_FLGHighlightMovingWireArrowCap = new AdjustableArrowCap(3, 5);
      m_FLGHighlightMovingWireArrowCap.MiddleInset = 1;

      // Replaces the placeholder dimensions with the display settings. Both are unboxed casts, so
      // the stored values must be boxed ints.
      m_OperandLines = (int)m_DisplaySettings["FLG.OperandHeight"];
      m_OperandCharsPerLine = (int)m_DisplaySettings["FLG.OperandWidth"];

      // prepare a small bitmap to draw the name separator
      m_FormalNameSeparator = new Bitmap(256, 1);

      // The Graphics is disposed right after drawing, while the bitmap stays owned by this
      // instance.
      using (Graphics graphics = Graphics.FromImage(m_FormalNameSeparator))
      {
        // Fills the whole bitmap with the background color first, so pixels the line does not
        // cover still match the surrounding area.
        graphics.Clear(BackColor);

        var gradientStart = new PointF(0, 0);
        var gradientEnd = new PointF(m_FormalNameSeparator.Width, 0);

        // The gradient runs across the full width of 256 pixels, from BackColor toward
        // BoxBackColor.
        using (LinearGradientBrush gradientBrush = new LinearGradientBrush(
          gradientStart, gradientEnd, BackColor, BoxBackColor))
        {
          // A triangular blend with focus 0.5 puts BoxBackColor at the middle (x = 128) and fades
          // back to BackColor at both ends, giving a line that is strongest in the center.
          gradientBrush.SetBlendTriangularShape(0.5f);

          // A width-0 pen draws exactly one pixel, which fills the single row of the 1-pixel-high
          // bitmap.
          using (Pen separatorPen = new Pen(gradientBrush, 0))
          graphics.DrawLine(separatorPen, gradientStart, gradientEnd);
        }
      }

      // The fonts come after the pens and the bitmap. They depend only on the theme, the display
      // settings and GraphicsUnit.
      CreateFLGFonts();

      // Set last, so getters keep calling the creation routine until every FLG object exists.
      m_FLGRessourcesCreated = true;
    }

    /// <summary>
    /// All six FLG fonts use the theme's family and character set at the FLG.FontSize value in the
    /// current GraphicsUnit. They differ only in style: regular, bold, or the theme default style.
    /// </summary>
    private void CreateFLGFonts()
    {
      m_InitializedValueFont = new Font(
        m_Theme.Font.Default.FontFamily,
        1.0f * (int)m_DisplaySettings["FLG.FontSize"],
        FontStyle.Regular,
        GraphicsUnit,
        m_Theme.Font.Default.GdiCharSet);

      m_FLGInvalidOperandFont = new Font(
        m_Theme.Font.Default.FontFamily,
        1.0f * (int)m_DisplaySettings["FLG.FontSize"],
        FontStyle.Regular,
        GraphicsUnit,
        m_Theme.Font.Default.GdiCharSet);

      m_FLGBoxHeaderFont = new Font(
        m_Theme.Font.Default.FontFamily,
        1.0f * (int)m_DisplaySettings["FLG.FontSize"],
        FontStyle.Bold,
        GraphicsUnit,
        m_Theme.Font.Default.GdiCharSet);

      // The operand, comment-box and debug-value fonts take their style from the theme default
      // font rather than a fixed FontStyle.
      m_FLGOperandFont = new Font(
        m_Theme.Font.Default.FontFamily,
        1.0f * (int)m_DisplaySettings["FLG.FontSize"],
        m_Theme.Font.Default.Style,
        GraphicsUnit,
        m_Theme.Font.Default.GdiCharSet);

      m_FLGCommentBoxFont = new Font(
        m_Theme.Font.Default.FontFamily,
        1.0f * (int)m_DisplaySettings["FLG.FontSize"],
        m_Theme.Font.Default.Style,
        GraphicsUnit,
        m_Theme.Font.Default.GdiCharSet);

      m_FLGDebugValueFont = new Font(
        m_Theme.Font.Default.FontFamily,
        1.0f * (int)m_DisplaySettings["FLG.FontSize"],
        m_Theme.Font.Default.Style,
        GraphicsUnit,
        m_Theme.Font.Default.GdiCharSet);
    }

    /// <summary>
    /// Paired with CreateFLGFonts. RecreateFonts calls it only when the FLG flag shows the fonts
    /// exist.
    /// </summary>
    private void DisposeFLGFonts()
    {
      m_FLGCommentBoxFont.Dispose();
      m_InitializedValueFont.Dispose();
      m_FLGInvalidOperandFont.Dispose();
      m_FLGBoxHeaderFont.Dispose();
      m_FLGOperandFont.Dispose();
      m_FLGDebugValueFont.Dispose();
    }

    /// <summary>
    /// Builds the dotted line-number-area border pen, then all STX fonts, and marks the group as
    /// created.
    /// </summary>
    public void CreateSTXRessources()
    {
      m_STXEditorBorderBorderPenLineNrArea = new Pen(STXEditorBorderColor)
      {
        DashStyle = DashStyle.Dot,
      };

      CreateSTXFonts();

      m_STXRessourcesCreated = true;
    }

    /// <summary>
    /// Every STX font shares one family and size and differs only in the style taken from the
    /// matching FontStyle property. The property values are regular except for error, which is bold
    /// italic.
    /// </summary>
    private void CreateSTXFonts()
    {
      var fontFamily = "Courier New";

      // Courier New stays in place unless the STL.FontFamily setting holds a string. A null or
      // non-string value keeps the default.
      object fontFamilySetting = m_DisplaySettings["STL.FontFamily"];
      if (fontFamilySetting is string)
      {
        fontFamily = fontFamilySetting as string;
      }

      // The int read from STL.FontSize is converted implicitly to float, so 10 becomes a 10.0 size
      // in the current GraphicsUnit.
      float fontSize = (int)m_DisplaySettings["STL.FontSize"];

      // The default font is always regular. The others below take their style from the matching
      // style property.
      m_STXDefaultFont = new Font(fontFamily, fontSize, FontStyle.Regular, GraphicsUnit);

      m_STXLabelTargetFont = new Font(fontFamily, fontSize, STXLabelTargetFontStyle, GraphicsUnit);
      m_STXLanguageOperationFont = new Font(fontFamily, fontSize, STXLanguageOperationFontStyle, GraphicsUnit);
      m_STXAbsoluteOperandFont = new Font(fontFamily, fontSize, STXAbsoluteOperandFontStyle, GraphicsUnit);
      m_STXSKZFont = new Font(fontFamily, fontSize, STXSKZFontStyle, GraphicsUnit);
      m_STXReservedWordFont = new Font(fontFamily, fontSize, STXReservedWordFontStyle, GraphicsUnit);
      m_STXPartialKeywordFont = new Font(fontFamily, fontSize, STXPartialKeywordFontStyle, GraphicsUnit);
      m_STXLineCommentFont = new Font(fontFamily, fontSize, STXLineCommentFontStyle, GraphicsUnit);
      m_STXIdentifierFont = new Font(fontFamily, fontSize, STXIdentifierFontStyle, GraphicsUnit);
      m_STXCommentBlockFont = new Font(fontFamily, fontSize, STXCommentBlockFontStyle, GraphicsUnit);
      m_STXConstantFont = new Font(fontFamily, fontSize, STXConstantFontStyle, GraphicsUnit);
      m_STXOnlnValueFont = new Font(fontFamily, fontSize, STXOnlnValueFontStyle, GraphicsUnit);
      m_STXOnlnHeaderFont = new Font(fontFamily, fontSize, STXOnlnHeaderFontStyle, GraphicsUnit);
      m_STXDirtyFont = new Font(fontFamily, fontSize, STXDirtyFontStyle, GraphicsUnit);
      m_STXErrorFont = new Font(fontFamily, fontSize, STXErrorFontStyle, GraphicsUnit);
      m_STXFormalFont = new Font(fontFamily, fontSize, STXFormalFontStyle, GraphicsUnit);
      m_STXStandardFunctionFont = new Font(fontFamily, fontSize, STXStandardFunctionFontStyle, GraphicsUnit);
      m_STXOperationFont = new Font(fontFamily, fontSize, STXOperationFontStyle, GraphicsUnit);
    }

    /// <summary>
    /// Releases every font built in CreateSTXFonts, one call for each field assigned there.
    /// </summary>
    private void DisposeSTXFonts()
    {
      m_STXDefaultFont.Dispose();
      m_STXLabelTargetFont.Dispose();
      m_STXLanguageOperationFont.Dispose();
      m_STXAbsoluteOperandFont.Dispose();
      m_STXSKZFont.Dispose();
      m_STXReservedWordFont.Dispose();
      m_STXPartialKeywordFont.Dispose();
      m_STXLineCommentFont.Dispose();
      m_STXIdentifierFont.Dispose();
      m_STXCommentBlockFont.Dispose();
      m_STXConstantFont.Dispose();
      m_STXOnlnValueFont.Dispose();
      m_STXOnlnHeaderFont.Dispose();
      m_STXDirtyFont.Dispose();
      m_STXErrorFont.Dispose();
      m_STXFormalFont.Dispose();
      m_STXStandardFunctionFont.Dispose();
      m_STXOperationFont.Dispose();
    }

    /// <summary>
    /// Builds the whole CEM group of brushes, pens, the region and fonts in one call. A null field
    /// in any CEM getter leads here.
    /// </summary>
    public void CreateCemResources()
    {
      m_CauseAndEffectBackgroundBrush = new SolidBrush(IECPLColors.BoxHeaderBrush);

      m_CollapsedIntersectionBackgroundBrush = new SolidBrush(m_CollapsedIntersectionBackgroundColor);

      m_CollapsedIntersectionOperationBackgroundBrush = new SolidBrush(m_CollapsedIntersectionFunctionBackgroundColor);

      m_IntersectionTextBrush = new SolidBrush(m_IntersectionTextColor);

      m_PromptTextBrush = new SolidBrush(m_PromptTextColor);

      m_CauseEffectAreaBackgroundBrush = new SolidBrush(m_CauseEffectAreaBackgroundColor);

      m_IntersectionSelectionIndicatorBrush = new SolidBrush(m_IntersectionSelectionIndicatorColor);
      // An infinite region as produced by GDI+. Callers narrow it as needed.
      m_IntersectionSelectionIndicatorRegion = new Region();

      m_CauseEffectIntersectionSelectionIndicationBrush =
        new SolidBrush(m_CauseEffectIntersectionSelectionIndicationColor);

      m_CemAreaTitleBackgroundBrush = new SolidBrush(m_CemAreaTitleBackgroundColor);

      m_CauseAndEffectBackgroundPen = new Pen(IECPLColors.BoxHeaderBrush);

      m_CollapsedIntersectionBorderPen = new Pen(m_CollapsedIntersectionBorderColor);

      m_OperatorAndTypeSeparatorPen = new Pen(Color.White);

      // The mesh and operation-border widths of 6 and 4 go through
      // DpiAwarenessHelper.GetScaledValue, so they follow the display scaling.
      m_IntersectionMeshPen = new Pen(m_IntersectionMeshColor, DpiAwarenessHelper.GetScaledValue(6));

      m_IntersectionOperationBorderPen = new Pen(
        m_IntersectionOperationBorderColor, DpiAwarenessHelper.GetScaledValue(4));

      m_IntersectionBorderPen = new Pen(m_IntersectionBorderColor);

      // The intersection and cause-and-effect fonts reference the theme default font itself.
      // DisposeCemResources therefore leaves them alone and disposes only the two fonts
      // constructed here.
      m_IntersectionFont = m_Theme.Font.Default;

      m_CauseAndEffectFont = m_Theme.Font.Default;

      // Built without a unit argument, so this 8-size font and the 10.5 bold title font use the
      // Font constructor's default unit of points. They are not affected by GraphicsUnit or
      // RecreateFonts.
      m_CauseEffectIdFont = new Font(m_Theme.Font.Default.FontFamily, 8);

      m_CauseEffectTitleFont = new Font(m_Theme.Font.Default.FontFamily, 10.5f, FontStyle.Bold);

      m_CemResourcesCreated = true;
    }

    private void DisposeCemResources()
    {
      if (m_CemResourcesCreated)
      {
        m_CauseAndEffectBackgroundBrush.Dispose();
        m_CauseEffectAreaBackgroundBrush.Dispose();
        m_CemAreaTitleBackgroundBrush.Dispose();
        m_CollapsedIntersectionBackgroundBrush.Dispose();
        m_CollapsedIntersectionOperationBackgroundBrush.Dispose();
        m_IntersectionSelectionIndicatorBrush.Dispose();
        m_IntersectionSelectionIndicatorRegion.Dispose();
        m_IntersectionTextBrush.Dispose();
        m_PromptTextBrush.Dispose();
        m_CauseEffectIntersectionSelectionIndicationBrush.Dispose();
        m_CauseAndEffectBackgroundPen.Dispose();
        m_CollapsedIntersectionBorderPen.Dispose();
        m_IntersectionMeshPen.Dispose();
        m_IntersectionOperationBorderPen.Dispose();
        m_OperatorAndTypeSeparatorPen.Dispose();
        m_IntersectionBorderPen.Dispose();
        m_CauseEffectIdFont.Dispose();
        m_CauseEffectTitleFont.Dispose();
        // Clearing the flag makes a repeated call a no-op. The fields still hold their
        // now-disposed objects, so getters will not rebuild them.
        m_CemResourcesCreated = false;
      }
    }

    /// <summary>
    ///   Returns and creates in case when they don't exist a SolidBrushResource
    /// </summary>
    /// <param name="color"></param>
    /// <returns></returns>
    private Brush GetSolidBrush(Color color)
    {
      // Looks the color up in the brush cache and creates a solid brush resource only on the first
      // request. Example: STXOperationForeBrush and STXLanguageOperationForeBrush pass the same
      // color and both return the brush from one cached entry.
      BrushResource resource;
      if (!m_BrushResources.TryGetValue(color, out resource))
      {
        resource = BrushResource.CreateSolidBrush(color);
        m_BrushResources.Add(color, resource);
      }

      return resource.Brush;
    }

    /// <summary>
    ///   Returns and creates in case when they don't exist a a PenResource
    /// </summary>
    /// <param name="color"></param>
    /// <param name="width"></param>
    /// <returns></returns>
    private Pen GetPen(Color color, float width = 1f)
    {
      // Scaling happens before the lookup, so the cache key holds the scaled width and every
      // caller passing the same color and unscaled width lands on the same entry.
      width = DpiAwarenessHelper.GetScaledValue(width);

      // Tuple here is the alias for Tuple of Color and float, which compares by both components,
      // so color and width together form the key.
      var key = new Tuple(color, width);
      PenResource resource;
      // On a miss, a pen resource is created with the scaled width and stored. Later requests for
      // the same pair reuse it until Dispose clears the cache.
      if (!m_PenResources.TryGetValue(key, out resource))
      {
        resource = PenResource.CreatePen(color, width);
        m_PenResources.Add(key, resource);
      }

      return resource.Pen;
    }
  }
}
