/*
 * Builds the expected functional element structure for system code under a parent container, using
 * the diverse F modules and the F organisation block.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    /// <summary>
    /// Takes IDiverseFModule, unlike ISystemCodeStructureTreeCreator, which takes IFModule. It
    /// returns nothing, so its result reaches callers only through the parent container.
    /// </summary>
    internal interface ISystemCodeStructureExpectationGenerator
    {
        /// <summary>
        /// generates fe surrounding for "FB_SafetyModule"/"Cover" called from "FOB_ExecutableCode"
        /// </summary>
        void GenerateSystemCodeStructure(IContainerFunctionalElement parentElement, IEnumerable<IDiverseFModule> modules, IFOrganisationBlock fob);
    }
}
