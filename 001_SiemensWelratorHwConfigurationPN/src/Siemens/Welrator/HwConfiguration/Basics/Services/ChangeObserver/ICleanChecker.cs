using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Services.ChangeObserver
{
    /// <summary>
    /// Tells whether a central device's compiled data is still up to date: whether none of the
    /// reference objects changed since the last compile.
    /// </summary>
    public interface ICleanChecker
    {
        bool IsClean(ICoreObject centralDevice, IEnumerable<ObjectId> referenceObjects, DateTime lastCompileTime);
    }
}
