/*
 * Plain holder for a Start flag, Heigth, Width, XPos and YPos, which PartDataV12 and WireData each
 * pass in one AddViewInfo call. All values are non-nullable, so an unset field reads as false or
 * 0. Such a field is still sent whenever the ViewInfo object itself is present.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12
{
   class ViewInfoDataV12
   {
      #region Member

      private bool m_Start;

      private int m_Heigth;

      private int m_Width;

      private int m_XPos;

      private int m_YPos;

      #endregion Member

      #region Properties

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

      #endregion Properties
   }
}
