using System;
using System.Collections.Generic;
using OpcUa.Itf.Interfaces.ProductExtension;
using OpcUa.Itf.Interfaces.ProductExtension.Base;
using OpcUa.Itf.Interfaces.ProductExtension.Client;
using OpcUa.Itf.Interfaces.ProductExtension.Client.CompileExtension;
using OpcUa.Itf.Interfaces.ProductExtension.Client.ConsistencyCheckExtension;
using OpcUa.Itf.Interfaces.ProductExtension.Client.Download;
using OpcUa.Itf.Interfaces.ProductExtension.OpcProject;
using OpcUa.Itf.Interfaces.ProductExtension.Server.MappingExtension;
using OpcUa.Itf.Interfaces.ProductExtension.OpcProject.SemanticCheck;
using OpcUa.Itf.Interfaces.ProductExtension.Server;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using OpcUa.Itf.Interfaces.ProductExtension.Server.ConsistencyCheckExtension;
using OpcUa.Itf.Interfaces.UI;
using Siemens.Automation.Basics.Plugin;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.OpcUa.Client.Integration;
using Siemens.Welrator.Safety.OpcUa.Server.Integration;
using Siemens.Welrator.Safety.OpcUa.Server.SafetySpecificMapping;
using IClientBusinessLogicExtension = OpcUa.Itf.Interfaces.ProductExtension.Client.IClientBusinessLogicExtension;
using IClientListExtension = OpcUa.Itf.Interfaces.ProductExtension.Client.IClientListExtension;
using IOpcUaClientCompileExtension = OpcUa.Itf.Interfaces.ProductExtension.Client.IOpcUaClientCompileExtension;
using IOpcUaClientListTypeExtension = OpcUa.Itf.Interfaces.ProductExtension.Client.IOpcUaClientListTypeExtension;
using IOpcUaClientUiExtension = OpcUa.Itf.Interfaces.UI.IOpcUaClientUiExtension;

namespace Siemens.Welrator.Safety.OpcUa.Base.Integration
{


    /// <summary>
    ///     BaseProductExtension provides access to safety-related sub-functionality for the base product.
    /// </summary>
    internal class BaseProductExtension : AbstractDlc, IOpcProductExtension, IBaseProductExtension
    {
        /// <summary>
        /// Maps a requested interface type to a factory that receives the caller's input object.
        /// </summary>
        private Dictionary<Type, Func<object, object>> Table { get; set; } = new Dictionary<Type, Func<object, object>>();

        private BaseProductExtension() { }

        /// <inheritdoc />
        protected override void OnPostAttach()
        {
            // These type names are resolved at runtime; a renamed or moved class fails only when
            // it is first resolved.
            Register<IOpcServerExtension>("Siemens.Simatic.Safety.OpcUa.Server.Integration.OpcServerExtension");
            Register<IOpcUaServerUiExtension>("Siemens.Simatic.Safety.OpcUa.Server.UI.OpcUaServerUiExtension");
            Register<IServerBusinessLogicExtension>(
                "Siemens.Simatic.Safety.OpcUa.Server.ServerBusinessLogicExtension");
            Register<IOpcClientExtension>("Siemens.Simatic.Safety.OpcUa.Client.Integration.OpcClientExtension");
            Register<IClientListExtension>("Siemens.Simatic.Safety.OpcUa.Client.List.ClientListExtension");
            Register<IOpcUaClientUiExtension>("Siemens.Simatic.Safety.OpcUa.Client.UI.OpcUaClientUiExtension");
            Register<ISafetyDetector>("Siemens.Simatic.Safety.OpcUa.Base.Integration.SafetyDetector");
            Register<IProviderListEngine>("Siemens.Simatic.Safety.OpcUa.Client.List.ProviderListEngine");
            Register<IOpcUaConfigurationChangeExtension>(
                "Siemens.Simatic.Safety.OpcUa.Base.ChangeHandling.DeviceChangeHandler");
            Register<IMappingExtension>(
                "Siemens.Simatic.Safety.OpcUa.Server.SafetySpecificMapping.MappingExtension");
            Register<ILibrarySupportExtension>(
                "Siemens.Simatic.Safety.OpcUa.Base.MasterCopy.LibrarySupportExtension");
            // Every type the host may ask for via Get must be listed here; types absent from the
            // table yield null.
            Table.AddRange(
                new Dictionary<Type, Func<object, object>>
                {
                    {typeof(ISafetyDetector), GetSafetyDetector},
                    {typeof(IOpcUaConfigurationChangeExtension), GetChangeDetector},
                    {typeof(ILibrarySupportExtension), GetLibrarySupportExtension},
                    {typeof(IOpcUaServerCompileExtension), GetServerCompiler},
                    {typeof(IOpcUaServerConsistencyCheckExtension), GetServerChecker},
                    {typeof(IOpcUaServerUiExtension), GetServerUI},
                    {typeof(IServerBusinessLogicExtension), GetServerBL},
                    {typeof(IOpcMappingParser), GetMappingParser},
                    {typeof(IOpcMappingSerializer), GetMappingSerializer},
                    {typeof(IClientBusinessLogicExtension), GetClientBL},
                    {typeof(IClientListExtension), GetClientList},
                    {typeof(IOpcUaClientListTypeExtension), GetClientListType},
                    {typeof(IOpcUaClientCompileExtension), GetClientCompiler},
                    {typeof(IOpcUaClientUiExtension), GetClientUI},
                    {typeof(IProviderListEngine), GetProviderListEngine}
                });
        }

        /// <inheritdoc />
        public string ProductId => "OpcUaSafety";

        ///<inheritDoc />
        public object Get<T>(object input = null)
        {
            // Exact type match only: asking for a base or derived interface of a registered key
            // returns null.
            return Table.ContainsKey(typeof(T)) ? Table[typeof(T)].Invoke(input) : null;
        }

        #region Private members

        /// <summary>
        /// Resolved on each access rather than cached, so every call goes through the registry.
        /// </summary>
        private IOpcServerExtension ServerExtension => Resolve<IOpcServerExtension>();
        private IOpcUaServerUiExtension ServerUiExtension => Resolve<IOpcUaServerUiExtension>();
        private IServerBusinessLogicExtension ServerBusinessLogicExtension => Resolve<IServerBusinessLogicExtension>();
        private IOpcClientExtension ClientExtension => Resolve<IOpcClientExtension>();
        private IOpcUaClientUiExtension ClientUiExtension => Resolve<IOpcUaClientUiExtension>();
        private ISafetyDetector SafetyDetector => Resolve<ISafetyDetector>();
        private IProviderListEngine ProviderListEngine => Resolve<IProviderListEngine>();
        private IOpcUaConfigurationChangeExtension ConfigurationChangeExtension => Resolve<IOpcUaConfigurationChangeExtension>();
        private IClientListExtension ClientListExtension => Resolve<IClientListExtension>();
        private IMappingExtension MappingExtension => Resolve<IMappingExtension>();
        private ILibrarySupportExtension LibrarySupportExtension => Resolve<ILibrarySupportExtension>();
       
        private IOpcUaServerCompileExtension GetServerCompiler(object input)
        {
            // The input must be a string here; any other type throws InvalidCastException.
            return ServerExtension.GetCompileExtension((string) input);
        }

        private IOpcUaServerConsistencyCheckExtension GetServerChecker(object input)
        {
            return ServerExtension.GetConsistencyCheckExtension((string) input);
        }

        private IOpcUaServerUiExtension GetServerUI(object input)
        {
            return ServerUiExtension;
        }

        private IServerBusinessLogicExtension GetServerBL(object input)
        {
            return ServerBusinessLogicExtension;
        }

        private IOpcMappingParser GetMappingParser(object input)
        {
            return MappingExtension.GetMappingParser();
        }

        private IOpcMappingSerializer GetMappingSerializer(object input)
        {
            return MappingExtension.GetMappingSerializer();
        }

        private IClientBusinessLogicExtension GetClientBL(object input)
        {
            // Returns null if the resolved client extension does not implement
            // IClientBusinessLogicExtension.
            return ClientExtension as IClientBusinessLogicExtension;
        }

        private IClientListExtension GetClientList(object input)
        {
            return ClientListExtension;
        }

        private IOpcUaClientListTypeExtension GetClientListType(object input)
        {
            return ClientExtension.GetListTypeExtension<IOpcUaClientListTypeExtension>();
        }

        private IOpcUaClientCompileExtension GetClientCompiler(object input)
        {
            // The input must be an ICoreObject; its Id is passed on as a string key.
            return ClientExtension.GetCompileExtension<IOpcUaClientCompileExtension>(((ICoreObject) input).Id.ToString());
        }

        private IOpcUaClientUiExtension GetClientUI(object input)
        {
            return ClientUiExtension;
        }

        private ISafetyDetector GetSafetyDetector(object input)
        {
            return SafetyDetector;
        }

        private IProviderListEngine GetProviderListEngine(object input)
        {
            return ProviderListEngine;
        }

        private IOpcUaConfigurationChangeExtension GetChangeDetector(object input)
        {
            return ConfigurationChangeExtension;
        }
        private ILibrarySupportExtension GetLibrarySupportExtension(object input)
        {
            return LibrarySupportExtension;
        }

        #endregion
    }
}
