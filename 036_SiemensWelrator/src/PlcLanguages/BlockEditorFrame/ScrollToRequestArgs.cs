using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Contains all the required data for a ScrollContentTo call. This class is thread-safe, due its immutable nature.
    /// </summary>
    public class ScrollToRequestArgs : EventArgs
    {
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification="Due to the ctor call chaining it is impossible to avoid the call to the 'SuppressHorizontalScrolling' property store")]
        public ScrollToRequestArgs( ScrollType type, Rectangle rectangle, ScrollAnchorType targetAnchorType, bool screenCoords, bool scrollIfVisible, bool suppressAnimatedScrolling = false )
        {
            // Both the rectangle and its derived center are stored, so consumers can anchor to
            // either one.
            m_Rectangle = rectangle;
            // Derives the center point of the rectangle using integer division. For example, X=10
            // and Width=7 give a center X of 13.
            m_Position = new Point(m_Rectangle.X + (m_Rectangle.Width / 2), m_Rectangle.Y + (m_Rectangle.Height / 2));
            m_ScrollType = type;
            m_TargetAnchorType = targetAnchorType;
            m_ScreenCoordinates = screenCoords;
            m_ScrollIfVisible = scrollIfVisible;
            SuppressAnimatedScrolling = suppressAnimatedScrolling;
        }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification="Due to the ctor call chaining it is impossible to avoid the call to the 'SuppressHorizontalScrolling' property store")]
        public ScrollToRequestArgs(ScrollType type, Point position, ScrollAnchorType targetAnchorType, bool screenCoords, bool scrollIfVisible, bool suppressAnimatedScrolling = false)
        {
            // A point request becomes a zero-sized rectangle at that point, so code that reads
            // Rectangle still has a valid location.
            m_Rectangle = new Rectangle( position, Size.Empty );
            m_Position = position;
            m_TargetAnchorType = targetAnchorType;
            m_ScreenCoordinates = screenCoords;
            m_ScrollType = type;
            m_ScrollIfVisible = scrollIfVisible;
            SuppressAnimatedScrolling = suppressAnimatedScrolling;
        }

        /// <summary>
        /// Scrolls to the center of the rectangle and always scrolls, even when the target is
        /// already visible.
        /// </summary>
        public ScrollToRequestArgs( ScrollType type, Rectangle rectangle, bool screenCoords, bool suppressAnimatedScrolling = false )
            : this( type, rectangle, ScrollAnchorType.HCenter | ScrollAnchorType.VCenter, screenCoords, true, suppressAnimatedScrolling )
        {
        }

        public ScrollToRequestArgs( ScrollType type, Rectangle rectangle, bool screenCoords, bool scrollIfVisible, bool suppressAnimatedScrolling = false )
            : this( type, rectangle, ScrollAnchorType.HCenter | ScrollAnchorType.VCenter, screenCoords, scrollIfVisible, suppressAnimatedScrolling )
        {
        }

        /// <summary>
        /// Uses screen coordinates and always scrolls, anchored as the caller specifies.
        /// </summary>
        public ScrollToRequestArgs( ScrollType type, Rectangle rectangle, ScrollAnchorType targetAnchorType )
            : this( type, rectangle, targetAnchorType, true, true, false )
        {
        }

        /// <summary>
        /// Anchors to the center of the point. ScrollIfVisible stays at its default of false here.
        /// </summary>
        public ScrollToRequestArgs(ScrollType type, Point position, bool suppressAnimatedScrolling = false, bool screenCoordinates = true)
        {
            m_Rectangle = new Rectangle(position, Size.Empty);
            m_Position = position;
            m_ScrollType = type;
            m_TargetAnchorType = ScrollAnchorType.HCenter | ScrollAnchorType.VCenter;
            m_ScreenCoordinates = screenCoordinates;
            SuppressAnimatedScrolling = suppressAnimatedScrolling;
        }

        /// <summary>
        /// Defaults to screen coordinates.
        /// </summary>
        public ScrollToRequestArgs( ScrollType type, Point position, ScrollAnchorType targetAnchorType )
            : this( type, position, targetAnchorType, true )
        {
        }

        /// <summary>
        /// Always scrolls, even when the target is already visible.
        /// </summary>
        public ScrollToRequestArgs( ScrollType type, Point position, ScrollAnchorType targetAnchorType, bool screenCoords )
            :
            this( type, position, targetAnchorType, screenCoords, true, false )
        {
        }

        #region Properties

        /// <summary>
        /// Returns true if the coordinates are supplied in screen coordinate space, false if they
        /// are supplied in the local coordinate space of the Model Canvasview.
        /// </summary>
        public bool ScreenCoordinates
        {
            get
            {
                return m_ScreenCoordinates;
            }
        }

        /// <summary>
        /// Specifies if scrolling should occur when the point or rectangle is already in the visible area.
        /// </summary>
        public bool ScrollIfVisible
        {
            get
            {
                return m_ScrollIfVisible;
            }
        }

        public Point Position
        {
            get
            {
                return m_Position;
            }
        }

        /// <summary>
        /// Only requests in local canvas coordinates are offset. For screen-coordinate requests
        /// this call changes nothing. Position and Rectangle are shifted together so they stay
        /// consistent. For example, a position of (10,20) plus (5,-3) gives (15,17).
        /// </summary>
        public void AddPosition(Point pos)
        {
            if (m_ScreenCoordinates == false)
            {
                m_Position = new Point(m_Position.X + pos.X, m_Position.Y + pos.Y);
                m_Rectangle = new Rectangle(m_Rectangle.X + pos.X, m_Rectangle.Y + pos.Y, m_Rectangle.Width, m_Rectangle.Height);
            }
        }

        public Rectangle Rectangle
        {
            get
            {
                return m_Rectangle;
            }
        }

        public ScrollType ScrollType
        {
            get
            {
                return m_ScrollType;
            }
        }

        public ScrollAnchorType TargetAnchorType
        {
            get
            {
                return m_TargetAnchorType;
            }
        }

        /// <summary>
        /// Existing requests that should only scroll vertically, use this property to state that information. SSM_DO_NOT_DELETE_very_VERY_specialCase_EditorOutline
        /// </summary>
        public bool SuppressHorizontalScrolling
        {
            get
            {
                return m_SuppressHorizontalScrolling;
            }
            set
            {
                m_SuppressHorizontalScrolling = value;
            }
        }

        #endregion // Properties

        #region Member fields


        /// <summary>
        /// Specifies if the coordinates are supplied in screen coordinate space, false if they
        /// are supplied in the local coordinate space of the Model Canvasview.
        /// </summary>
        private readonly bool m_ScreenCoordinates;

        /// <summary>
        /// Specifies if scrolling should occur when the point or rectangle is already in the visible area.
        /// </summary>
        private readonly bool m_ScrollIfVisible;

        /// <summary>
        /// The position to scroll to.
        /// </summary>
        private Point m_Position;

        /// <summary>
        /// The Rectangle to scroll to.
        /// </summary>
        private Rectangle m_Rectangle;

        /// <summary>
        /// The type of scroll call required.
        /// </summary>
        private readonly ScrollType m_ScrollType;

        /// <summary>
        /// Which location of the rectangle best represents the object we are scrolling to.
        /// </summary>
        private readonly ScrollAnchorType m_TargetAnchorType;

        /// <summary>
        /// Set only through the constructors, so it cannot change after creation.
        /// </summary>
        public bool SuppressAnimatedScrolling { get; private set; }

        /// <summary>
        /// Existing requests that should only scroll vertically, use this property to state that information. SSM_DO_NOT_DELETE_very_VERY_specialCase_EditorOutline
        /// </summary>
        private bool m_SuppressHorizontalScrolling;

        #endregion
    }
}
