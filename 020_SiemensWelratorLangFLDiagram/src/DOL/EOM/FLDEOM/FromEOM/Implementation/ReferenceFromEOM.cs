using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentDataToIdent.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation
{
   /// <summary>
   /// See <c>IReferenceEOM</c> for an generell description of a reference in EOM.
   /// </summary>
   internal class ReferenceFromEOM : ReferenceBaseCurrent, IExchangeReferenceEOM, IIdentDataToIdentInReference, IUpdateUIdAlgo, IIntegerUIdElementAlgo
   {
      #region public

      #region Construction

      /// <summary>
      /// Class <c>ReferenceFromEOM</c> constructor.
      /// </summary>
      public ReferenceFromEOM(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
         : base(netBase, createReferenceExchangeToDecorate)
      {
         // Elements converted from the external object model start on the neutral layer; the layer
         // is overwritten only where a later step sets it.
         this.ReferenceData.Layer = ElementLayer.NEUTRAL;
      }

      #endregion Construction

      #endregion public

      #region private

      #region Implementation

      /// <summary>
      /// The relevant <c>IIdentDataEOM</c> data.
      /// </summary>
      private IIdentDataEOM m_IdentData;

      /// <summary>
      /// The corresponding ident info. of the net ref id.
      /// </summary>
      private IIdentInfo IdentInfo
      {
         get
         {
            // The cast assumes a reference of this type is only created under a NetFromEOM; any
            // other net type throws InvalidCastException here.
            return ((NetFromEOM)this.NetBase).IdentInfo;
         }
      }

      /// <summary>
      /// Updates the UId of the cross reference location of an ident (in an declarated RLO).
      /// </summary>
      /// <param name="identInfo">The corresponding ident info.</param>
      /// <param name="errorFeedback">The error feedback.</param>
      /// <param name="netID">The FLD net element which uses the ident. For example an FB. If it is an instruction, this id is the Unknown id.</param>
      /// <param name="identManager">The ident manager.</param>
      /// <param name="identRefId">The ref Id in database.</param>
      /// <param name="oldUId">The oldUId of the parent ident.</param>
      /// <param name="newUId">The newUId of the parent ident.</param>
      /// <returns>True if successful.</returns>
      public static bool UpdateUIdOfIdent(IIdentInfo identInfo, IErrorFeedback errorFeedback, int netID, IIdentManager identManager, int identRefId, int oldUId, int newUId)
      {
         bool hasSucceeded = true;
         // The ident manager stays registered read-only for the whole lookup and the location
         // swap, and the using block releases the registration even if a step throws.
         using (identManager.Register(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.READONLY))
         {
            var currentIdent = identManager.Get(identRefId);
            if (currentIdent != null)
            {
               CrossReference.DOLExternal.CrossRefLocation currentCrossRefLocation;
               // The location is looked up by the pair of net id and old UId, so an ident used at
               // several places in the same net only has the location of this element moved.
               bool success = identInfo.TryGetXRefLocationFromIdent(currentIdent, netID, oldUId, out currentCrossRefLocation);
               if (success)
               {
                  // Every field of the found location is copied and only the UId is replaced. A
                  // field added to the location type later has to be copied here too, or it is
                  // lost on each UId update.
                  var newCrossRefLocation = new CrossReference.DOLExternal.CrossRefLocation
                   {
                      AccessKind = currentCrossRefLocation.AccessKind,
                      LineNo = currentCrossRefLocation.LineNo,
                      Name = currentCrossRefLocation.Name,
                      NetId = currentCrossRefLocation.NetId,
                      OperationId = currentCrossRefLocation.OperationId,
                      UId = newUId,
                      Hidden = currentCrossRefLocation.Hidden
                   };
                  // The new location is added before the old one is deleted, so the ident never
                  // has zero locations for this element in between.
                  currentIdent.AddLocation(newCrossRefLocation);
                  currentIdent.DeleteLocation(netID, oldUId);
               }
               else
               {
                  // A missing location is logged and reported as a failure, but the ident is left
                  // as it was.
                  hasSucceeded = false;
                  errorFeedback.LogReferenceError(ErrorKind.REFERENCE_IDENT_UID_NOT_FOUND, ErrorFeedbackExtension.GetNewExtendedErrorInfo(referenceUId: oldUId, refId: identRefId));
               }
            }
            else
            {
               hasSucceeded = false;
               errorFeedback.LogReferenceError(ErrorKind.IDENT_NOT_EXIST, ErrorFeedbackExtension.GetNewExtendedErrorInfo(referenceUId: oldUId, refId: identRefId));
            }
         }
         return hasSucceeded;
      }

      #endregion Implementation

      #region Interface

      /// <summary>
      /// Interface <c>IExchangeReferenceEOM</c> implementation: Adds the relevant <c>IIdentDataEOM</c> data.
      /// </summary>
      bool IExchangeReferenceEOM.AddIdentData(IIdentDataEOM identData) // Do NOT mark 'method as static'
      {
         // Always returns true; a second call replaces the stored ident data and does not merge
         // it.
         m_IdentData = identData;
         return true;
      }

      /// <summary>
      /// Interface <c>IIdentDataToIdentInReference</c> implementation: Ref Id.
      /// </summary>
      int? IIdentDataToIdentInReference.OperandRefId
      {
         get
         {
            return this.ReferenceData.RefId;
         }
         set
         {
            this.ReferenceData.RefId = value;
         }
      }

      /// <summary>
      /// Interface <c>IIdentDataToIdentInReference</c> implementation: <c>IIdentDataEOM</c> reference.
      /// </summary>
      IIdentDataEOM IIdentDataToIdentInReference.IdentData
      {
         get
         {
            return m_IdentData;
         }
         set
         {
            this.m_IdentData = value;
         }
      }

      /// <summary>
      /// Interface <c>IUpdateUIdAlgo</c> implementation: 
      /// Update internal UIds by a new one.
      /// </summary>
      /// <param name="oldUId">The old UId.</param>
      /// <param name="newUId">The new UId.</param>
      /// <returns>Not used here.</returns>
      bool IUpdateUIdAlgo.UpdateUId(int oldUId, int newUId)
      {
         bool hasSucceeded = true;

         // An element without a UId takes the new UId whatever the old one is, so a null UId acts
         // as a wildcard.
         if ((ReferenceData.UId != null && ReferenceData.UId.Value == oldUId) || (ReferenceData.UId == null))
         {
            ReferenceData.UId = newUId;

            // Update FLD representation
            if (this.ReferenceData.RefId != null && this.ReferenceData.RefId.Value != 0)
            {
               // The compile unit ref id is passed as the netID argument of UpdateUIdOfIdent, so
               // the location is matched per compile unit and not per net element.
               int compileUnitRefId = ((NetFromEOM)this.NetBase).CompileUnitRefId;
               IIdentManager identmanager = ((NetFromEOM)this.NetBase).IdentManager;
               int identRefId = this.ReferenceData.RefId.Value;

               // The &= keeps a single false result; any failure on the ident side makes the whole
               // call report false.
               hasSucceeded &= UpdateUIdOfIdent(this.IdentInfo, this.ErrorFeedback, compileUnitRefId, identmanager, identRefId, oldUId, newUId);
            }
         }
         return hasSucceeded;
      }

      /// <summary>
      /// Interface <c>IUpdateUIdAlgo</c> implementation: 
      /// Update internal UIds.
      /// </summary>
      /// <param name="oldToNewUId">Dictionary holding old UIds and there relevant new ones.</param>
      /// <returns>Not used here.</returns>
      bool IUpdateUIdAlgo.UpdateUId(IDictionary<int, int> oldToNewUId)
      {
         bool hasSucceeded = true;

         // A null UId is looked up as 0, so a mapping from 0 also renames an element whose UId was
         // never set.
         var oldUId = (this.ReferenceData.UId).GetValueOrDefault();
         if (oldToNewUId.ContainsKey(oldUId))
         {
            // Forwards to the single-UId overload so the ident cross-reference is moved in the
            // same way as for a single change.
            hasSucceeded &= ((IUpdateUIdAlgo)this).UpdateUId(oldUId, oldToNewUId[oldUId]);
         }
         return hasSucceeded;
      }

      #endregion Interface

      #endregion private
   }
}
