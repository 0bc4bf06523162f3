/*
 * Declares one lookup: the version of a named system library on a software target.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget
{
    /// <summary>
    /// The library version provider, as its users call it.
    /// </summary>
    public interface ILibraryVersionProvider
    {
        /// <summary>
        /// The target and the library name together select the library; the answer is the system
        /// library's version type.
        /// </summary>
        Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryVersion GetSystemLibraryVersion(ISwTarget target, string libraryName);
    }
}
