/*
 * Provides the classic edit service: it forwards the MDD properties and controller target to
 * MddServiceEdit and adds no members of its own.
 */
#region Using directives

using Siemens.Automation.ObjectFrame;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class MddServiceClassicEdit : MddServiceEdit, IMDDClassicServiceEdit
    {
        internal MddServiceClassicEdit(MddPersistentCache.IMddProperties mddProperties, ICoreObject controllerTarget)
            : base(mddProperties, controllerTarget)
        {
        }
    }
}
