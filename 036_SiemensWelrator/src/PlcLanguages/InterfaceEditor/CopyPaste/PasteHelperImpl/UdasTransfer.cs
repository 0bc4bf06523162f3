/*
 * Writes copied Udas entries to a member through its IUserAttributeService, provided the
 * dictionary and member are non-null, the member's UDA property is changeable and the service is
 * available. Entries with a null key or value are skipped and the rest are set one by one, so an
 * empty dictionary sets nothing.
 */
namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste.PasteHelperImpl
{
    using System.Collections.Generic;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    internal sealed class UdasTransfer : ISinglePropertyTransfer<IDictionary<string, string>>
    {
        public void Transfer(IMember member, IDictionary<string, string> udasDictionary)
        {
            if (udasDictionary == null || udasDictionary.Count < 0)
            {
                return;
            }

            if (member == null || !member.IsChangeable(MemberProperty.UDA))
            {
                return;
            }

            var attributeService = member.GetService<IUserAttributeService>();
            if (attributeService == null)
            {
                return;
            }

            foreach (var udaEntry in udasDictionary)
            {
                if (udaEntry.Key != null && udaEntry.Value != null)
                {
                    attributeService.SetAttributeValue(udaEntry.Key, udaEntry.Value);
                }
            }
        }
    }
}
