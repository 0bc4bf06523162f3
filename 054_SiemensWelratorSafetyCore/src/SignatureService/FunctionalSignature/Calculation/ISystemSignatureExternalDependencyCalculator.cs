/*
 * Computes a uint external dependency signature for a plain source block. An optional
 * StringBuilder, null by default, can collect debug text during the calculation.
 */
using System.Text;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal interface ISystemSignatureExternalDependencyCalculator
    {
        /// <summary>
        /// GetExternalDependencySignature, Test: FSignatureNotWellDesignedUTest.CheckExternalDependencyChangeFor0160Project()
        /// </summary>
        uint Calculate(IFPlainSourceBlock plainSourceBlock, StringBuilder debugStringBuilder = null);
    }
}
