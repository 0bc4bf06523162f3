/*
 * Describes one end of a wire that attaches to a named connection of a part, which is identified
 * by the part's UId and carries an optional comment id and comment text. The public fields and the
 * properties read the same storage. The explicit IIntegerUIdElementV12.UId returns PartUId, so
 * generic UId lookups see this connection under its part's UId.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection
{
   class ConnectionToPartDataV12 : IBaseConnectionV12, IIntegerUIdElementV12
   {
      public Int32? m_PartUId = null;

      public String m_ConnectionName = null;

      public Int32? m_CommentId = null;

      public String m_CommentString = null;

      #region Methoden

      public int? PartUId
      {
         get
         {
            return m_PartUId;
         }
         set
         {
            m_PartUId = value;
         }
      }

      public String ConnectionName
      {
         get
         {
            return m_ConnectionName;
         }
         set
         {
            m_ConnectionName = value;
         }
      }

      public int? CommentId
      {
         get
         {
            return m_CommentId;
         }
         set
         {
            m_CommentId = value;
         }
      }

      public String CommentString
      {
         get
         {
            return m_CommentString;
         }
         set
         {
            m_CommentString = value;
         }
      }

      #endregion Methoden


      /// <summary>
      /// Explicit, so it is reachable only through the interface. It mirrors PartUId and is null
      /// while PartUId is unset.
      /// </summary>
      int? IIntegerUIdElementV12.UId
      {
         get { return PartUId; }
      }
   }
}
