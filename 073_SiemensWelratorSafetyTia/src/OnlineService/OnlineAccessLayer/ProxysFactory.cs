/*
 * Chooses and builds failsafe connection proxies and block access proxies from the kind of
 * connection or CPU passed in, drawing collaborators from a service container.
 * TryCreateFConnectionAccessProxy picks among OmspConnection, OamConnection, SdCardConnection and
 * EpromS7DriveConnection. The block methods pick PLC access or card access depending on whether a
 * connection is present. Most private properties call Resolve on every read, and
 * CreateOnlineConverterFactory builds a new OnlineEsVersionHandling each time. CardReaderService
 * is the one stored value: TryCreateFConnectionAccessProxy sets it, and the SD-card branch of
 * CreateFOnlineBlockAccessPlus reads it, so that branch relies on a prior call.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Cards;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;
using Siemens.Automation.ObjectFrame;
using ICardReader = global::Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores.ICardReader;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer
{
    internal class ProxysFactory : AbstractFactory, IProxysFactory
    {
        private IFailsafeBlockIdentityStorage BlockIdentityStorage { get { return Resolve<IFailsafeBlockIdentityStorage>(); } }

        private IOnlineServiceBlFactory OnlineServiceBlFactory => Resolve<IOnlineServiceBlFactory>();
        private OnlineEsVersionHandling CreateOnlineConverterFactory => new OnlineEsVersionHandling(OnlineServiceBlFactory);
        private IBlockFactory BlockFactory { get { return Resolve<IBlockFactory>(); } }
        private IFailsafeObjectFactory FailsafeObjectFactory { get { return Resolve<IFailsafeObjectFactory>(); } }

        private ICardReaderService CardReaderService { get; set; }
        private IOnlineOperandFactory OnlineOperandFactory { get { return Resolve<IOnlineOperandFactory>(); } }

        public ProxysFactory(Interface.ServiceContainer.IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        /// <summary>
        /// Each service interface is registered either under a name (a Dlcs constant or a literal
        /// string) or mapped to a concrete implementation type.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<IFailsafeBlockIdentityStorage>(Dlcs.FailsafeBlockIdentityStorage);
            Register<ICardReaderService>(Dlcs.CardReaderService);
            Register<IFailsafeReleaseManagementService>(Dlcs.FailsafeReleaseManagementService);
            Register<IConnectionService>("Siemens.Automation.DomainServices.ConnectionService");
            
            Register<IOmspConnectionHandler>(Dlcs.OmspConnectionHandler);
            Register<IOnlineServiceBlFactory, OnlineServiceBlFactory>();
            Register<IBlockFactory, BlockFactory>();

            Register<IOnlineOperandFactory, OnlineOperandFactory>();
            Register<ISynchronizeInvoke>(Dlcs.ThreadSynchronizer);
            Register<IPasswordManager>(Dlcs.PasswordManager);
        }

        /// <summary>
        /// Returns false, with the proxy null, only when there is no connection and onlineCpuFunc
        /// returns null. Every other path that does not throw assigns a proxy and returns true.
        /// </summary>
        public bool TryCreateFConnectionAccessProxy(IConnection connection, Func<IProgrammableDevice> onlineCpuFunc, Func<IUnspecificCpu> offlineCpuFunc, IProxysFactory proxysFactory, out IFConnectionAccessProxy fConnectionAccessProxy)
        {
            // Stored because CreateFOnlineBlockAccessPlus reads it later for SD-card blocks.
            CardReaderService = Resolve<ICardReaderService>();
            fConnectionAccessProxy = null;
            if (connection != null)
            {
                // An OMS connection gets the OMS+ proxy; any other connection type gets
                // OamConnection.
                if (connection is IOMSConnection)
                {
                    // The service lookups are passed as method groups, so resolution happens only
                    // when the connection invokes them. The order of the connection service and
                    // release management delegates differs between the constructors used in this
                    // method.
                    fConnectionAccessProxy = new OmspConnection(connection, onlineCpuFunc, offlineCpuFunc, proxysFactory, BlockFactory, Resolve<IConnectionService>, OnlineServiceBlFactory, Resolve<IFailsafeReleaseManagementService>,
                        CreateOnlineConverterFactory, Resolve<ISynchronizeInvoke>(), Resolve<IPasswordManager>(), Resolve<IOmspConnectionHandler>);
                }
                else
                {
                    fConnectionAccessProxy = new OamConnection(connection, onlineCpuFunc, offlineCpuFunc, proxysFactory, OnlineOperandFactory, BlockFactory, Resolve<IFailsafeReleaseManagementService>, Resolve<IConnectionService>, OnlineServiceBlFactory);
                }
            }
            else
            {
                // Without a connection, the online CPU decides the proxy type; onlineCpuFunc is
                // called exactly once here.
                var cpu = onlineCpuFunc();
                if (cpu != null)
                {
                    if (cpu is ICardReader)
                    {
                        Automation.DomainServices.ICardReaderSlotInfo cardInfo;
                        try
                        {
                            cardInfo = CardReaderService.GetSlotInfo(cpu.ExtractEncapsulatedCoreObject());
                        }
                        catch (ArgumentException)
                        {
                            throw new Interface.Exceptions.FOnlineConnectionException("No card reader connection.");
                        }

                        // A card with an OMS file system is read as an SD card through a new OMS
                        // online source; any other file system type uses the S7 drive connection.
                        if (cardInfo.FileSystemType == EpromFileSystemType.Oms)
                        {
                            fConnectionAccessProxy = new SdCardConnection(null, onlineCpuFunc, offlineCpuFunc, CardReaderService, proxysFactory, BlockFactory,
                                Resolve<IConnectionService>,
                                Resolve<IFailsafeReleaseManagementService>,
                                OnlineServiceBlFactory.CreateOmsOnlineSource());
                        }
                        else
                        {
                            fConnectionAccessProxy = new EpromS7DriveConnection(null, onlineCpuFunc, offlineCpuFunc, CardReaderService, proxysFactory, BlockFactory, Resolve<IFailsafeReleaseManagementService>, Resolve<IConnectionService>, OnlineOperandFactory);
                        }
                    }
                    else if (((IUnspecificOnlineCpu)cpu).TypeInformation.IsPlus)
                    {
                        fConnectionAccessProxy = new OmspConnection(null, onlineCpuFunc, offlineCpuFunc, proxysFactory, BlockFactory, Resolve<IConnectionService>, OnlineServiceBlFactory, Resolve<IFailsafeReleaseManagementService>, CreateOnlineConverterFactory,
                            Resolve<ISynchronizeInvoke>(), Resolve<IPasswordManager>(), Resolve<IOmspConnectionHandler>);
                    }
                    else
                    {
                        fConnectionAccessProxy = new OamConnection(null, onlineCpuFunc, offlineCpuFunc, proxysFactory, OnlineOperandFactory, BlockFactory, Resolve<IFailsafeReleaseManagementService>, Resolve<IConnectionService>, OnlineServiceBlFactory);
                    }

                    return true;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Throws for a null device. With a connection, the block is accessed on the PLC; without
        /// one, it is accessed through the card reader service stored by
        /// TryCreateFConnectionAccessProxy.
        /// </summary>
        public IFOnlineAccessProxy CreateFOnlineBlockAccessPlus(IConnection connection, Automation.OMSPlus.Managed.Object proxyBlock,
            IProgrammableDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }
            if (connection != null)
            {
                // Each call creates a fresh ES version access, a legitimation service for the
                // device and a converter factory.
                return new OmsObjectAccessPlc(connection, device, proxyBlock, CreateEsVersionAccess(), BlockIdentityStorage, OnlineServiceBlFactory.CreateOmsLegitimationService(device), CreateOnlineConverterFactory, Resolve<IFailsafeReleaseManagementService>());
            }
            return new OmsObjectAccessSdCard(proxyBlock, CreateEsVersionAccess(), BlockIdentityStorage, CardReaderService, device, OnlineServiceBlFactory.CreateOmsLegitimationService(device), CreateOnlineConverterFactory, Resolve<IFailsafeReleaseManagementService>());
        }

        /// <summary>
        /// A non-null S7 connection selects PLC access. Otherwise OamBlockAccessMmc reads the block
        /// from epromS7BlocksDrive and onlineOperandFactory goes unused; device is only checked for
        /// null.
        /// </summary>
        public IFOnlineAccessProxy CreateFOnlineBlockAccessClassic(global::Siemens.Automation.OnlineAccess.OnlineInterface.IOamBlock oamBlock, ISPS7Connection sps7Connection, IEpromS7BlocksDrive epromS7BlocksDrive,
            IOnlineOperandFactory onlineOperandFactory,
            IProgrammableDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }
            if (sps7Connection != null)
            {
                return new OamBlockAccessPlc(oamBlock, sps7Connection, Resolve<IFailsafeObjectFactory>(), onlineOperandFactory);
            }
            return new OamBlockAccessMmc(oamBlock, epromS7BlocksDrive);
        }

        /// <summary>
        /// Create an ES version access.
        /// </summary>
        public IEsVersionAccess CreateEsVersionAccess()
        {
            return new EsVersionAccess();
        }

        /// <summary>
        /// Builds its EsVersionAccess directly, which gives the same result as
        /// CreateEsVersionAccess, together with a new converter factory.
        /// </summary>
        public IDirectSplHookOmsAccess GetDirectSplHookOmsAccess(IOMSConnection omsConnection)
        {
            return new DirectSplHookOmsAccess(new EsVersionAccess(), CreateOnlineConverterFactory, omsConnection);
        }
    }
}
