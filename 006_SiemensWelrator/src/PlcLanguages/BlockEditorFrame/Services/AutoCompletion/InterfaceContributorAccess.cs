using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    /// <summary>
    /// Wrapper class to prevent SymbolicIde from a different UI dll version. This is harmless as InterfaceContributor
    /// is intended as extension point for other clients. Here is nobody in SymbolicIde who wants to use an interface
    /// contributor manually.
    /// </summary>
    internal static class InterfaceContributorAccess
    {
        internal static ISolutionContributor Create()
        {
            // The order of the filters passed here is the order the contributor gets them.
            return new InterfaceContributor(new MemberFilter(), new DereferencedMemberFilter(), new ArrayAccessFilter());
        }
    }
}
