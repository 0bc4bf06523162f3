/*
 * Adds placeholder references for wire connections whose reference UId matches no UId element of
 * the net. UpdateData builds a UId lookup from the net's integer-UId elements, then reads every
 * wire's reference connections through WireFixOCon.GetOCONs, so each wire in Wires must be a
 * WireFixOCon. Each missing nonzero UId gets one new reference on the IDB layer with ident ref id
 * 0, and the lookup grows as references are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FixOCon
{
   /// <summary>
   /// See <c>NetBaseCurrent</c> for an generell description of a wire.
   /// </summary>
   internal class NetFixOCon : NetBaseCurrent
   {
      #region public

      /// <summary>
      /// Class <c>NetFixOCon</c> constructor.
      /// </summary>
      public NetFixOCon(Func<IExchangeNetCurrent> createExchangeToDecorateForFLD, FactoryCurrent factory, IErrorFeedback errorFeedback)
         : base(createExchangeToDecorateForFLD, errorFeedback, factory)
      { }
      #endregion public

      #region protected

      #region Implementation

      /// <summary>
      /// Fixes:
      /// 
      /// ==================================================
      /// Wire pins connected to deleted P3568.5042056233003 Reference #412 // + U#MLQH_#requestInfo
      /// V1.0.0.1-sp13 (606887)
      /// ==================================================
      /// 
      /// Creates an non used reference block with ref id 0, if in FLD net block no reference block exists.
      /// </summary>
      /// <returns>True if all parsed deps have been added succesfully.</returns>
      protected override bool UpdateData()
      {
         bool hasSucceeded = true;
         
         // With no wire list there is nothing to check, and the method reports success.
         if (this.Wires != null)
         {
            IList<IIntegerUIdElementCurrent> stillInUse;
            IDictionary<int, IIntegerUIdElementCurrent> dict;
            // If the lookup cannot be built, no reference is added and false is returned.
            if (!HelperAlgo.TryGetElementUIdDictionary(this.GetIntegerUIdElements().ToList(), out dict, out stillInUse, this.ErrorFeedback))
            {
               hasSucceeded = false;
            }
            else
            {
               foreach (var wire in this.Wires)
               {
                  // The cast throws if a wire in Wires is of another type.
                  foreach(var oCon in ((WireFixOCon)wire).GetOCONs())
                  {
                     // UId 0 is skipped. Example: two connections to UId 7 with no element 7 give
                     // one reference, because the first one adds 7 to dict.
                     if (oCon.ReferenceUId != 0 && !dict.ContainsKey(oCon.ReferenceUId))
                     {
                        var referenceExchange = this.AddReference();
                        referenceExchange.AddUId(oCon.ReferenceUId);
                        referenceExchange.AddLayer(ElementLayer.IDB);
                        referenceExchange.AddIdentRefId(0);
                        // Without this entry, a later connection to the same UId would add a
                        // second reference.
                        dict.Add(oCon.ReferenceUId, (IIntegerUIdElementCurrent)referenceExchange);
                     }
                  }
               }
            }
         }
         return hasSucceeded;
      }

     #endregion Implementation

      #endregion protected
   }
}
