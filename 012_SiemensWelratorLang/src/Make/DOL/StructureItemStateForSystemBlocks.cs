/*
 * Reports structure-item state for system blocks, using an IECPL object supplied through services.
 * "Consistent and compiled" only means that the object's core object exists and has not been
 * deleted; no make or compile state is read. IsFeatureEnabled always throws NotSupportedException.
 */
namespace Siemens.Welrator.Lang.Make.DOL
{
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Welrator.Lang.IPI.DOLExternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using System;

    class StructureItemStateForSystemBlocks :  Siemens.Welrator.Lang.IPI.DOLExternal.IStructureItemState
    {

        private readonly IIECPLObject m_IecplObject;

        internal interface IServices
        {
            IIECPLObject IecplObject {get;}
        }

        bool Siemens.Welrator.Lang.IPI.DOLExternal.IStructureItemState.IsFeatureEnabled => throw new NotSupportedException("This property is not supported anymore");

        public StructureItemStateForSystemBlocks(IServices services)
        {
            if (services == null) { throw new ArgumentNullException("services"); }
            // Both the services object and its IecplObject must be non-null, so
            // IsConsistentAndCompiled can dereference the field without a check.
            m_IecplObject=services.IecplObject ?? throw new ArgumentNullException("IecplObject");
        }

        bool Siemens.Welrator.Lang.IPI.DOLExternal.IStructureItemState.IsConsistentAndCompiled()
        {
            // A missing core object and a deleted one are treated alike; any other core object
            // counts as consistent.
            if (m_IecplObject.CoreObject == null || m_IecplObject.CoreObject.IsDeleted)
                return false;
            return true;
        }

    }
}
