/*
 * Holds a diagram element's view data: a start flag, height, width, and X and Y position. Values
 * default to false and zero. PartDataV11 and WireDataV11 pass them to AddViewInfo in the order
 * Start, Heigth, Width, XPos, YPos.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11
{
    class ViewInfoDataV11
    {
        private bool m_Start;
        private int m_Heigth;
        private int m_Width;
        private int m_XPos;
        private int m_YPos;

        #region Properties
        public bool Start
        {
            get { return m_Start; }
            set { m_Start = value; }
        }

        public int Heigth
        {
            get { return m_Heigth; }
            set { m_Heigth = value; }
        }

        public int Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public int XPos
        {
            get { return m_XPos; }
            set { m_XPos = value; }
        }

        public int YPos
        {
            get { return m_YPos; }
            set { m_YPos = value; }
        }
        #endregion
    }
}
