/*
 * Formats a member's name, default value and data type, each as a separate string.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal interface IPropertyHandler
    {
        string ProcessMemberName(IMember member);
        string ProcessDefaultValue(IMember member);
        string ProcessDataType(IMember member);
    }
}
