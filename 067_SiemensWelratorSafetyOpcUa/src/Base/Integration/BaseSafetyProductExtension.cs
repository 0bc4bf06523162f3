using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.BlocksFinder;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.OpcUa.Base.ChangeHandling;
using Siemens.Welrator.Safety.OpcUa.Base.Compile;
using Siemens.Welrator.Safety.OpcUa.Base.Download;
using Siemens.Welrator.Safety.OpcUa.Base.Printing;
using Siemens.Welrator.Safety.OpcUa.Client.Integration;
using Siemens.Welrator.Safety.OpcUa.Server.Compile;
using Siemens.Welrator.Safety.OpcUa.Server.Integration;
using Siemens.Welrator.Safety.Tia.LoadService;
using IClientExtension = Siemens.Welrator.Safety.OpcUa.Base.Integration.IClientExtension;
using IServerExtension = Siemens.Welrator.Safety.OpcUa.Base.Integration.IServerExtension;

namespace Siemens.Welrator.Safety.OpcUa.Base.Integration
{
    /// <summary>
    /// Safety extension class for the OPC UA Safety base feature.
    /// </summary>
    public class BaseSafetyProductExtension: AbstractDlc, ISafetyProductExtension
    {
        /// <summary>
        /// Factories take no input; Get ignores its input argument.
        /// </summary>
        private Dictionary<Type, Func<object>> Table { get; } = new Dictionary<Type, Func<object>>();

        private BaseSafetyProductExtension()
        {
        }

        /// <inheritdoc />
        protected override void OnPostAttach()
        {
            // Registration by type name; the classes are created when first resolved.
            Register<ISafetyPrintingExtension>(
                "Siemens.Simatic.Safety.OpcUa.Base.Printing.PrintingExtension");
            Register<ISafetyWipeExtension>(
                "Siemens.Simatic.Safety.OpcUa.Base.ChangeHandling.FWipeExtension");
            Register<ISafetyDownloadExtension>(
                "Siemens.Simatic.Safety.OpcUa.Base.Download.DownloadExtension");
            Register<IDslExtension>(
                "Siemens.Simatic.Safety.OpcUa.Base.Compile.BaseDslExtension");
            Register<IClientExtension>("Siemens.Simatic.Safety.OpcUa.Client.Integration.ClientExtension");
            Register<IServerExtension>("Siemens.Simatic.Safety.OpcUa.Server.Integration.ServerExtension");
            Register<ISemanticCheckExtension>(
                "Siemens.Simatic.Safety.OpcUa.Base.Compile.SemanticCheckExtension");
            Register<IPreCompileCheckExtension>(
                "Siemens.Simatic.Safety.OpcUa.Base.Compile.PreCompileCheckExtension");
            Register<IPreDownloadCheckExtension>(
                "Siemens.Simatic.Safety.OpcUa.Base.Download.PreDownloadCheckExtension");
            Register<IPlainBlocksToCreateCodedsFinderExtension>(
                "Siemens.Simatic.Safety.OpcUa.Server.Compile.PlainBlocksToCreateCodedsFinderUpcUa");
            // Several values are sequences gathered from the client, server and base parts rather
            // than single extensions.
            Table.AddRange(
                new Dictionary<Type, Func<object>>
                {
                    { typeof(ISafetyCompilerExtension), GetCompilers},
                    { typeof(ISafetyCoreExtension), GetCores },
                    { typeof(IDslExtension), GetDsls },
                    { typeof(ISafetyPrintingExtension), GetPrinting },
                    { typeof(ISafetyWipeExtension), GetFWipe },
                    { typeof(ISafetyDownloadExtension), GetDownload},
                     { typeof(ISemanticCheckExtension), GetSemanticCheck},
                     { typeof(IPreCompileCheckExtension), GetPreCheck},
                     { typeof(IPreDownloadCheckExtension), GetPreDownloadCheck},
                     { typeof(IPlainBlocksToCreateCodedsFinderExtension), GetBlockFinder}
                }
            );
        }

        private IClientExtension ClientExtension => Resolve<IClientExtension>();
        private IServerExtension ServerExtension => Resolve<IServerExtension>();

        private ISafetyPrintingExtension GetPrinting()
        {
            return Resolve<ISafetyPrintingExtension>();
        }

        private ISafetyWipeExtension GetFWipe()
        {
            return Resolve<ISafetyWipeExtension>();
        }

        private ISafetyDownloadExtension GetDownload()
        {
            return Resolve<ISafetyDownloadExtension>();
        }

        private IDslExtension GetDsl()
        {
            return Resolve<IDslExtension>();
        }

        private ISemanticCheckExtension GetSemanticCheck()
        {
            return Resolve<ISemanticCheckExtension>();
        }
        private IPreCompileCheckExtension GetPreCheck()
        {
            return Resolve<IPreCompileCheckExtension>();
        }

        private IPreDownloadCheckExtension GetPreDownloadCheck()
        {
            return Resolve<IPreDownloadCheckExtension>();
        }

        /// <summary>
        /// Wrapped in a sequence so it has the same shape as the other multi-part entries.
        /// </summary>
        private IEnumerable<ISafetyExtension> GetBlockFinder()
        {
            yield return Resolve<IPlainBlocksToCreateCodedsFinderExtension>();
        }

        ///<inheritDoc />
        public object Get<T>(object input = null) where T : class, ISafetyExtension
        {
            // Picks the first key assignable to T, so the order of dictionary keys decides the
            // result when several keys match T.
            var key = Table.Keys.FirstOrDefault(k => typeof(T).IsAssignableFrom(k));

            // Unknown types yield null rather than throwing.
            return key == null ? null : Table[key].Invoke();
        }

        /// <summary>
        /// Lazy iterator: client and server extensions are resolved only when the caller
        /// enumerates.
        /// </summary>
        private IEnumerable<ISafetyExtension> GetCompilers()
        {
            yield return ClientExtension.GetCompiler();
            yield return ServerExtension.GetCompiler();
        }

        private IEnumerable<ISafetyExtension> GetDsls()
        {
            // The base DSL comes first, ahead of the client and server DSLs.
            yield return GetDsl();
            yield return ClientExtension.GetDsl();
            yield return ServerExtension.GetDsl();
        }

        private IEnumerable<ISafetyExtension> GetCores()
        {
            yield return ClientExtension.GetCore();
            yield return ServerExtension.GetCore();
        }
    }
}
