/*
 * Keeps cross-reference "use" locations between structured tags and their user data types in step
 * with changes to the link that joins them. The constructor registers the tag's data type link and
 * its inverse on the udt side; both route to HandleTagToUdtLinkAction, which always receives the
 * tag first and the udt second. An added link deletes the pair's location and then adds it again,
 * while a removed link only deletes it. Creation is never reported as a modification, and
 * CreateData runs link processing for tags with a fresh CreateObjectChanges instead.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.XRef.ExtensionContract.DataSource;
using Siemens.Welrator.Lang.CrossReference.XRefUndoRedo;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using SPLXRefObjectType = Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    /// Handling link changes of StructuredTags and their udts.
    /// </summary>
    internal class XRefStructuredTagLinkChangedAnalyzer : LinkChangeModelAnalyzerBase
    {
        // relevant comp types to trigger analyzer
        public override IEnumerable<string> RelevantTypes
        {
            get
            {
                // A new list is built on each read, listing the two component types whose changes
                // wake this analyzer.
                return new List<string>
                {
                    UserTypeData.FullName,
                    EAMTZTagData.FullName
                };
            }
        }

        public XRefStructuredTagLinkChangedAnalyzer()
        {
            // Tag side: the modified object is the tag and the link destination is the udt.
            m_HandableLinkRelations.Add(new ObjectFrameLinkRelation(typeof(EAMTZTagData), typeof(UserTypeData), EAMTZTagData.DataTypeRef.Id,
                (modified, linkchange) => HandleTagToUdtLinkAction(linkchange, modified, linkchange.LinkDestination)));
            // Udt side of the same link: the modified object is the udt and the destination is the
            // tag, so the arguments are swapped to keep the (tag, udt) order.
            m_HandableLinkRelations.Add(new ObjectFrameLinkRelation(typeof(UserTypeData), typeof(EAMTZTagData), BasicDataTypeData.DataTypeRefInverse.Id,
                (modified, linkchange) => HandleTagToUdtLinkAction(linkchange, linkchange.LinkDestination, modified)));
        }

        protected override bool IsModifiedObjectCreated(ICoreObject modifiedObject, IModelChanges modelChanges)
        {
            // no need for create handling of structured tags, because tags are handled as external only
            return false;
        }

        protected override void CreateData(ICoreObject modifiedObject, IXRefDataCollector dataCollector)
        {
            // handle changes on structure tags
            if (modifiedObject.IsTypeOf(EAMTZTagData.FullName))
            {
                var changes = new CreateObjectChanges();
                // No model changes are passed here, so the link processing runs with null for
                // them.
                ProcessLinkChanges(modifiedObject, changes, m_HandableLinkRelations, null);
            }
        }

        /// <summary>
        /// Add or remove a registration of a xref relation between a structure tag and an udt.
        /// </summary>
        protected bool HandleTagToUdtLinkAction(ILinkChange changedLink, ICoreObject structuredTag, ICoreObject udt)
        {
            if (changedLink == null)
            {
                throw new ArgumentNullException("changedLink");
            }

            // On an add, the pair's location is deleted before it is added, so the pair is
            // registered afresh.
            if (changedLink.IsAdded)
            {
                RemoveStructuredTagToUdtRelation(structuredTag, udt);
                AddStructuredTagToUdtRelation(structuredTag, udt);
                return true;
            }
            if (changedLink.IsRemoved)
            {
                RemoveStructuredTagToUdtRelation(structuredTag, udt);
                return true;
            }

            // A link change that is neither added nor removed is reported as not handled.
            return false;
        }

        private static void AddStructuredTagToUdtRelation(ICoreObject structuredTag, ICoreObject udt)
        {
            // Adding goes through the coordinator with the tag itself as source, while removal
            // goes through a data source service loaded for the tag's root object.
            var sourceObject =
                new XrefSourceObjectDescription((Siemens.Automation.XRef.Data.XRefObjectType)SPLXRefObjectType.StructuredTag, structuredTag);

            var targetObject = new XrefObjectDescription(
                IecplXRefSupportUtil.GetSupportedXRefObjectType(udt as IBrowsable, null), udt);

            XRefDataSourceServiceCoordinator.AddLocation(sourceObject,
                targetObject,
                Automation.XRef.Data.XRefRelationType.Use,
                Automation.XRef.Data.UsageKind.StructuredControlTag);
        }

        private static void RemoveStructuredTagToUdtRelation(ICoreObject structuredTag, ICoreObject udt)
        {
            // A deleted tag can no longer give its own target, so the root is taken from the udt
            // instead.
            var structTagRootObject = structuredTag.IsDeleted
                ? udt.GetTarget()
                : structuredTag.GetTarget();

            // With no root object there is no data source service to delete from, so nothing is
            // removed.
            if (structTagRootObject == null)
            {
                return; //If the udt is deleted, structuredTag.GetTarget() is null
            }

            var sourceObject = new XrefSourceObjectDescription((Siemens.Automation.XRef.Data.XRefObjectType)SPLXRefObjectType.StructuredTag,
                structTagRootObject, structuredTag);

            var targetObject = new XrefObjectDescription(
                IecplXRefSupportUtil.GetSupportedXRefObjectType(
                    udt as IBrowsable, null), structTagRootObject, udt);

            var dss = IecplXRefSupportUtil.LoadXRefDataSourceService(structTagRootObject);
                
            // Deletion uses the Edit update context and the same relation and usage kind that
            // AddStructuredTagToUdtRelation registers.
            dss.DeleteLocation(sourceObject, targetObject,
                Automation.XRef.Data.XRefRelationType.Use,
                Automation.XRef.Data.UsageKind.StructuredControlTag, XRefUpdateContext.Edit);
        }
    }
}
