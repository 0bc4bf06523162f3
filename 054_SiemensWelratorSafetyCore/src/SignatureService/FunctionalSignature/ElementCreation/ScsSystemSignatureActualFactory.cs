/*
 * Assembles the objects that determine the actual system signature. RegisterServices binds the
 * know-how factory, the dev setting, the product extender and the core extension, and the Resolve
 * calls below depend on those bindings. CreateDetermination validates its inputs, builds a parser
 * factory and a structure builder factory, each with its own list of plugins, and passes them with
 * the container element and the coded tree to ScsSystemSignatureActualDetermination. The plugins
 * come from the core extension plus any extensions the product extender supplies, keeping only
 * those that offer a functional signature plugin.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    /// <summary>
    /// Factory which provides the <see cref="IScsSystemSignatureActualFactory"/>.
    /// </summary>
    internal class ScsSystemSignatureActualFactory : AbstractFactory, IScsSystemSignatureActualFactory
    {
        /// <summary>
        /// Factory for creation <see cref="IScsSystemSignatureActualFactory"/>.
        /// </summary>
        /// <param name="serviceContainer">
        /// Service container implementation as one of the IServiceContainer services.
        /// </param>
        public ScsSystemSignatureActualFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
            // The base constructor has already run with this argument by the time this check
            // throws.
            if (serviceContainer == null)
            {
                throw new ArgumentNullException(nameof(serviceContainer));
            }
        }

        /// <summary>
        /// Registration of all factory services.
        /// </summary>
        protected override void RegisterServices()
        {
            // Three interfaces are bound to named entries and the extension interface is bound to
            // a concrete type. GetPlugins and CreateStructureParserFactory resolve all four of
            // them.
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            Register<IProductExtender>("Siemens.Welrator.Safety.Common.ProductExtender");

            Register<ISafetyCoreExtension, CoreModuleExtension>();
        }

        /// <summary>
        /// Creates the functional signature determination.
        /// </summary>
        /// <param name="functionalElementFactory">Factory for creation of <see cref="IFunctionalSignatureElement"/>.</param>
        /// <param name="containerFunctionalElement">Instance of <see cref="IContainerFunctionalElement"/>.</param>
        /// <param name="codedTree">Instance of <see cref="ICodedTree"/>.</param>
        /// <param name="fSignatureFactory">Factory for creation of <see cref="IFSignatureExpression"/> and <see cref="IFSignature"/>.</param>
        /// <returns>
        /// Implementation of <see cref="IScsSystemSignatureActualDetermination"/>.
        /// </returns>
        public IScsSystemSignatureActualDetermination CreateDetermination(IFunctionalElementFactory functionalElementFactory, IContainerFunctionalElement containerFunctionalElement, ICodedTree codedTree, IFSignatureFactory fSignatureFactory)
        {
            // All four arguments are checked before anything is resolved or built, so a null
            // argument throws without side effects in this method.
            if (functionalElementFactory == null)
            {
                throw new ArgumentNullException(nameof(functionalElementFactory));
            }

            if (containerFunctionalElement == null)
            {
                throw new ArgumentNullException(nameof(containerFunctionalElement));
            }

            if (codedTree == null)
            {
                throw new ArgumentNullException(nameof(codedTree));
            }

            if (fSignatureFactory == null)
            {
                throw new ArgumentNullException(nameof(fSignatureFactory));
            }

            // This call checks codedTree again and gathers plugins itself. Together with the next
            // line, plugins are collected twice per determination, and the parser and builder
            // factories each get a separate list.
            var parserFactory = CreateStructureParserFactory(codedTree);
            var plugins = GetPlugins();

            // A new calculation factory is created for each determination and used only by the
            // structure builder factory.
            var calculationFactory = new SystemCodeElementCalculationFactory();
            var structureBuilderFactory = new SystemCodeStructureBuilderFactory(calculationFactory, functionalElementFactory, Resolve<IFailsafeDevSetting>(), fSignatureFactory, plugins);
            return new ScsSystemSignatureActualDetermination(containerFunctionalElement, codedTree, parserFactory, structureBuilderFactory);
        }

        /// <summary>
        /// Creates the structure parser factory.
        /// </summary>
        /// <param name="codedTree">The coded tree.</param>
        /// <returns>The instance of <see cref="ISystemCodeStructureParserFactory"/>.</returns>
        /// <exception cref="System.ArgumentNullException">codedTree</exception>
        public ISystemCodeStructureParserFactory CreateStructureParserFactory(ICodedTree codedTree)
        {
            if (codedTree == null)
            {
                throw new ArgumentNullException(nameof(codedTree));
            }

            // Only the LibraryKnowHowPlus of the resolved know-how factory is passed on to the
            // parser factory.
            IFailsafeKnowHowFactory knowHowFactory = Resolve<IFailsafeKnowHowFactory>();

            return new SystemCodeStructureParserFactory(codedTree, knowHowFactory.LibraryKnowHowPlus, GetPlugins());
        }

        private List<IFunctionalSignatureExtensionPlugin> GetPlugins()
        {
            // Repeat with a count of 1 wraps the single core extension in a sequence so it can be
            // concatenated, and it always comes first in the resulting order.
            var standardExtension = Enumerable.Repeat(Resolve<ISafetyCoreExtension>(), 1);
            var productExtender = Resolve<IProductExtender>();
            // The product extender may return any number of further extensions of the same
            // interface.
            var productExtension = productExtender.Get<ISafetyCoreExtension>();
            // Extensions without a functional signature plugin are dropped, so the list may be
            // empty. ToList evaluates the filter once, so callers get a fixed snapshot.
            return standardExtension.Concat(productExtension).Where(x => x.HasFunctionalSignatureExtensionPlugin).Select(x => x.FunctionalSignatureExtensionPlugin).ToList();
        }
    }
}
