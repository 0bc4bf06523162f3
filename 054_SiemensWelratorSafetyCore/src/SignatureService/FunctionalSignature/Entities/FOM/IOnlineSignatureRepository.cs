/*
 * Supplement on an online CPU that is refreshed from a root group through Update and answers
 * signature lookups by group hierarchy id.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM
{
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Immutable;
    using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements;
    using Siemens.Welrator.Safety.Interface.SignatureService;
    using Group = Siemens.Welrator.Safety.Interface.Common.SafetyClient.Group;

    public interface IOnlineSignatureRepository : IFSupplementObject<IUnspecificOnlineCpu>
    {
        void Update(Group rootGroup);

        /// <summary>
        /// Returns a uint-typed signature value for the group identified by its hierarchy id.
        /// </summary>
        IFSignatureValue<uint> GetSignatureByGroupHierarchyId(GroupHierarchyId groupHierarchyId);
    }
}
