/*
 * Reference decorator for the EOM side of UId repair: it renumbers a reference's UId and moves the
 * matching cross-reference location on the referenced ident. The static UpdateUIdOfIdent does the
 * ident work. It holds the ident manager registered for exclusive writing and finds the ident by
 * RefId. It then copies the location stored for the old UId under the new UId and removes the old
 * entry. When the ident or the location is missing, it logs an error and returns false. Net values
 * come from the owning NetRepairUIdEOM.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.Data;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DecoratorBDo.Algo;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.EOM.Implementation
{
    internal class ReferenceRepairUIdEOM : ReferenceBaseEOM, IUpdateUIdAlgo, IIntegerUIdElementAlgo
    {
        public ReferenceRepairUIdEOM(NetBaseEOM netBase, Func<IExchangeReferenceEOM> createReferenceExchangeToDecorate)
            : base(netBase, createReferenceExchangeToDecorate)
        {
        }

        private IIdentInfo IdentInfo
        {
            get { return ((NetRepairUIdEOM)NetBase).IdentInfo; }
        }

        //IUpdateUIdAlgo ==========================================================================================================
        public bool UpdateUId(int oldUId, int newUId)
        {
            bool ok = true;
            // This is true for a reference whose UId equals oldUId or has none, so an unset UId is
            // set to newUId for any oldUId.
            if (ReferenceData.UId.HasValue && (ReferenceData.UId.Value == oldUId) || !ReferenceData.UId.HasValue)
            {
                ReferenceData.UId = newUId;
                if (ReferenceData.RefId.HasValue)
                {
                    // A RefId of 0, like an unset RefId, skips the ident update, so only the
                    // reference UId changes.
                    if (ReferenceData.RefId.Value != 0)
                    {
                        int netID = ((NetRepairUIdEOM)NetBase).CompileUnit.RefID;
                        IIdentManager identManager = ((NetRepairUIdEOM)NetBase).IdentManager;
                        int identRefId = ReferenceData.RefId.Value;
                        ok &= UpdateUIdOfIdent(IdentInfo, ErrorFeedback, netID, identManager, identRefId, oldUId, newUId);
                    }
                }
            }
            return ok;
        }

        public bool UpdateUId(IDictionary<int, int> oldToNewUId)
        {
            bool ok = true;
            // An unset UId reads as 0. For example, map {3→8} moves UId 3 to 8 and leaves UId 4
            // alone.
            int oldUId = ReferenceData.UId.GetValueOrDefault();
            if (oldToNewUId.ContainsKey(oldUId))
            {
                ok &= UpdateUId(oldUId, oldToNewUId[oldUId]);
            }
            return ok;
        }

        public static bool UpdateUIdOfIdent(IIdentInfo identInfo, IErrorFeedback errorFeedback, int netID,
            IIdentManager identManager, int identRefId, int oldUId, int newUId)
        {
            // A null identInfo throws before the ident manager is registered.
            if (identInfo == null)
            {
                throw new ArgumentNullException("identInfo");
            }

            bool ok = true;
            // Disposing the registration ends the exclusive write access. Every lookup and change
            // to the ident below, including the error paths, happens while that access is held.
            using (identManager.Register(IdentManagerRegisterMode.WriteExclusive))
            {
                IIdent ident = identManager.Get(identRefId);
                if (ident != null)
                {
                    Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation crossRefLocation;
                    // The location is looked up by net id and old UId. netID is the compile unit
                    // RefID supplied by the caller.
                    if (identInfo.TryGetXRefLocationFromIdent(ident, netID, oldUId, out crossRefLocation))
                    {
                        // Every field is copied except UId, which becomes newUId, so the location
                        // keeps its access kind, line, name, net, operation and hidden flag.
                        var updatedLocation =
                        new Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation()
                        {
                            AccessKind = crossRefLocation.AccessKind,
                            LineNo = crossRefLocation.LineNo,
                            Name = crossRefLocation.Name,
                            NetId = crossRefLocation.NetId,
                            OperationId = crossRefLocation.OperationId,
                            UId = newUId,
                            Hidden = crossRefLocation.Hidden
                        };
                        // Adding before deleting means the ident holds a location for this spot at
                        // every point between the two calls.
                        ident.AddLocation(updatedLocation);
                        ident.DeleteLocation(netID, oldUId);
                    }
                    else
                    {
                        // A missing location is reported rather than thrown, so callers can
                        // combine several results with &=.
                        ok = false;
                        errorFeedback.LogReferenceError(ErrorKind.ReferenceIdentXRefDoesNotExist,
                            ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, null, oldUId, null, null, null, null,
                                string.Format("The ident (RefId: '{0}') does not have a xRef for UId '{1}'.", identRefId,
                                    oldUId),
                                null, null, null, null, null));
                    }
                }
                else
                {
                    // Besides oldUId, the error info here also carries identRefId, because the
                    // ident itself could not be found.
                    ok = false;
                    errorFeedback.LogReferenceError(ErrorKind.ReferenceIdentDoesNotExist,
                        ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, null, oldUId, null, null, identRefId, null,
                            string.Format("No ident exists with RefId '{0}'.", identRefId),
                            null, null, null, null, null));
                }
            }
            return ok;
        }
    }
}
