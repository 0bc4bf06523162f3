/*
 * Hands out failsafe signature calculators and related helpers from a factory backed by a service
 * container. Most creation methods resolve a sub-factory registered in RegisterServices and
 * forward their device, CPU, block or coded tree to it, adding a fixed Algorithm value for the FCC
 * variants. CreateOverallSignatureCalculator instead chooses a concrete calculator by whether the
 * CPU is an offline or online CPU and whether its type is classic or plus. One overall signature
 * calculator manager is created lazily with this factory as its source and is disposed together
 * with the factory.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FccSignature;
using Siemens.Welrator.Safety.Core.SignatureService.OverallSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.GenerationHardwareBlockSignature;
using Siemens.Welrator.Safety.Core.SignatureService.InterfaceSignature;
using Siemens.Welrator.Safety.Core.SignatureService.CrcSignature;
using Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.CRC;
using ICpuBase = Siemens.Welrator.Safety.Interface.FOM.ICpuBase;
using IFailsafeSignatureService = Siemens.Welrator.Safety.Interface.SignatureService.IFailsafeSignatureService;
using IUnspecificOnlineCpu = Siemens.Welrator.Safety.Interface.FOM.IUnspecificOnlineCpu;
using IFBlock = Siemens.Welrator.Safety.Interface.FOM.IFBlock;
using IOverallSignatureCalculatorManager = Siemens.Welrator.Safety.Core.SignatureService.OverallSignature.IOverallSignatureCalculatorManager;

namespace Siemens.Welrator.Safety.Core.SignatureService
{
    internal class FailsafeSignatureServiceFactory : AbstractFactory, IFailsafeSignatureServiceFactory, IDisposable
    {
        /// <summary>
        /// Guards Dispose so that the manager is disposed at most once, however often Dispose is
        /// called.
        /// </summary>
        private bool m_Disposed;

        /// <summary>
        /// Stays null until GetOverallSignatureCalculatorManager is first called, and Dispose
        /// tolerates that null.
        /// </summary>
        private IOverallSignatureCalculatorManager m_OverallSignatureCalculatorManager;

        public FailsafeSignatureServiceFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {}

        /// <summary>
        /// Registers the services resolved below. The consistency check, online and
        /// developer-setting services come from Dlcs entries, while the calculator sub-factories
        /// are registered as interface and implementation type pairs.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<IConsistencyCheckService>(Dlcs.ConsistencyCheckService);
            Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
            Register<IFunctionalSignatureFactory, FunctionalSignatureFactory>();
            Register<IFccCalculatorFactory, FccCalculatorFactory>();
            Register<IShsCalculatorFactory, ShsCalculatorFactory>();
            Register<ICrcCalculatorFactory, CrcCalculatorFactory>();
            Register<IInterfaceChecksumCalculatorFactory, InterfaceChecksumCalculatorFactory>();

            Register<IFailsafeDevSetting>( Dlcs.DevSettingDispatch );
        }

        /// <summary>
        /// The six FCC methods share one sub-factory and differ only in the Algorithm they pass.
        /// The first four take a programmable device, and the compensation and value variants take
        /// a CPU.
        /// </summary>
        public ISignatureCalculator CreateFccActualCalculator(IProgrammableDevice device)
        {
            return Resolve<IFccCalculatorFactory>().CreateCalculator(device, Algorithm.FccActual);
        }

        public ISignatureCalculator CreateFccConfigSoftwareCalculator(IProgrammableDevice device)
        {
            return Resolve<IFccCalculatorFactory>().CreateCalculator(device, Algorithm.FccConfigSoftware);
        }

        public ISignatureCalculator CreateFccConfigHardwareCalculator(IProgrammableDevice device)
        {
            return Resolve<IFccCalculatorFactory>().CreateCalculator(device, Algorithm.FccConfigHardware);
        }
        public ISignatureCalculator CreateFccSwPartCalculator(IProgrammableDevice device)
        {
            return Resolve<IFccCalculatorFactory>().CreateCalculator(device, Algorithm.FccSwPart);
        }

        public ISignatureCalculator CreateFccCompensationCalculator(ICpuBase cpu)
        {
            return Resolve<IFccCalculatorFactory>().CreateCalculator(cpu, Algorithm.FccCompensation);
        }

        public ISignatureCalculator CreateFccValueCalculator(ICpuBase cpu)
        {
            return Resolve<IFccCalculatorFactory>().CreateCalculator(cpu, Algorithm.FccValue);
        }

        /// <summary>
        /// The coded tree passed here is what ShsModule later uses to reach the value databases of
        /// the F_REC and F_SEND instances.
        /// </summary>
        public ISignatureCalculator CreateSafetyHardwareSignatureCalculator(Siemens.Welrator.Safety.Interface.Trees.Coded.ICodedTree codedTree)
        {
            return Resolve<IShsCalculatorFactory>().CreateShsCalculator(codedTree);
        }

        public ISignatureCalculator CreateCrcCalculator(IFBlock block)
        {
            return Resolve<ICrcCalculatorFactory>().CreateCrcCalculator(block);
        }

        /// <summary>
        /// The choice works as follows. An offline classic CPU gets
        /// OfflineOverallSignatureCalculator. An offline plus CPU gets the plain functional
        /// signature calculator when the developer setting is active, and otherwise a caching
        /// wrapper around it. An online classic CPU gets OnlineOverallSignatureCalculator, and an
        /// online plus CPU gets PlusOnlineOverallSignatureCalculator. Any other combination throws
        /// InvalidOperationException.
        /// </summary>
        public ISignatureCalculator CreateOverallSignatureCalculator(ICpuBase cpu)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException( "cpu" );
            }

            ITypeInformation typeInformation = cpu.TypeInformation;

            // The offline test comes first, so an IFCpu whose type is neither classic nor plus
            // still falls through to the online test rather than failing here.
            var offlineCpu = cpu as IFCpu;
            if (offlineCpu != null)
            {
                if (typeInformation.IsClassic)
                {
                    return new OfflineOverallSignatureCalculator();
                }

                if (typeInformation.IsPlus)
                {
                    var functionalSignatureCalculator = Resolve<IFunctionalSignatureFactory >().CreatePlainFunctionalSignatureCalculator();

					// When the developer setting is active, the caching wrapper and its
					// consistency check are bypassed and the raw functional signature calculator
					// is returned.
					if (Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.UseOfflineMethodForPlusOverallSignature))
					{
						return functionalSignatureCalculator;
					}

                    return new CachingOverallSignatureCalculator(offlineCpu,
                                           functionalSignatureCalculator,
                                           Resolve<IConsistencyCheckService>());
                }
            }

            var onlineCpu = cpu as IUnspecificOnlineCpu;
            if (onlineCpu != null)
            {
                if (typeInformation.IsClassic)
                {
                    return new OnlineOverallSignatureCalculator(Resolve<IFOnlineDlc>());
                }

                if (typeInformation.IsPlus)
                {
                    return new PlusOnlineOverallSignatureCalculator(Resolve<IFOnlineDlc>(), onlineCpu);
                }
            }

            // Reached for a CPU that is neither IFCpu nor IUnspecificOnlineCpu, or whose type
            // information is neither classic nor plus.
            throw new InvalidOperationException("wrong cpu");
        }

        /// <summary>
        /// Creates one manager per factory on first use and returns that same instance on every
        /// later call; the manager is given this factory.
        /// </summary>
        public IOverallSignatureCalculatorManager GetOverallSignatureCalculatorManager()
        {
            if ( m_OverallSignatureCalculatorManager == null )
            {
                m_OverallSignatureCalculatorManager = new OverallSignatureCalculatorManager( this );
            }

            return m_OverallSignatureCalculatorManager;
        }

        /// <summary>
        /// Unlike the manager, a new handler is created on every call, and so is the generation
        /// hardware calculator below.
        /// </summary>
        public IOverallSignatureHandler CreateOverallSignatureHandler()
        {
            return new OverallSignatureHandler( );
        }

        public IGenerationHardwareSignatureForFIOStatusCalculator GenerationHardwareSignatureForFIOStatusCalculator()
        {
            return new GenerationHardwareSignatureForFIOStatusCalculator();
        }

        public ISignatureCalculator CreateBlockInterfaceChecksumCalculator(IFBlock block)
        {
            return Resolve<IInterfaceChecksumCalculatorFactory>().CreateBlockInterfaceChecksumCalculator(block);
        }

        /// <summary>
        /// Only the first call disposes the manager, and a factory whose manager was never
        /// requested has nothing to release.
        /// </summary>
        public void Dispose()
        {
            if ( m_Disposed )
            {
                return;
            }

            m_Disposed = true;

            m_OverallSignatureCalculatorManager?.Dispose();
        }
    }
}
