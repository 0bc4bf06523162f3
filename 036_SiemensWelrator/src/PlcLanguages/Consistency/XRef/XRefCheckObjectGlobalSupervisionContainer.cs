/*
 * Builds the cross-reference owners for a global supervision container by treating the container's
 * parent block as the object to check. The constructor passes the parent to the base class and
 * requires that parent to resolve to a business-logic block. GetXRefOwners starts from the base
 * class's owners for that parent. If the ProDiag owners factory can be loaded at runtime, it
 * appends two more owners, both built from the block's core object.
 */
namespace Siemens.Welrator.PlcLanguages.Consistency.XRef
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Consistency;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using BlockLogic = Siemens.Welrator.PlcLanguages.BlockLogic;

    internal class XRefCheckObjectGlobalSupervisionContainer : XRefCheckObjectBIS
    {
        //// ReSharper disable once InconsistentNaming
        private readonly BlockLogic.IBlock m_BlockObject;

        private readonly IWorkingContext m_WorkingContext;

        internal XRefCheckObjectGlobalSupervisionContainer(ICoreObject supervisionContainer, IWorkingContext workingContext)
            : base(supervisionContainer.GetParent(), workingContext)
        {
            // A failed cast yields null rather than an exception, so the next check catches both a
            // missing block and a non-block result.
            this.m_BlockObject = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(supervisionContainer.GetParent()) as BlockLogic.IBlock;
            if (this.m_BlockObject == null)
            {
                throw new ArgumentException("Given coreObject's parent is no IBlock", "supervisionContainer");
            }

            this.m_WorkingContext = workingContext;
        }

        public override IEnumerable<IXRefOwner> GetXRefOwners()
        {
            // The base owners always come first, and the ProDiag owners are only added after them.
            IEnumerable<IXRefOwner> xrefOwners = base.GetXRefOwners();
            IProDiagXRefOwnersFactory proDiagXRefOwnersFactory = this.m_WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.ProDiagSv.DOL.Consistency.ProDiagXRefOwnersFactory", false) as IProDiagXRefOwnersFactory;
            // If the load returns nothing of the factory interface, the base owners are returned
            // unchanged.
            if (proDiagXRefOwnersFactory != null)
            {
                IXRefOwner proDiagSupervisionFbXrefOwner =
                    proDiagXRefOwnersFactory.CreateSupervisionFbXrefOwner(this.m_BlockObject.CoreObject);
                IXRefOwner proDiagCompilerIdentsXrefOwner =
                    proDiagXRefOwnersFactory.CreateCompilerIdentsXrefOwner(this.m_BlockObject.CoreObject);

                // The result order is the base owners, then the supervision FB owner, then the
                // compiler idents owner.
                xrefOwners = xrefOwners.Concat(proDiagSupervisionFbXrefOwner, proDiagCompilerIdentsXrefOwner);
            }
            return xrefOwners;
        }
    }
}
