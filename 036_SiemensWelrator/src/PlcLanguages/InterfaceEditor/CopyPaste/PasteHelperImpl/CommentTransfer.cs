/*
 * Copies per-culture comments from a culture-name dictionary onto a member, doing nothing when the
 * dictionary is null or empty, the member is null, or the member's comment is not changeable.
 */
namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste.PasteHelperImpl
{
    using System.Collections.Generic;
    using System.Globalization;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    internal sealed class CommentTransfer : ISinglePropertyTransfer<IDictionary<string, string>>
    {
        public void Transfer(IMember member, IDictionary<string, string> value)
        {
            if (value == null || value.Count <= 0 || member == null || !member.IsChangeable(MemberProperty.Comment))
            {
                return;
            }

            foreach (KeyValuePair<string, string> entry in value)
            {
                string cultureName = entry.Key;

                // Blank culture names are skipped; any other name goes to the CultureInfo
                // constructor, which throws for a name it does not recognise.
                if (string.IsNullOrWhiteSpace(cultureName))
                {
                    continue;
                }

                var culture = new CultureInfo(cultureName);
                string comment = entry.Value;
                member.SetComment(comment, culture, true);
            }
        }
    }
}
