/*
 * Exposes a technology objects folder to cross-reference by handing both child listing and
 * query-object creation to one target-folder content provider. The provider is built in the
 * constructor for the PlcTechnologyObjectsFolder object type and held for the resolver's lifetime,
 * so the two interface methods always agree on the same source.
 */
using System.Collections.Generic;

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.XRef;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.ContainerLogic;
using Siemens.Welrator.Lang.CrossReference.Services.ReferencedObjectAccess.ObjectSelector;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.ContainerResolver
{
    [XRefObjectTypeMapping("TechnologyObjectsFolder", typeof(SPLXRefObjectType))]
    [BrowsableTypeMapping("Siemens.Automation.DomainModel.FolderData.TechnologicalParamFolder")]
    internal class TechnologyObjectsFolder_QueryableContainerResolver : IQueryableContainerResolver, IContainerResolver
    {
        private IQueryableContainerResolver m_Resolver;

        public TechnologyObjectsFolder_QueryableContainerResolver()
        {
            this.m_Resolver = Automation.XRef.ExtensionContract.ContainerLogic.CommonQueryableContainerResolver.CreateTargetFolderContentProvider(SPLXRefObjectType.PlcTechnologyObjectsFolder);
        }

        #region Implementation of IContainerResolver

        /// <summary>
        /// Method to get all child <see cref="Automation.Basics.Browsing.IBrowsable" /> objects of the provided <see cref="Automation.Basics.Browsing.IBrowsable" />.
        /// </summary>
        /// <param name="containerBrowsable">Browsable object whose children are fetched</param>
        /// <returns>Collection of <see cref="Automation.Basics.Browsing.IBrowsable" /> objects</returns>
        public IEnumerable<IBrowsable> GetElements(IBrowsable containerBrowsable)
        {
            // The field is declared as the queryable interface, so the cast picks its
            // IContainerResolver GetElements for listing children.
            return ((IContainerResolver)this.m_Resolver).GetElements(containerBrowsable);
        }
        #endregion

        public IXRefHierarchyObject GetQueryObject(IBrowsable browsable)
        {
            // No null check is done here; handling of a null browsable is left entirely to the
            // provider.
            return m_Resolver.GetQueryObject(browsable);
        }
    }
}
