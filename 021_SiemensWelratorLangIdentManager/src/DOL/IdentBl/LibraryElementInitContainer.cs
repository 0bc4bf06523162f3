/*
 * Carries the data needed to work with one library element: generic instruction interface data, a
 * delegate that yields a library proxy object, and the element itself. Setters are internal.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    using System;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;

    internal class LibraryElementInitContainer : ILibraryElementInitContainer
    {
        public TempInstructionData GenericInterface { get; internal set; }

        /// <summary>
        /// Held as a delegate, so the proxy is produced only when a consumer invokes it.
        /// </summary>
        public Func<ICoreObject> GetLibraryProxyDelegate { get; internal set; }

        public ICoreObject LibraryElement { get; internal set; }
    }
}
