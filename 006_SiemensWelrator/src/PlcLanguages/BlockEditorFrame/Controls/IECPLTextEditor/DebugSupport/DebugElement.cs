namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport
{
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

    /// <summary>
    /// A debug element consist of a Ident(i.e. Name) and an DebugItem(i.e. one line monitor value).
    /// </summary>
    public class DebugElement : ITEDebugElement
    {
        private readonly IIdent m_Ident;
        private readonly List<ITEDebugItem> m_IndexDebugItems = new List<ITEDebugItem>();
        private readonly ITEDebugItem m_DebugItem;
        private readonly ITEDebugElementTooltipProvider m_ElementTooltipProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugElement" /> class.
        /// </summary>
        /// <param name="debugItem">The debug item.</param>
        /// <param name="elementTooltipProvider">The element tooltip provider.</param>
        public DebugElement(ITEDebugItem debugItem, ITEDebugElementTooltipProvider elementTooltipProvider)
            : this(null, debugItem, elementTooltipProvider)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugElement" /> class.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <param name="debugItem">The debug item.</param>
        /// <param name="elementTooltipProvider">The element tooltip provider.</param>
        public DebugElement(IIdent ident, ITEDebugItem debugItem, ITEDebugElementTooltipProvider elementTooltipProvider)
        {
            m_Ident = ident;
            m_DebugItem = debugItem;
            // A null provider is replaced by an empty one, so GetTooltipText never has to check
            // for null.
            m_ElementTooltipProvider = elementTooltipProvider ?? new EmptyDebugElementTooltipProvider();
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public virtual string DisplayName
        {
            get
            {
                // Elements built without an ident, through the two-argument constructor, show an
                // empty name.
                return m_Ident == null ? string.Empty : m_Ident.Display();
            }
        }

        /// <summary>
        /// Gets the absolute display value.
        /// </summary>
        /// <value>
        /// The absolute display value.
        /// </value>
        public virtual string AbsoluteDisplayValue
        {
            get
            {
                // Only idents that are operands have an absolute address; any other ident gives an
                // empty string.
                return m_Ident is IOperand ? ((IOperand)m_Ident).AbsDispString : string.Empty;
            }
        }

        /// <summary>
        /// Gets the mark flag.
        /// </summary>
        /// <value>
        /// The mark flag.
        /// </value>
        public Marks MarkFlag
        {
            get
            {
                // Marks come only from storage idents; everything else, including a null ident,
                // reports Marks.None.
                return m_Ident is ISimaticStorage ? ((ISimaticStorage)m_Ident).MarkFlag : Marks.None;
            }
        }

        /// <summary>
        /// Gets the fore color.
        /// </summary>
        /// <value>
        /// The fore color.
        /// </value>
        public virtual System.Drawing.Color ForeColor
        {
            get
            {
                // Color.Empty tells the renderer to use its normal color; derived classes override
                // this to highlight.
                return System.Drawing.Color.Empty;
            }
        }

        /// <summary>
        /// Gets the debug item.
        /// </summary>
        /// <value>
        /// The debug item.
        /// </value>
        public ITEDebugItem DebugItem
        {
            get
            {
                return m_DebugItem;
            }
        }

        /// <summary>
        /// Gets the index debug items.
        /// </summary>
        /// <value>
        /// The index debug items.
        /// </value>
        public List<ITEDebugItem> IndexDebugItems
        {
            get
            {
                // The live list is returned, so callers add and remove index items directly, and
                // the list is never null.
                return m_IndexDebugItems;
            }
        }

        /// <summary>
        /// Gets the ident.
        /// </summary>
        /// <value>
        /// The ident.
        /// </value>
        public IIdent Ident
        {
            get
            {
                return m_Ident;
            }
        }

        /// <summary>
        /// Gets the tooltip text.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="tooltipText">The tooltip text.</param>
        /// <param name="cascadeText">The cascade text.</param>
        public virtual void GetTooltipText(string column, out string tooltipText, out string cascadeText)
        {
            m_ElementTooltipProvider.GetTooltipText(this, column, out tooltipText, out cascadeText);
        }

        /// <summary>
        /// Names the back color rectangles.
        /// </summary>
        /// <param name="gfx">The GFX.</param>
        /// <param name="font">The font.</param>
        /// <param name="rectangle">The rectangle.</param>
        /// <returns>rects</returns>
        public virtual Dictionary<System.Drawing.Color, List<System.Drawing.Rectangle>> NameBackColorRectangles(
            System.Drawing.Graphics gfx,
            System.Drawing.Font font,
            System.Drawing.Rectangle rectangle)
        {
            // The base element has no highlighted name parts, so it returns an empty map rather
            // than null.
            return new Dictionary<System.Drawing.Color, List<System.Drawing.Rectangle>>();
        }

        /// <summary>
        /// Gets the debug item.
        /// </summary>
        /// <param name="gfx">The GFX.</param>
        /// <param name="font">The font.</param>
        /// <param name="rectangle">The rectangle.</param>
        /// <param name="point">The point.</param>
        /// <returns>debugItem</returns>
        public virtual ITEDebugItem GetDebugItem(
            System.Drawing.Graphics gfx,
            System.Drawing.Font font,
            System.Drawing.Rectangle rectangle,
            System.Drawing.Point point)
        {
            // The base element has no per-position items; a null result means no item was hit at
            // the point.
            return null;
        }
    }
}
