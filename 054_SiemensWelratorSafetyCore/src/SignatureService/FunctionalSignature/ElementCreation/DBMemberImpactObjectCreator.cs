/*
 * Builds impact functional elements for data block members that are reached globally or through
 * multi-instance access. HandlesElement checks the element's ident data access to decide whether
 * this creator applies. The creation override passes the declaring element and its ident data
 * access to the factory, which returns a DB state impact element.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;

    /// <summary>
    /// The constructor passes its arguments unchanged to the default creator, whose
    /// m_FunctionalElementFactory field does the actual building here.
    /// </summary>
    internal class DBMemberImpactObjectCreator : DefaultImpactObjectCreator
    {

        public DBMemberImpactObjectCreator(
            SatelliteElementsCreatorProvider satelliteElementsCreatorProvider,
            IFunctionalElementFactory functionalElementFactory) : base(
            satelliteElementsCreatorProvider,
            functionalElementFactory)
        {
        }

        public override bool HandlesElement(IFunctionalElement functionalElement)
        {
            IIdentOwner identOwnerElement = functionalElement as IIdentOwner;
            if (identOwnerElement != null)
            {
                // Both conditions must hold: the element has an ident, and its access is a
                // DbMemberIdentDataAccess. Any other access kind gives false.
                if (identOwnerElement.HasIdent && identOwnerElement.IdentDataAccess is DbMemberIdentDataAccess)
                {
                    // Either flag is enough. A DB member access that is neither global nor
                    // multi-instance falls through to false.
                    if (((DbMemberIdentDataAccess)identOwnerElement.IdentDataAccess).IsGlobal ||
                        ((DbMemberIdentDataAccess)identOwnerElement.IdentDataAccess).IsMultiInstAccess)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        protected override IFunctionalElement CreateAppropriateImpactFunctionalElement(
            ICodeBlockFunctionalElement parentFElement,
            IFunctionalElement declaringFElement)
        {
            // The ident data access comes from the declaring element, not from the parent block.
            var identOwner = declaringFElement as IIdentOwner;
            return this.CreateDBStateImpactFunctionalElement(
                parentFElement,
                declaringFElement,
                identOwner.IdentDataAccess);
        }

        private IFunctionalElement CreateDBStateImpactFunctionalElement(
            ICodeBlockFunctionalElement parentFElement,
            IFunctionalElement declaringFElement,
            IIdentDataAccess identDataAccess)
        {
            return this.m_FunctionalElementFactory.GetDBStateImpactFunctionalElement(
                parentFElement,
                declaringFElement,
                identDataAccess);
        }
    }
}
