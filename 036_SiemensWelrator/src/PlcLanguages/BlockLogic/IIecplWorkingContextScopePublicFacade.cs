using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Checks the working context scope of an object.
    /// </summary>
    [Obsolete("Use GetTargetInfo(scopeObject).Environment instead")]
    public interface IIecplWorkingContextScopePublicFacade
    {
        /// <summary>
        /// Determines whether the scope is a card reader.
        /// </summary>
        /// <param name="scopeObject">The scope object.</param>
        /// <returns></returns>
        bool IsScopeCardReader(ICoreObject scopeObject);

        /// <summary>
        /// Determines whether the scope is a library.
        /// </summary>
        /// <param name="scopeObject">The scope object.</param>
        /// <returns></returns>
        bool IsScopeLibrary(ICoreObject scopeObject);

        /// <summary>
        /// Determines whether the scope is a life list.
        /// </summary>
        /// <param name="scopeObject">The scope object.</param>
        /// <returns></returns>
        bool IsScopeLifeList(ICoreObject scopeObject);

        /// <summary>
        /// Determines whether the scope is a memory card file.
        /// </summary>
        /// <param name="scopeObject">The scope object.</param>
        /// <returns></returns>
        bool IsScopeMemoryCardFile(ICoreObject scopeObject);

        /// <summary>
        /// Determines whether the scope is not offline.
        /// </summary>
        /// <param name="scopeObject">The working context.</param>
        /// <returns></returns>
        bool IsScopeNotOffline(IWorkingContext scopeObject);

        /// <summary>
        /// Determines whether the scope is not offline.
        /// </summary>
        /// <param name="scopeObject">The scope object.</param>
        /// <returns></returns>
        bool IsScopeNotOffline(ICoreObject scopeObject);

        /// <summary>
        /// Determines whether the scope is offline.
        /// </summary>
        /// <param name="scopeObject">The working context.</param>
        /// <returns></returns>
        bool IsScopeOffline(IWorkingContext scopeObject);

        /// <summary>
        /// Determines whether the scope is offline.
        /// </summary>
        /// <param name="scopeObject">The scope object.</param>
        /// <returns></returns>
        bool IsScopeOffline(ICoreObject scopeObject);

        /// <summary>
        /// Determines whether the scope is a project.
        /// </summary>
        /// <param name="scopeObject">The scope object.</param>
        /// <returns></returns>
        bool IsScopeProject(ICoreObject scopeObject);

        /// <summary>
        /// Determines whether the context is a memory card context.
        /// </summary>
        /// <param name="contextObject">The context object.</param>
        /// <returns></returns>
        bool IsWelratorMemoryCardContext(ICoreObject contextObject);
    }
}
