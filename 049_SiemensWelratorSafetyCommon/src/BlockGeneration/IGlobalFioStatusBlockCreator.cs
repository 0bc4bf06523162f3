/*
 * Contract for a creator that builds a global F-I/O status block from its preset inputs.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
    internal interface IGlobalFioStatusBlockCreator
    {
        IGlobalFIOStatusBlock CreateGlobalFioStatusBlock();
    }
}
