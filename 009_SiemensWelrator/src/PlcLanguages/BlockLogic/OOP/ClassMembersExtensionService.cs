using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Model;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.OOP
{
    using System.Collections.Generic;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Interface;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    internal class ClassMembersExtensionService : DlcBase, IGenericBrowserBrowsingExtension
    {
        private const string s_RelationName = "Siemens.Automation.DomainServices.StructureProvider.IStructureItem.Children";

        /// <summary>
        /// Member browsing is offered only in the engineering environment with the "Project" scope.
        /// </summary>
        private bool IsForwardBrowsingAllowedInContext => WorkingContext.WorkingContextEnvironment == WorkingContextEnvironment.Engineering && WorkingContext.Scope == "Project";

        public IBrowsableCollection GetAdditionalChildren(IBrowsable navigationObject, string[] relationNames, IBrowsingFilter filter,
                                                          IBrowsingSorter sorter, IBrowsableCollection targetCollection)
        {
            return targetCollection;
        }

        public IBrowsableCollection GetChildren(IBrowsable navigationObject, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter,
                                                BrowsableCollectionBehavior collectionBehavior)
        {
            // This extension service is called for each domainservice selection extension service in EVERY broswer navigation request
            // The business logic implementing DomainservicesSelectionextensionservice is called here to determine whether the given relationname is to be 
            // handled by the DomainservicesSelectionextenionservice of the business logic
            // We get the relation name from the navigation context. If there is no relation name then the navigation context does not have a relation name
            // So it is considered as forward browsing for each business logic in the current navigation context

            if (relationNames != null && relationNames.Length >= 1)
            {
                // We cannot handle the relation name in this business logic so return empty collection for improvement of performance
                return new BrowsableCollection();
            }

            if (IsForwardBrowsingAllowedInContext == false)
            {
                // Not in forward browsing context - project navigation is not allowed
                return new BrowsableCollection();
            }

            return GetChildRelationCollection(navigationObject, filter, sorter, collectionBehavior);
        }

        /// <summary>
        /// Returns true if a business logic provides multiple relations or not
        /// </summary>
        public bool SupportsMultiRelationQuery => false;

        /// <summary>
        /// Returns a ChildCollection of StructuredItems for the navigated object
        /// </summary>
        /// <param name="navigationObject">The navigated object, must be an ICoreObject</param>
        /// <param name="filter">The filter to use for results</param>
        /// <param name="sorter">The filter to use for sorting</param>
        /// <param name="collectionBehavior">The collection behvavior.</param>
        /// <returns>A set of StructureItems (The navigation objects which represent the project navigation, etc).</returns>
        private IBrowsableCollection GetChildRelationCollection(IBrowsable navigationObject, IBrowsingFilter filter, IBrowsingSorter sorter,
                                                                BrowsableCollectionBehavior collectionBehavior)
        {
            if (!(navigationObject is ICoreObject targetObj))
            {
                return new BrowsableCollection();
            }

            ICoreObject dbObj;
            // A data block is browsed through the block it was generated from, so an instance DB
            // of a class shows that class's members.
            if (targetObj.IsTypeOf(typeof(DataBlockData)))
            {
                dbObj = targetObj.GetLinkedObject(CanBeGeneratedFromFunctionalObjectData.IsGeneratedFrom);
            }
            else
            {
                dbObj = targetObj;
            }

            // A non-class block, or a data block with no generating object, falls back to the
            // ordinary interface browsing of the navigated object.
            var classBlock = dbObj != null ? dbObj.GetIECPLObject() as IClassBlock : null;

            // Only for Class we have to return additional children
            // For all other cases we fall into the standard behavior
            return classBlock is null
                       ? GetChildRelationCollectionDB(targetObj, filter, sorter, collectionBehavior)
                       : GetChildRelationCollectionClass(targetObj, classBlock, filter, sorter);
        }

        private static IBrowsableCollection GetChildRelationCollectionDB(
            ICoreObject dbObj, IBrowsingFilter filter, IBrowsingSorter sorter,
            BrowsableCollectionBehavior collectionBehavior)
        {
            IBrowsableCollection children = new BrowsableCollection();
            if (!(dbObj is IBusinessLogicConnector targetBusinessLogicConnector))
            {
                return children;
            }

            var blockInterfaceFactoryBusinessLogic =
                targetBusinessLogicConnector.GetBusinessLogic("BlockInterface.Factory");

            if (!(blockInterfaceFactoryBusinessLogic is IServiceProvider bLFactoryServices))
            {
                return children;
            }

            if (!(bLFactoryServices.GetService(typeof(IBrowsableExtender)) is IBrowsableExtender extender))
            {
                return children;
            }

            // Browse the member relation and add the results to the children
            children = extender.GetRelatedObjects(s_RelationName, filter, sorter, null, collectionBehavior);

            return children;
        }

        private static IBrowsableCollection GetChildRelationCollectionClass(ICoreObject naviCoreObject, IClassBlock classBlock,
                                                                            IBrowsingFilter filter, IBrowsingSorter sorter)
        {
            // Base classes come first, so members of the root base class appear before the derived
            // class's own.
            var baseClasses = GetBaseClasses(classBlock);
            var classMembersList = new List<IBrowsable>();

            // All members of the whole hierarchy are added before any method, giving the order
            // members then methods.
            foreach (var blockClass in baseClasses)
            {
                // Every item is built with the navigated object and the selected class, not the
                // base class it was declared in.
                GetMembers(naviCoreObject, blockClass, classMembersList, classBlock);
            }

            foreach (var blockClass in baseClasses)
            {
                GetMethods(naviCoreObject, blockClass, classMembersList, classBlock);
            }

            var browsableCollection = new BrowsableCollection(classMembersList);
            browsableCollection.ApplyFilter(filter);
            browsableCollection.ApplySorter(sorter);
            return browsableCollection;
        }

        /// <summary>
        /// Walks BaseClass up to null and inserts at the front; for C derived from B derived from A
        /// the result is A, B, C.
        /// </summary>
        private static List<IClassBlock> GetBaseClasses(IClassBlock classBlock)
        {
            var baseClasses = new List<IClassBlock>();

            for (var currentClass = classBlock; currentClass is not null; currentClass = currentClass.BaseClass)
            {
                baseClasses.Insert(0, currentClass);
            }
            return baseClasses;
        }

        private static void GetMembers(ICoreObject naviCoreObject, IClassBlock classBlock, List<IBrowsable> classMembersList,
                                       IClassBlock selectedClass)
        {
            var blockInterface = classBlock.BlockInterface;
            foreach (var member in blockInterface.CreateDataView(Siemens.Welrator.PlcLanguages.Public.BlockInterface.ViewElements.UserDefinedMembers))
            {
                // Members in the Constant section are left out of the browse result.
                if (member.Section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Constant)
                {
                    // devinfo SPLSTATIC[1] - static members are excluded from browsing.
                    continue;
                }

                var memberBrowsable = member.GetService<IBrowsable>();
                // Members that provide no IBrowsable service are skipped.
                if (memberBrowsable != null)
                {
                    classMembersList.Add(new ClassInstanceMemberBrowsable(naviCoreObject, memberBrowsable, selectedClass));
                }
            }
        }

        private static void GetMethods(ICoreObject naviCoreObject, IClassBlock classBlock, List<IBrowsable> classMembersList,
                                       IClassBlock selectedClass)
        {
            foreach (var methodBlock in classBlock.MethodBlocks)
            {
                classMembersList.Add(
                    new ClassInstanceMemberBrowsable(naviCoreObject, ((IBusinessLogicObject)methodBlock).CoreObject as IBrowsable, selectedClass));
            }
        }
    }
}
