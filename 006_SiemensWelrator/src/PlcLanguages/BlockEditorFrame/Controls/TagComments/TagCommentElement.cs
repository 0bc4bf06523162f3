/*
 * Draws a collapsible, scalable grid of tags, one row per tag, with name, info and comment
 * columns, and exposes the same rows and cells to tooltips and accessibility. Tag data comes from
 * an ITagCommentLogic wrapped by TagCollection, whose change events call Update to resize the
 * element; painting then draws only the rows inside the clip rectangle. Column widths are kept
 * unscaled and multiplied by the current ScaleFactor on every read, so drawing, hit testing,
 * tooltip areas and accessibility bounds all use the same geometry. When there are no tags, a
 * single placeholder row with a resource text is drawn and reported. The font must be set before
 * the layout is meaningful, since it fixes the line height.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.WindowlessFramework;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services;
using Siemens.Welrator.PlcLanguages.Utilities.Drawing;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments
{
	public class TagCommentElement : CollapsableElement, ITagCommentControl
	{
		#region Inner types

		/// <summary>
		/// Scoped switch of a Graphics from Display to Pixel page units while text is drawn; if the
		/// unit is not Display nothing is changed and Dispose does nothing.
		/// </summary>
		sealed class GraphicsHelper : IDisposable
		{
		    Graphics m_Graphics;
			readonly GraphicsUnit m_OldUnit;

			public GraphicsHelper(Graphics grfx)
			{
				if (grfx.PageUnit == GraphicsUnit.Display)
				{
					m_Graphics = grfx;
					m_OldUnit = grfx.PageUnit;
					grfx.PageUnit = GraphicsUnit.Pixel;
				}
			}

			public void Dispose()
			{
			    if (m_Graphics != null)
			    {
			        m_Graphics.PageUnit = m_OldUnit;
			        m_Graphics = null;
			    }
			}

		}

		/// <summary>
		/// Base for one grid column: maps a tag to its cell text and holds a width that follows the
		/// parent's zoom.
		/// </summary>
		abstract class Column
		{
			/// <summary>
			/// Width in units of the ScaleFactor at construction time; the Width getter rescales it
			/// on every read.
			/// </summary>
			int m_Width;
		    readonly UIElement m_ParentUIElement;

		    public abstract string GetText(ITagInfo info);

			public int Width
			{
				get { return (int) Math.Round(m_Width * m_ParentUIElement.ScaleFactor); }
				private set { m_Width = value; }
			}

		    public ColumnType Type { get; private set; }

            /// <summary>
            /// Dividing by the current ScaleFactor means the passed width is read at today's zoom.
            /// Example: built at ScaleFactor 1 with 230, m_Width is 230; at ScaleFactor 1.5 Width
            /// then returns Round(345) = 345.
            /// </summary>
            protected Column(int width, ColumnType type, UIElement parentUIElement)
			{
				Width = (int) Math.Ceiling(width/parentUIElement.ScaleFactor);
				Type = type;
			    m_ParentUIElement = parentUIElement;
			}
		}

		private sealed class NameColumn : Column
		{
		    public NameColumn(UIElement parentUIElement) : base(c_NameColumnWidth, ColumnType.Name, parentUIElement)
			{
			}

            public override string GetText(ITagInfo info)
			{
				return info.Name;
			}
		}

        private sealed class InfoColumn : Column
		{
            public InfoColumn(UIElement parentUIElement) : base(c_InfoColumnWidth, ColumnType.Info, parentUIElement)
			{
			}

			public override string GetText(ITagInfo info)
			{
				return info.Info;
			}
		}

        private sealed class CommentColumn : Column
		{
            public CommentColumn(UIElement parentUIElement) : base(c_CommentColumnWidth, ColumnType.Comment, parentUIElement)
			{
			}

			public override string GetText(ITagInfo info)
			{
				return info.Comment;
			}
		}

        private sealed class HierachicalCommentColumn : Column
        {
            public HierachicalCommentColumn(UIElement parentUIElement) : base(c_CommentColumnWidth, ColumnType.Comment, parentUIElement)
            {
            }

            public override string GetText(ITagInfo info)
            {
                return info.HierarchicalComment;
            }
        }

		/// <summary>
		/// Adapter over the current ITagCommentLogic that reports zero tags and null entries while
		/// no logic is set, and turns both logic swaps and TagsChanged into one CollectionChanged
		/// event.
		/// </summary>
		private sealed class TagCollection : IDisposable
		{
			public event EventHandler CollectionChanged;

			public int Count
			{
				get
				{
				    return m_TagCommentLogic == null ? 0 : m_TagCommentLogic.Count;
				}
			}

			public ITagInfo this[int index]
			{
				get
				{
				    return m_TagCommentLogic == null ? null : m_TagCommentLogic[index];
				}
			}

			private ITagCommentLogic m_TagCommentLogic;
			public ITagCommentLogic TagCommentLogic
			{
				get
				{
					return m_TagCommentLogic;
				}
				set
				{
                    // Unhook the old logic first, so a replaced logic can no longer raise changes
                    // into this collection.
                    if (m_TagCommentLogic != null)
                    {
                        m_TagCommentLogic.TagsChanged -= m_TagCommentLogic_IdentsChanged;
                    }

					m_TagCommentLogic = value;

                    if (m_TagCommentLogic != null)
                    {
                        m_TagCommentLogic.TagsChanged += m_TagCommentLogic_IdentsChanged;
                    }

					// Raised even when the same or a null logic is assigned, so the owner always
					// re-measures after a swap.
					OnCollectionChanged(EventArgs.Empty);
				}
			}

			/// <summary>
			/// Only detaches from the logic; the logic itself is not owned and stays alive.
			/// </summary>
			public void Dispose()
			{
			    if (m_TagCommentLogic != null)
			    {
			        m_TagCommentLogic.TagsChanged -= m_TagCommentLogic_IdentsChanged;
			    }
			}

            private void m_TagCommentLogic_IdentsChanged(object sender, EventArgs e)
			{
				OnCollectionChanged(e);
			}

			private void OnCollectionChanged(EventArgs e)
			{
                if (CollectionChanged != null)
			    {
                    CollectionChanged(this, e);
			    }
			}
		}

		enum ColumnType
		{
			Name,
			Info,
			Comment
		}

		#endregion

		#region Constants

		/// <summary>
		/// Base sizes in unscaled pixels; the matching properties and Column.Width multiply them by
		/// ScaleFactor.
		/// </summary>
		const int c_ArrowSize = 14;

		const int c_TopGap = 10;

		const int c_NameColumnWidth = 230;

		const int c_InfoColumnWidth = 100;

		const int c_CommentColumnWidth = 1300;

        /// <summary>
        /// Placeholder text, shown in angle brackets in the empty row and returned for the empty
        /// row's first accessible segment.
        /// </summary>
        static readonly MultiLanguageString s_DummyText = new MultiLanguageString("TagCommentNotUsed", typeof(GeneralResources));

        static readonly IStringSupport s_StringSupport = new ScalableGDIStringSupport();

		#endregion

		#region Globals / fields

		/// <summary>
		/// Row height in pixels, set from the font in OnFontChanged as Font.Height + 2.
		/// </summary>
		int m_LineHeight;

		Column m_NameColumn;

		Column m_AddressColumn;

		Column m_CommentColumn;

        Column m_HierarchicalCommentColumn;

		/// <summary>
		/// Columns in display order; index here is the column or segment number used by hit
		/// testing, tooltips and accessibility.
		/// </summary>
		Column[] m_Columns;

		/// <summary>
		/// Each color property below disposes its brush or pen and creates a new one; none of them
		/// invalidates, so a new color shows on the next paint.
		/// </summary>
		SolidBrush m_GridBackBrush = new SolidBrush(Color.White);

		Pen m_GridPen = new Pen(Color.Gray);

		SolidBrush m_ForeBrush = new SolidBrush(Color.Black);

		Pen m_BeautyPen = new Pen(Color.FromArgb(207, 207, 233), 1f);

		SolidBrush m_FailsafeBrush = new SolidBrush(Color.Yellow);

		SolidBrush m_DummyTextBrush = new SolidBrush(Color.Gray);

		SolidBrush m_AdressBrush = new SolidBrush(Color.Black);

		SolidBrush m_EditLineBrush = new SolidBrush(Color.Gray);

		readonly StringFormat m_StringFormat;

        readonly TagCollection m_TagCollection = new TagCollection();

		readonly TagCommentAccObj m_AccessiblyObj;

		bool m_ShowCommentsHierarchical = false;

        #endregion

		#region Properties

		public Color GridBackColor
		{
			get
			{
				return m_GridBackBrush.Color;
			}
			set
			{
				m_GridBackBrush.Dispose();
				m_GridBackBrush = new SolidBrush(value);
			}
		}

		/// <summary>
		/// The grid color also drives the fill of the row being edited.
		/// </summary>
		public Color GridColor
		{
			get
			{
				return m_GridPen.Color;
			}
			set
			{
				m_GridPen.Dispose();
				m_GridPen = new Pen(value);
				m_EditLineBrush.Dispose();
				m_EditLineBrush = new SolidBrush(value);
			}
		}

		public override Color ForeColor
		{
			get
			{
				return m_ForeBrush.Color;
			}
			set
			{
				m_ForeBrush.Dispose();
				m_ForeBrush = new SolidBrush(value);
			}
		}

		public Color BeautyLineColor
		{
			get
			{
				return m_BeautyPen.Color;
			}
			set
			{
				m_BeautyPen.Dispose();
				m_BeautyPen = new Pen(value);
			}
		}

		public Color FailsafeColor
		{
			get
			{
				return m_FailsafeBrush.Color;
			}
			set
			{
				m_FailsafeBrush.Dispose();
				m_FailsafeBrush = new SolidBrush(value);
			}
		}

		public Color DummyTextColor
		{
			get
			{
				return m_DummyTextBrush.Color;
			}
			set
			{
				m_DummyTextBrush.Dispose();
				m_DummyTextBrush = new SolidBrush(value);
			}
		}

		public Color AdressColor
		{
			get
			{
				return m_AdressBrush.Color;
			}
			set
			{
				m_AdressBrush.Dispose();
				m_AdressBrush = new SolidBrush(value);
			}
		}

		private int m_EditTagIndex;
        /// <summary>
        /// Index of the row drawn with the edit background; -1, as set in Initialize, highlights no
        /// row. Setting it repaints.
        /// </summary>
        protected int EditTagIndex
		{
			get
			{
				return m_EditTagIndex;
			}
			set
			{
				m_EditTagIndex = value;
				Invalidate();
			}
		}

		protected int LineHeight
		{
			get { return m_LineHeight; }
		}

		int ArrowSize
		{
            get { return (int)Math.Round(c_ArrowSize * ScaleFactor); }
		}

		int TopGap
		{
			get { return (int)Math.Round(c_TopGap * ScaleFactor); }
		}

        /// <summary>
        /// Top-left corner of the first row, to the right of the arrow and below the top gap.
        /// </summary>
        protected Point TopLeft
		{
			get
			{
				return new Point(ArrowSize, TopGap);
			}
		}

        /// <summary>
        /// Assigning a logic goes through TagCollection, which re-subscribes and triggers Update.
        /// </summary>
        public ITagCommentLogic Logic
		{
			get
			{
				return m_TagCollection.TagCommentLogic;
			}
			set
			{
                m_TagCollection.TagCommentLogic = value;
			}
		}

		public event EventHandler<LineClickEventArgs> LineClicked;

		bool m_ShouldDrawBeautyLine = true;
		public bool ShouldDrawBeautyLine
		{
			get
			{
				return m_ShouldDrawBeautyLine;
			}
			set
			{
				m_ShouldDrawBeautyLine = value;
			}
		}

        /// <summary>
        /// Only a real change rebuilds the columns, swapping the plain comment column for the
        /// hierarchical one or back.
        /// </summary>
        public bool ShowCommentsHierarchical
        {
            get { return m_ShowCommentsHierarchical; }
            set
            {
                var oldValue = m_ShowCommentsHierarchical;
                m_ShowCommentsHierarchical = value;
                if (value != oldValue)
                {
                    OnShowCommentsHierarchicalChanged();
                }
            }
        }

		#endregion

		#region Constructor and distructor

		public TagCommentElement()
		{
			InitizalizeColumns();
            // Single-line text, cut with an ellipsis, vertically centered and left-aligned in each
            // cell.
            m_StringFormat = new StringFormat(StringFormat.GenericDefault)
            {
                Trimming = StringTrimming.EllipsisCharacter,
                FormatFlags = StringFormat.GenericDefault.FormatFlags | StringFormatFlags.NoWrap,
                LineAlignment = StringAlignment.Center,
                Alignment = StringAlignment.Near
            };
			
			m_AccessiblyObj = new TagCommentAccObj(this);

            m_TagCollection = new TagCollection();
            // Every logic swap and TagsChanged notification ends in Update, which recomputes the
            // element size.
            m_TagCollection.CollectionChanged += IdentCollection_CollectionChanged;
		}

		/// <summary>
		/// Releases the owned GDI objects, detaches from the tag logic and frees the string format;
		/// the null checks make repeated calls harmless.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_GridBackBrush != null)
				{
					m_GridBackBrush.Dispose();
					m_GridBackBrush = null;
				}

				if (m_GridPen != null)
				{
					m_GridPen.Dispose();
					m_GridPen = null;
				}

				if (m_ForeBrush != null)
				{
					m_ForeBrush.Dispose();
					m_ForeBrush = null;
				}

				if (m_BeautyPen != null)
				{
					m_BeautyPen.Dispose();
					m_BeautyPen = null;
				}

				if (m_FailsafeBrush != null)
				{
					m_FailsafeBrush.Dispose();
					m_FailsafeBrush = null;
				}

				if (m_DummyTextBrush != null)
				{
					m_DummyTextBrush.Dispose();
					m_DummyTextBrush = null;
				}

				if (m_AdressBrush != null)
				{
					m_AdressBrush.Dispose();
					m_AdressBrush = null;
				}

				if (m_EditLineBrush != null)
				{
					m_EditLineBrush.Dispose();
					m_EditLineBrush = null;
				}

                m_TagCollection.Dispose();

                m_StringFormat.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Methods

        protected virtual void OnLineClicked(LineClickEventArgs e)
		{
			if (LineClicked != null)
			{
				LineClicked(this, e);
			}
		}

		/// <summary>
		/// Must run before use: reserves ArrowSize for the arrow, clears the edit row and places
		/// the arrow level with the first row.
		/// </summary>
		public void Initialize()
		{
			Initialize(ArrowSize);
			EditTagIndex = -1;
			Arrow.Location = new Point(0, TopGap);
		}

	    #endregion

        #region Protected/Internal methods

        protected override void OnSizeChanged(EventArgs eventArgs)
		{
			base.OnSizeChanged(eventArgs);
			// Tooltip areas depend on the current rows and column widths, so they are rebuilt on
			// every resize; ToList runs the lazy iterator once.
			ToolTipAreas = GetToolTipAreas().ToList();
            ContentSize = Size;
		}

		protected override void OnZoomChanged(EventArgs eventArgs)
		{
			base.OnZoomChanged(eventArgs);
            ContentSize = Size;
		}

		/// <summary>
		/// Yields one rectangle per cell, row by row and left to right, so each row gives three
		/// areas; with no tags a single area covers the placeholder row.
		/// </summary>
		private IEnumerable<Rectangle> GetToolTipAreas()
		{
		    if (m_TagCollection.Count == 0)
		    {
                var rect = new Rectangle(ArrowSize, TopGap, Width - ArrowSize, m_LineHeight);
                yield return rect;
		    }
		    else
		    {
		        int top = TopGap;
                for (int line = 0; line < m_TagCollection.Count; line++)
                {
                    var left = ArrowSize;
                    foreach (Column column in m_Columns)
                    {
                        var cell = new Rectangle(left, top, column.Width, m_LineHeight);
                        yield return cell;

                        left += column.Width;
                    }

                    top += m_LineHeight;
                }
            }
		}
		#endregion

		#region Protected/Public methods

		public override bool CanFocus
		{
			get
			{
			    return false;
			}
		}


		/// <summary>
		/// Update resizes to one row or all rows before listeners learn the new collapsed state.
		/// </summary>
		protected override void OnCollapsedChanged(EventArgs args)
		{
            Update();

            CollapsedChanged?.Invoke(this, Arrow.Collapsed);
		}

		/// <summary>
		/// Only the rows touched by the clip rectangle are drawn. Example: TopGap 10, LineHeight
		/// 17, clip Y 0 to 60 gives startLine -1, clamped to 0, and endLine Floor(50/17) = 2.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            base.OnPaint(e);

            int startLine = GetLineNrFromPoint(e.ClipRectangle.Top);
            int endLine = GetLineNrFromPoint(e.ClipRectangle.Bottom);

            if (startLine < 0)
            {
                startLine = 0;
            }

            // endLine may still equal Count; DrawLines stops at the last tag, while DrawBackground
            // fills one extra row height.
            if (endLine > m_TagCollection.Count)
            {
                endLine = m_TagCollection.Count;
            }

            // Order matters: background first, then the line in the top gap, then the rows with
            // grid and text on top.
            DrawBackground(e, startLine, endLine);

            if (ShouldDrawBeautyLine)
            {
                DrawBeautyLine(e);
            }

            DrawLines(e, startLine, endLine);
        }

		protected override void OnFontChanged(EventArgs eventArgs)
		{
			base.OnFontChanged(eventArgs);
            if (Font != null)
            {
                // Two extra pixels leave room for the 2-pixel text inset in DrawCell and
                // DrawEmptyGrid.
                m_LineHeight = Font.Height + 2;
                Update();
            }
		}

		/// <summary>
		/// CanFocus is false, so a click hands focus to the parent instead.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
            base.OnMouseClick(e);
            Parent.Focus();
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            base.OnMouseDoubleClick(e);

            int line = GetLineNrFromPoint(e.Y);
			// Clicks on the arrow strip or outside the tag rows raise nothing.
			if (e.X > ArrowSize && line >= 0 && line < m_TagCollection.Count)
			{
				OnLineClicked(new LineClickEventArgs(line, e));
			}
		}
		#endregion

		#region Accessibility

		public override AccessibleObject AccessibilityObject
		{
			get { return m_AccessiblyObj; }
		}

		internal AccessibleObject AccBaseObject
		{
			get { return base.AccessibilityObject; }
		}

		internal Rectangle AccTagInfoAreaBounds
		{
			get { return new Rectangle(0, TopGap, Width, Height - TopGap); }
		}

		internal int AccLineCount
		{
			get { return m_TagCollection.Count; }
		}

		internal Rectangle AccGetLineBounds(int lineNumber)
		{
			if (lineNumber < 0)
			{
				return Rectangle.Empty;
			}

			if (lineNumber > 0)
			{
				if (m_TagCollection.Count == 0)
				{
					return Rectangle.Empty;
				}

				if (Collapsed)
				{
					return Rectangle.Empty;
				}
			}

			return new Rectangle(ArrowSize, lineNumber*m_LineHeight + TopGap, Width - ArrowSize, m_LineHeight);
		}

		/// <summary>
		/// An empty rectangle from AccGetLineBounds is passed through; for the placeholder row only
		/// segment 0 exists and spans the whole row.
		/// </summary>
		internal Rectangle AccGetSegmentBounds(int lineNumber, int segmentNumber)
		{
			Rectangle lineBounds = AccGetLineBounds(lineNumber);
			if (lineBounds == Rectangle.Empty)
			{
				return lineBounds;
			}

			if (m_TagCollection.Count == 0)
			{
				if (segmentNumber > 0)
				{
					return Rectangle.Empty;
				}

				return lineBounds;
			}

			// A segment starts after the widths of all earlier columns. Example at ScaleFactor 1:
			// segment 2 starts at ArrowSize + 230 + 100.
			int segmentOffset = 0;
			for (int i = 0; i < segmentNumber; i++)
			{
				segmentOffset += m_Columns[i].Width;
			}

			return new Rectangle(lineBounds.X + segmentOffset, lineBounds.Y, m_Columns[segmentNumber].Width, lineBounds.Height);
		}

		internal string AccGetSegmentValue(int lineNumber, int segmentNumber)
		{
			if (lineNumber < 0)
			{
				return null;
			}

			if (segmentNumber < 0)
			{
				return null;
			}

			if (m_TagCollection.Count == 0)
			{

				if (lineNumber > 0)
				{
					return null;
				}

				if (segmentNumber > 0)
				{
					return null;
				}

				return string.Format("<{0}>", s_DummyText);
			}

			if (lineNumber >= m_TagCollection.Count)
			{
				return null;
			}

			if (segmentNumber >= m_Columns.Length)
			{
				return null;
			}

			ITagInfo tagInfo = m_TagCollection[lineNumber];
			Column column = m_Columns[segmentNumber];

			return column.GetText(tagInfo);
		}

		internal bool AccCollapsible
		{
			get { return Arrow.Active; }
		}

		internal Rectangle AccArrowBounds
		{
			get { return Arrow.Bounds; }
		}

		public event EventHandler<bool> CollapsedChanged;

		#endregion

		#region event handler

		/// <summary>
		/// Builds the tooltip for the cell under the cursor: the screen cursor position is mapped
		/// to client coordinates, then to a row and column, and missing cell text becomes an empty
		/// string.
		/// </summary>
		protected void HandleToolTipInfoRequest(object sender, UIElementToolTipInfoEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			// The tooltip event can be raised for other elements; only requests for this one are
			// answered.
			if (e.UIElement != this)
			{
				return;
			}

			Point mousePosition = Cursor.Position;
			Point clientMousPosition = e.UIElement.PointToClient(mousePosition);

			int lineNumber = GetLineNrFromPoint(clientMousPosition.Y);
			if (lineNumber < 0 || lineNumber >= m_TagCollection.Count)
				return;

			int columnNumber = GetColumnNrFromPoint(clientMousPosition.X);
            if (columnNumber < 0 || columnNumber >= m_Columns.Length)
				return;

			ITagInfo info = m_TagCollection[lineNumber];
			Column column = m_Columns[columnNumber];

			e.ToolTipText = new MultiLanguageString(column.GetText(info) ?? string.Empty);
		}

		private void IdentCollection_CollectionChanged(object sender, EventArgs e)
		{
            Update();
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Maps a client Y to a row index, -1 above the first row, with no upper bound, so callers
		/// check against Count. Example: TopGap 10, LineHeight 17, y 44 gives Floor(34/17) = 2.
		/// </summary>
		private int GetLineNrFromPoint(int y)
		{
			if (y < TopGap)
			{
				return -1;
			}

            return (int)Math.Floor((float)(y - TopGap) / m_LineHeight);
		}

		/// <summary>
		/// Walks the columns from the right edge of the arrow strip; each column covers a half-open
		/// range [left, right), and -1 means the arrow strip or past the last column.
		/// </summary>
		private int GetColumnNrFromPoint(int x)
		{
            int left = ArrowSize;
            for (int columnNr = 0; columnNr < m_Columns.Length; columnNr++)
            {
                var column = m_Columns[columnNr];

                int right = left + column.Width;
                if (x >= left && x < right)
                {
                    return columnNr;
                }

                left = right;
            }

            return -1;
		}

        #endregion

        #region Drawing

        private void DrawBackground(PaintEventArgs args, int startLine, int endLine)
		{
			// Covers the full width, arrow strip included, from startLine through endLine
			// inclusive.
			var rect = new Rectangle(0, startLine * m_LineHeight + TopGap, Width , (endLine - startLine + 1) * m_LineHeight);
			args.Graphics.FillRectangle(m_GridBackBrush, rect);
		}

		/// <summary>
		/// One horizontal line two pixels from the top, inside the top gap above the first row.
		/// </summary>
		private void DrawBeautyLine(PaintEventArgs args)
		{
			args.Graphics.DrawLine(m_BeautyPen, 0, 2, Width - 1, 2);
		}

		private void DrawLines(PaintEventArgs args, int startLine, int endLine)
		{
			// The placeholder row is drawn only when the clip reaches the first row.
			if (m_TagCollection.Count == 0 && startLine == 0)
			{
				Rectangle rect = new Rectangle(ArrowSize, TopGap, Width - ArrowSize, m_LineHeight);
				DrawEmptyGrid(new PaintEventArgs(args.Graphics, rect));
				return;
			}

		    for (int i = startLine; i <= endLine && i < m_TagCollection.Count; i++)
		    {
		        Rectangle rect = new Rectangle(ArrowSize, i*m_LineHeight + TopGap, Width - ArrowSize, m_LineHeight);

                // The edit fill goes in first so the cell grid and text are drawn over it.
                if (i == EditTagIndex)
                {
                    args.Graphics.FillRectangle(m_EditLineBrush, rect);
                }
                ITagInfo info = m_TagCollection[i];

                DrawCell(new PaintEventArgs(args.Graphics, rect), info);
            }
		}

		/// <summary>
		/// The row rectangle arrives as the ClipRectangle of args; cells are placed left to right
		/// inside it with the scaled column widths.
		/// </summary>
		private void DrawCell(PaintEventArgs args, ITagInfo info)
        {
			int left = 0;
			foreach (Column column in m_Columns)
			{
				var rect = new Rectangle(args.ClipRectangle.Left + left, args.ClipRectangle.Top, column.Width, m_LineHeight);
				// Fail-safe tags get a highlighted background in the name cell only.
				if (column.Type == ColumnType.Name && info != null && info.Ident.FailSafe)
				{
					args.Graphics.FillRectangle(m_FailsafeBrush, rect);
				}

				args.Graphics.DrawRectangle(m_GridPen, rect);

				// Text is inset by 2 pixels from the cell's top-left corner so it does not touch
				// the grid lines.
				var textRect = new Rectangle(
					new Point(rect.X + 2, rect.Y + 2),
					new Size(rect.Width - 2, rect.Height - 2));

				string text = column.GetText(info);
				if (text != null)
				{
				    using (new GraphicsHelper(args.Graphics))
				    {
				        // Info column text uses the address color; name and comment text use the
				        // fore color.
				        Brush brush = (column.Type== ColumnType.Info) ? m_AdressBrush : m_ForeBrush;
                        s_StringSupport.Draw(args.Graphics, text, Font, brush, textRect, m_StringFormat);
					}
				}

				left += column.Width;
			}
		}

		private void DrawEmptyGrid(PaintEventArgs args)
		{
			args.Graphics.DrawRectangle(m_GridPen, args.ClipRectangle);

            using (new GraphicsHelper(args.Graphics))
		    {
                var textRect = new Rectangle(
                    new Point(args.ClipRectangle.X + 2, args.ClipRectangle.Y + 2),
                    new Size(args.ClipRectangle.Width - 2, args.ClipRectangle.Height - 2));

                s_StringSupport.Draw(args.Graphics, string.Format("<{0}>", s_DummyText), Font, m_DummyTextBrush, textRect, m_StringFormat);
		    }
		}
		#endregion

		#region Public methods

        /// <summary>
        /// Recomputes the size from tag count and collapsed state: one row when there are fewer
        /// than two tags or it is collapsed, otherwise one row per tag. The arrow is active only
        /// with more than one tag. Example: 3 expanded tags, TopGap 10, LineHeight 17 give 10 + 51
        /// + 1 = 62; at ScaleFactor 1 the width is 14 + 230 + 100 + 1300 + 1 = 1645.
        /// </summary>
        private void Update()
		{
			int height = 1;
			bool collapsable = false;

			if (m_TagCollection.Count > 1)
			{
				if (!Collapsed)
				{
					height = m_TagCollection.Count;
				}

				collapsable = true;
			}

			Arrow.Active = collapsable;

			int heightRequired = TopGap + height*m_LineHeight + 1;
		    int widthRequired = ArrowSize + m_Columns.Sum(column => column.Width) + 1;

			var size = new Size(widthRequired, heightRequired);
			// Assigning only a changed size keeps OnSizeChanged from rebuilding tooltip areas when
			// nothing moved.
			if (this.Size != size)
			{
				this.Size = size;
			}
		}

        /// <summary>
        /// No resize is needed, since both comment columns use the same width; a repaint shows the
        /// other text.
        /// </summary>
        private void OnShowCommentsHierarchicalChanged()
        {
            InitizalizeColumns();
            Invalidate();
        }

		/// <summary>
		/// Creates fresh columns, so their widths are read against the ScaleFactor current at this
		/// call.
		/// </summary>
		private void InitizalizeColumns()
		{
			m_NameColumn = new NameColumn(this);
			m_AddressColumn = new InfoColumn(this);
			m_CommentColumn = new CommentColumn(this);
		    m_HierarchicalCommentColumn = new HierachicalCommentColumn(this);

			// Both comment variants have ColumnType.Comment, so drawing and brush choice treat
			// them the same.
			m_Columns = new[]{ m_NameColumn, m_AddressColumn, (ShowCommentsHierarchical)? m_HierarchicalCommentColumn : m_CommentColumn };
		}
		#endregion
	}
}
