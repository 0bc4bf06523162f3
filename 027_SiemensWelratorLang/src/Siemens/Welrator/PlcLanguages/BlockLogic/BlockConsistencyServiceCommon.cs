/*
 * Looks up the online command invoke service from a core object's common services, checking the
 * object for null first.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

	internal static class BlockConsistencyServiceCommon
    {
        internal static IOnlineCommandInvoke GetOnlineCommandInvoke(ICoreObject contextBoundObject)
        {
            // A null object is rejected with ArgumentNullException before any service lookup is
            // attempted.
            if (contextBoundObject == null)
                throw new ArgumentNullException("contextBoundObject");

            return contextBoundObject.GetCommonService<IOnlineCommandInvoke>();
        }
    }
}
