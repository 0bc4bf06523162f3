/*
 * Wraps one IOperandDescriptionData in a holder whose value cannot be null or be replaced.
 */
using System;

using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build
{
    internal class OperandDescriptonBuildData
    {
        /// <summary>
        /// The constructor is private, so CreateNew is the only way to build an instance, and
        /// passing null throws ArgumentNullException before any object is returned.
        /// </summary>
        private OperandDescriptonBuildData(IOperandDescriptionData operandDescriptionData)
        {
            OperandDescriptionData = operandDescriptionData ?? throw new ArgumentNullException(nameof(operandDescriptionData));
        }

        public IOperandDescriptionData OperandDescriptionData { get; }

        public static OperandDescriptonBuildData CreateNew(IOperandDescriptionData operandDescriptionData)
        {
            return new OperandDescriptonBuildData(operandDescriptionData);
        }
    }
}
