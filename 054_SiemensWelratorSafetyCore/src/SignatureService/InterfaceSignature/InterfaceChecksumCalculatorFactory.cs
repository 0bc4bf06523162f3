/*
 * Chooses the interface checksum variant for a block from its CPU's type information. Classic CPUs
 * get the calculator that includes addresses, and every other CPU gets the plus calculator. A new
 * calculator instance is returned on each call.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Core.SignatureService.InterfaceSignature
{
    internal class InterfaceChecksumCalculatorFactory : AbstractFactory, IInterfaceChecksumCalculatorFactory
    {
        public InterfaceChecksumCalculatorFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        public ISignatureCalculator CreateBlockInterfaceChecksumCalculator(IFBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            if (block.FCpu.TypeInformation.IsClassic)
            {
                return new BlockInterfaceChecksumClassicCalculator();
            }

            return new BlockInterfaceChecksumPlusCalculator();
        }

        /// <summary>
        /// The factory registers nothing with the container and only creates calculators directly.
        /// </summary>
        protected override void RegisterServices()
        {
        }
    }
}
