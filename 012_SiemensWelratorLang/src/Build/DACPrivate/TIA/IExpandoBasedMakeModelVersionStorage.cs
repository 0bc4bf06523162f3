/*
 * Declares storage for a make model version held as a Guid: StoreVersion saves it and
 * GetStoredVersion reads it.
 */
using System;
using JetBrains.Annotations;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DACPrivate.TIA
{
    
    internal interface IExpandoBasedMakeModelVersionStorage
    {
        Guid GetStoredVersion();
        void StoreVersion(Guid guid);
    }
}
