/*
 * Contract for producing AWL code from a station and RSE settings. Init takes services, and one
 * GenerateAWLCode overload also takes a debug-info file name.
 */
using System;
using Siemens.Welrator.Rse.Interfaces.Adapter;

namespace Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic
{
    public interface IAWLCodeGeneration
    {
        void Init(IServiceProvider serviceProvider);

        GenerateAWLCodeReturnValue GenerateAWLCode(
            IStation station,
            IRseSettingsProxy rseSettings);

        GenerateAWLCodeReturnValue GenerateAWLCode(
            IStation station,
            IRseSettingsProxy rseSettings,
            string debugInfoFileName);

    }
}
