/*
 * Describes a wire end attached to a reference element by its UId. The interface UId returns
 * ReferenceUId, a non-nullable int, so it is never null and reads 0 if never assigned.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection
{
   class ConnectionToReferenceDataV12 : IBaseConnectionV12, IIntegerUIdElementV12, IConnectionToReferenceAlgo
   {
      #region Member

      public Int32 ReferenceUId { get; set; }

      #endregion Member

      #region Properties

      Int32? IIntegerUIdElementV12.UId
      {
         get
         {
            return ReferenceUId;
         }
      }

      #endregion Properties
   }
}
