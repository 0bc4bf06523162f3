/*
 * Transfers all properties of one copied data entry onto the member at the same position and
 * reports that pair back as the only match. PropertyTransfer ignores the call when either side is
 * null, but the pair is still returned; its IsValid is then false, so the recursion does not
 * descend into it.
 */
namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste.PasteHelperImpl

{
    using System.Collections.Generic;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    internal sealed class PlainPropertyTransfer : IPropertyTransferExtended
    {
        private readonly IServices m_Services;

        public PlainPropertyTransfer(IServices services)
        {
            if (services == null)
            {
                throw new System.ArgumentNullException(nameof(services));
            }

            m_Services = services;
        }

        public IEnumerable<IMatchingPair> HandleMember(IMember member, MemberData memberData)
        {
            m_Services.PropertyTransfer.HandleMember(member, memberData);

            return new[] { new MatchingPair(member, memberData), };
        }

        internal interface IServices
        {
            IPropertyTransfer PropertyTransfer { get; }
        }
    }
}
