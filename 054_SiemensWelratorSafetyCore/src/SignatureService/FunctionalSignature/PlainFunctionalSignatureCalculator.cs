/*
 * Computes a CPU's functional overall signature. It has the factory create a plain functional
 * signature for that CPU, asks it for all signatures and disposes it afterwards. Both Calculate
 * overloads end in CalculateFunctionalSignatures, which accepts only CPU objects.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature {
    class PlainFunctionalSignatureCalculator : IPlainFunctionalSignatureCalculator {
        private IFunctionalSignatureFactory FunctionalSignatureFactory { get; }

        public PlainFunctionalSignatureCalculator(IFunctionalSignatureFactory functionalSignatureFactory) {
            this.FunctionalSignatureFactory = functionalSignatureFactory ?? throw new ArgumentNullException(nameof(functionalSignatureFactory));
        }
        public uint Calculate(IFObject fObject, bool useCachingIfPossible = true) {
            return this.Calculate(fObject, null, useCachingIfPossible);
        }

        public uint Calculate(IFObject fObject, IFailsafeConnection connection, bool useCachingIfPossible = true) {
            return this.CalculateFunctionalSignatures(fObject).FunctionalOverallSignature;
        }

        /// <summary>
        /// Any object that is not an IFCpu is rejected with an ArgumentException. This includes
        /// null, because the as cast then yields null.
        /// </summary>
        public IFunctionalSignatures CalculateFunctionalSignatures(IFObject fObject) {
            IFCpu cpu = fObject as IFCpu;
            if (cpu == null) {
                throw new ArgumentException("Plain functional signature will only be calculatable on a cpu base !");
            }
            // The using block disposes the created instance as soon as the result is taken, so
            // each call builds and releases its own signature calculation state.
            using (var pfs = this.FunctionalSignatureFactory.CreatePlainFunctionalSignature(cpu, null)) {
                return pfs.CalculateAllSignatures();
            }
        }
    }
}
