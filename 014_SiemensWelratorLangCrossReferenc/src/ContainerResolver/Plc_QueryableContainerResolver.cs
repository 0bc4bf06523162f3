using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Data;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Meta.Extensions;
using Siemens.Automation.XRef;
using Siemens.Automation.Utilities;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.ContainerLogic;
using Siemens.Automation.XRef.Extensions;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.ContainerResolver
{
    #region Controller Container Resolver

    /// <summary>
    /// <see cref="IContainerResolver"/> implementation for the
    /// <see cref="Siemens.Automation.DomainModel.ControllerTargetData"/> type.
    /// </summary>
    /// <remarks>
    /// By this resolver we are defining the ContainerResolver for Controller,
    /// that goes to the search for all the items under the leaf A in the structure below
    /// Controller = root[A] --> Program blocks, System block etc
    /// </remarks>
    [XRefObjectTypeMapping("S7ControllerTarget", typeof(SPLXRefObjectType))]
    [BrowsableTypeMapping("Siemens.Automation.DomainModel.ControllerTargetData")]
    internal class Plc_QueryableContainerResolver : IQueryableContainerResolver, IContainerResolver
    {
        private readonly IContainerResolver m_Resolver;

        /// <summary>
        /// The generic resolver is built once per instance from the injected browser, and every
        /// GetElements call is delegated to it, so this class adds only the query object.
        /// </summary>
        public Plc_QueryableContainerResolver(IGenericBrowser genericBrowser)
        {
            this.m_Resolver = Siemens.Automation.XRef.ExtensionContract.ContainerLogic.CommonContainerResolver.CreateGenericResolver(genericBrowser);
        }

        #region Implementation of IContainerResolver

        /// <summary>
        /// Method to get all child <see cref="Siemens.Automation.Basics.Browsing.IBrowsable" /> objects of the provided <see cref="Siemens.Automation.Basics.Browsing.IBrowsable" />.
        /// </summary>
        /// <param name="containerBrowsable">Browsable object whose children are fetched</param>
        /// <returns>Collection of <see cref="Siemens.Automation.Basics.Browsing.IBrowsable" /> objects</returns>
        public IEnumerable<IBrowsable> GetElements(IBrowsable containerBrowsable)
        {
            return this.m_Resolver.GetElements(containerBrowsable);
        }

        #endregion

        /// <summary>
        /// Builds the cross-reference query root for a controller. Only the core object and the
        /// PlcTarget type are set; the parent is null and all four binary filters are empty, so the
        /// query covers the whole controller.
        /// </summary>
        public IXRefHierarchyObject GetQueryObject(IBrowsable browsable)
        {
            // A null browsable is rejected up front instead of being passed on to GetService.
            if (browsable == null)
            {
                throw new ArgumentNullException(nameof(browsable));
            }

            var coreObject = browsable.GetService<ICoreObject>();

            return new PlainHierarchyObject((XRefObjectType)SPLXRefObjectType.PlcTarget, coreObject, (ICoreObject)null, Binary.Empty, Binary.Empty, Binary.Empty, Binary.Empty);
        }
    }
    #endregion
}
