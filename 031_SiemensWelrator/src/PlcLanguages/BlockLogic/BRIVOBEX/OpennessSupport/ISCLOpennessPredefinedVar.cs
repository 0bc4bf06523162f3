using System;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport
{
    /// <summary>
    /// Interface for predefined variables.
    /// </summary>
    internal interface ISCLOpennessPredefinedVar : ISCLOpennessOperand
    {
        /// <summary>
        /// Encapsulates all name for a predefined variable. 
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Encapsulates all type for a predefined variable. 
        /// </summary>
        string Type { get; }      
    }
}
