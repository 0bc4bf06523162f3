using System;

namespace Siemens.Welrator.PlcLanguages.Platform
{
    /// <summary>
    /// The data of a load condition modified event of the PLC languages (named by DataBlockValueHandlingSettings).
    /// </summary>
    public class LoadConditionModifiedArgs : Siemens.Automation.DomainServices.LoadConditionModifiedBaseArgs
    {
    }
}
