using System;
using System.Collections.Generic;

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.XRef;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.ContainerLogic;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Automation.XRef.Extensions;
using Siemens.Automation.XRef.Services;
using Siemens.Welrator.Lang.CrossReference.Services.IndexReference;
using Siemens.Welrator.Lang.CrossReference.Utilities;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.ContainerResolver
{
    /// <summary>
    /// Container resolver for Tag <br/>
    /// Refer to Siemens.Automation.XRefExtension.StandardExtensions.Container.StructuredContainerResolver.StructuredMemberContainerResolver
    /// </summary>
    [XRefObjectTypeMapping("ControllerTagsFolder", typeof(SPLXRefObjectType))]
    [BrowsableTypeMapping("Siemens.Automation.DomainServices.TagService.VirtualMemberTags.VirtualMemberTagBLObject")]
    [XRefOptimize(XRefOptimization.UnResolvedElement)]
    internal class TagMember_ContainerResolver : IContainerResolver, IParentResolver, IServiceProvider
    {
        private IContainerResolver m_Resolver;

        public TagMember_ContainerResolver()
        {
            this.m_Resolver = Automation.XRef.ExtensionContract.ContainerLogic.CommonContainerResolver.CreateStructuredResolver();
        }

        #region Implementation of IContainerResolver

        /// <summary>
        /// Method to get all child <see cref="Automation.Basics.Browsing.IBrowsable" /> objects of the provided <see cref="Automation.Basics.Browsing.IBrowsable" />.
        /// </summary>
        /// <param name="containerBrowsable">Browsable object whose children are fetched</param>
        /// <returns>Collection of <see cref="Automation.Basics.Browsing.IBrowsable" /> objects</returns>
        public IEnumerable<IBrowsable> GetElements(IBrowsable containerBrowsable)
        {
            return this.m_Resolver.GetElements(containerBrowsable);
        }

        #endregion Implementation of IContainerResolver

        #region Implementation of IServiceProvider

        /// <summary>
        /// Gets the service object of the specified type.
        /// </summary>
        /// <param name="serviceType">An object that specifies the type of service object to get.</param>
        /// <returns>
        /// A service object of type <paramref name="serviceType" />.
        ///             -or- 
        ///             null
        ///                  There is no service object of type <paramref name="serviceType" />.
        /// </returns>
        public object GetService(Type serviceType)
        {
            // Only IParentResolver is offered, and it is this same instance; every other service
            // type gets null.
            if (serviceType == typeof(IParentResolver))
            {
                return this;
            }

            return null;
        }

        #endregion Implementation of IServiceProvider

        #region Implementation of IParentResolver

        /// <summary>
        /// Method to get parent object for a given object based on its grouping definitions.
        /// </summary>
        /// <param name="element">Merged node for which parent has to be fetched.</param>
        /// <returns>Produces and returns parent object according to element passed. Returns <see langword="null"/>, otherwise</returns>
        public IXRefHierarchyObject GetParent(IXRefHierarchyObject element)
        {
            // Returns null when the element is null, has no index location data, or has no indices
            // to reduce.
            if (element is not null)
            {
                Services.LocationConverter.GetEncodedIndexInformationBinary(element, out uint[] targetLocationData);

                if (targetLocationData is not null &&
                   targetLocationData.Length > 0)
                {
                    // The filter data is decoded into one index array per location entry, so the
                    // location data length tells the converter how many entries to expect.
                    int[][] oldIndizes = IndexReferenceConverter.ToArray(element.GetFilterData(), targetLocationData.Length).GetIndices();

                    if (oldIndizes is not null &&
                        oldIndizes.Length > 0)
                    {
                        // Both arrays are passed by ref and reduced together to the parent member
                        // path, so the location data and the indices must stay the same length.
                        XRefParentMemberHelper.GetParentMemberPath(ref targetLocationData, ref oldIndizes);

                        return XRefParentMemberHelper.CreateHierarchyObject(element, targetLocationData, oldIndizes);
                    }
                }
            }

            return null;
        }

        #endregion Implementation of IParentResolver
    }
}
