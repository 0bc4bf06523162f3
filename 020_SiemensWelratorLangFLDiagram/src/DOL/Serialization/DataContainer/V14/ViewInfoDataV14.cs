/*
 * Plain holder for a wire's view info: a start flag, a height, a width and an x and y position,
 * which WireDataV14.CopyTo passes in one AddViewInfo call. The values are not nullable, so an
 * unset one reads as false or 0.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14
{
    internal class ViewInfoDataV14
    {
        bool m_Start;
        int m_Heigth;
        int m_Width;
        int m_XPos;
        int m_YPos;

        public bool Start
        {
            get
            {
                return m_Start;
            }
            set
            {
                m_Start = value;
            }
        }

        public int Heigth
        {
            get
            {
                return m_Heigth;
            }
            set
            {
                m_Heigth = value;
            }
        }

        public int Width
        {
            get
            {
                return m_Width;
            }
            set
            {
                m_Width = value;
            }
        }

        public int XPos
        {
            get
            {
                return m_XPos;
            }
            set
            {
                m_XPos = value;
            }
        }

        public int YPos
        {
            get
            {
                return m_YPos;
            }
            set
            {
                m_YPos = value;
            }
        }
    }
}
