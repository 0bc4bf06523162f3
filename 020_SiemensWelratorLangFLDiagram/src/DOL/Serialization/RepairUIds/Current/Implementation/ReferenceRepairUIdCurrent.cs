/*
 * Lets a reference element of a net take part in UId repair. Changing its UId also moves the
 * matching cross-reference location of the referenced ident from the old UId to the new one. This
 * uses the ident manager and ident info of the owning net, which must be a NetRepairUIdCurrent.
 * The map overload looks up the reference's own UId and delegates to the single-pair overload, and
 * failures are logged as reference errors and reported as false.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Current.Implementation
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

    internal class ReferenceRepairUIdCurrent : ReferenceBaseCurrent, IUpdateUIdAlgo, IIntegerUIdElementAlgo
    {
        public ReferenceRepairUIdCurrent(
            NetBaseCurrent netBase,
            Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
            : base(
                netBase,
                createReferenceExchangeToDecorate)
        {
        }

        /// <summary>
        /// Casts the owning net, so the reference must belong to a NetRepairUIdCurrent or the
        /// access throws InvalidCastException.
        /// </summary>
        private IIdentInfo IdentInfo
        {
            get { return ((NetRepairUIdCurrent)NetBase).IdentInfo; }
        }

        /// <summary>
        /// Applies when the reference has oldUId or has no UId at all, so a reference without UId
        /// takes newUId whatever oldUId is. The ident is only updated when RefId is present and not
        /// 0; otherwise only the UId changes and the result stays true.
        /// </summary>
        public bool UpdateUId(int oldUId, int newUId)
        {
            bool isConsistent = true;

            if (ReferenceData.UId.HasValue && ReferenceData.UId.Value == oldUId || !ReferenceData.UId.HasValue)
            {
                ReferenceData.UId = newUId;
                if (ReferenceData.RefId.HasValue)
                {
                    if (ReferenceData.RefId.Value != 0)
                    {
                        // The net id passed on is the compile unit's RefID, which selects the
                        // location together with the old UId.
                        isConsistent &= UpdateUIdOfIdent(
                            this.IdentInfo,
                            this.ErrorFeedback,
                            ((NetRepairUIdCurrent)this.NetBase).CompileUnit.RefID,
                            ((NetRepairUIdCurrent)this.NetBase).IdentManager,
                            ReferenceData.RefId.Value,
                            oldUId,
                            newUId);
                    }
                }
            }

            return isConsistent;
        }

        /// <summary>
        /// A reference without UId is looked up under key 0. Only the reference's own UId is
        /// remapped.
        /// </summary>
        public bool UpdateUId(IDictionary<int, int> oldToNewUId)
        {
            bool isConsistent = true;

            int thisUId = ReferenceData.UId.GetValueOrDefault();
            if (oldToNewUId.ContainsKey(thisUId))
            {
                isConsistent &= UpdateUId(thisUId, oldToNewUId[thisUId]);
            }

            return isConsistent;
        }

        /// <summary>
        /// Replaces the ident's location at netID and oldUId by a copy carrying newUId, with all
        /// other fields unchanged. The registration scope is disposed when the block ends,
        /// including on exceptions. A missing ident or missing location is logged with the old UId
        /// and the RefId and returns false without changing the ident.
        /// </summary>
        public static bool UpdateUIdOfIdent(IIdentInfo identInfo, IErrorFeedback errorFeedback, int netID, IIdentManager identManager, int identRefId, int oldUId, int newUId)
        {
            if (identInfo == null)
            {
                throw new ArgumentNullException("identInfo");
            }

            bool isConsistent = true;

            using (identManager.Register(IdentManagerRegisterMode.AllowTransitivity))
            {
                IIdent ident = identManager.Get(identRefId);
                if (ident != null)
                {
                    CrossRefLocation xrefLocation;
                    if (identInfo.TryGetXRefLocationFromIdent(ident, netID, oldUId, out xrefLocation))
                    {
                        CrossRefLocation newXrefLocation = new CrossRefLocation()
                        {
                            AccessKind = xrefLocation.AccessKind,
                            LineNo = xrefLocation.LineNo,
                            Name = xrefLocation.Name,
                            NetId = xrefLocation.NetId,
                            OperationId = xrefLocation.OperationId,
                            UId = newUId,
                            Hidden =  xrefLocation.Hidden
                        };

                        ident.AddLocation(newXrefLocation);

                        ident.DeleteLocation(netID, oldUId);
                    }
                    else
                    {
                        isConsistent = false;
                        errorFeedback.LogReferenceError(
                            Feedback.Interface.ErrorKind.IdentNoXRefLocation,
                            ErrorFeedbackExtension.GetNewExtendedErrorInfo(
                                referenceUId: oldUId,
                                refId: identRefId));
                    }
                }
                else
                {
                    isConsistent = false;
                    errorFeedback.LogReferenceError(
                        Feedback.Interface.ErrorKind.IdentRefNotFound,
                        ErrorFeedbackExtension.GetNewExtendedErrorInfo(
                            referenceUId: oldUId,
                            refId: identRefId));
                }
            }

            return isConsistent;
        }
    }
}
