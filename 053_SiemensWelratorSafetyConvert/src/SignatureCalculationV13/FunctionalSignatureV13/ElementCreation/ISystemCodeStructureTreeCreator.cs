/*
 * Builds the functional element tree for system code under a parent container, using the F modules
 * and the F organisation block.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    /// <summary>
    /// Counterpart of ISystemCodeStructureExpectationGenerator that takes plain IFModule. It is
    /// also void, so the tree is written into parentElement.
    /// </summary>
    internal interface ISystemCodeStructureTreeCreator
    {
        /// <summary>
        /// generates fe surrounding for "FB_SafetyModule"/"Cover" called from "FOB_ExecutableCode"
        /// </summary>
        void GetSystemCodeStructureFETree(IContainerFunctionalElement parentElement, IEnumerable<IFModule> modules, IFOrganisationBlock fob);
    }
}
