/*
 * Pairs an IMember with a MemberData and reports through IsValid whether the pairing holds. All
 * three properties are read-only.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste.PasteHelperImpl
{
    internal interface IMatchingPair
    {
        IMember Member { get; }
        MemberData MemberData { get; }
        bool IsValid { get; }
    }
}
