/*
 * Declares a one-method contract that gives callers an ISystemLibrary and leaves how it is built
 * to the class that implements it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// Creates the system library of a software target.
    /// </summary>
    public interface ISystemLibraryFactory
    {
        /// <summary>
        /// Takes no arguments, so the caller passes nothing in and the implementation alone
        /// supplies whatever the library is built from.
        /// </summary>
        ISystemLibrary Create();
    }
}
