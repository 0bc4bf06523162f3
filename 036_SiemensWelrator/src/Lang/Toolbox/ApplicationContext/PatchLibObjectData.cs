/*
 * Serializable string-to-string dictionary held by PlcLibraryGeneration as PatchLibObject.
 */
using Siemens.Automation.Basics.Collections.Generic;
using System;

namespace Siemens.Welrator.Lang.Toolbox.ApplicationContext
{
    [Serializable]
    public sealed class PatchLibObjectData : PEDictionary<string, string>
    {
    }
}
