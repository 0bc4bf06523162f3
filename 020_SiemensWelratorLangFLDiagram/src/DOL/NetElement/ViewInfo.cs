using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
    /// <summary>
    /// Stores the ViewInfo's of an FLDNetElemnt
    /// </summary>
    public class ViewInfo : IFLDViewInfo
    {
        /// <summary>
        /// These are plain coordinates and sizes with no range checks, so negative or zero values
        /// are stored unchanged.
        /// </summary>
        private int m_XPos ;
        private int m_YPos;
        private int m_Height;
        private int m_Width;
        private bool m_Start;

        /// <summary>
        /// Start symbol of a Net
        /// </summary>
        public bool Start
        {
            set { m_Start = value; }
            get { return m_Start; }
        }
        /// <summary>
        /// The Heigth of an FLDNetElement
        /// </summary>
        public int Height
        {
            set { m_Height = value; }
            get { return m_Height; }
        }
        /// <summary>
        /// The Width of an FLDNetElement
        /// </summary>
        public int Width
        {
            set { m_Width = value; }
            get { return m_Width; }
        }

        /// <summary>
        /// The X Position of an FLDNetElement
        /// </summary>
        public int XPos
        {
            set { m_XPos = value; }
            get { return m_XPos; }
        }

        /// <summary>
        /// The Y Position of an FLDNetElement
        /// </summary>
        public int YPos 
        {
            set { m_YPos = value; }
            get { return m_YPos; }
        }


        /// <summary>
        /// A new view info starts at the origin with zero size and is not marked as the start
        /// symbol until a caller sets these values.
        /// </summary>
        public ViewInfo()
        {
            m_XPos = 0;
            m_YPos = 0;
            m_Height = 0;
            m_Width = 0;
            m_Start = false;
        }
    }
}
