/*
 * Answers browsing requests made on a version core object by forwarding requests for one relation
 * name to the browsable extender of that version's visible part. Any other relation name, or a
 * missing visible part, service provider or extender, yields null.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Automation.Basics.Browsing;
    using Automation.ObjectFrame;

    internal class UserDataTypeVersionBrowsableExtender : IBrowsableExtender
    {
        private ICoreObject m_CoreObject;
        /// <summary>
        /// Requests are forwarded only for this relation name, compared exactly and
        /// case-sensitively.
        /// </summary>
        private const string s_RelationName = "Siemens.Automation.DomainServices.StructureProvider.IStructureItem.Children";

        public UserDataTypeVersionBrowsableExtender(ICoreObject coreObject)
        {
            m_CoreObject = coreObject;
        }

        public IBrowsableCollection GetRelatedObjects(string relationName, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            IBrowsableCollection returnValue = null;

            if (relationName == s_RelationName)
            {
                // find visible part
                var visiblePart = IecplLibraryTypeHelper.GetVisiblePartFromVersionCoreObject(m_CoreObject);

                if (visiblePart != null)
                {
                    // now find visible type extender and use it for getting the search result
                    var serviceProvider = visiblePart as System.IServiceProvider;
                    // The visible part must implement IServiceProvider and supply an
                    // IBrowsableExtender; filter, sorter, preload attributes and behavior are
                    // passed on unchanged.
                    if (serviceProvider != null)
                    {
                        var ext = serviceProvider.GetService(typeof(IBrowsableExtender)) as IBrowsableExtender;
                        if (ext != null)
                        {
                            returnValue = ext.GetRelatedObjects(relationName, filter, sorter, preloadAttributes, collectionBehavior);
                        }
                    }
                }
            }

            // Null is returned whenever this extender does not forward the request.
            return returnValue;
        }
    }
}
