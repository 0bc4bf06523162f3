/*
 * Declares one read-write flag telling whether a block is used in an FProgram, so callers can both
 * query and set it.
 */
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Automation.ObjectFrame.Core.Aspects;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal interface IBlockUsedInFProgram
    {
        bool UsedInFProgram { get; set; }        
    }
}
