/*
 * Locates trace folders in the object tree by their subtype attribute. Device lookups first run a
 * query for the root folder whose subtype is TraceFolderData, using a replaceable query factory,
 * and keep only the first hit. They then look at that root and its direct aggregated elements for
 * a subtype that starts with the requested name. A separate upward walk follows aggregating-folder
 * links until a subtype matches exactly. Every lookup returns null when nothing is found.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.TechTrace.Editor.Common.ObjectFrame;

namespace Siemens.TechTrace.Editor.Common
{
    [Obsolete("Please use ITraceFoldersHelper instead or TraceFolderNames.")]
    internal static class TraceFolderHelper
    {
        /// <summary>
        /// Delegate type for the replaceable factory that builds the root-folder query for a
        /// context.
        /// </summary>
        public delegate IQueryExpression CreateQueryFindAllTraceRootFoldersType(
            ICoreContext context);

        public const string TraceFolderData = "TraceFolderData";

        /// <summary>
        ///     Subfolder suffix to append to <see cref="TraceFolderData" />, <see cref="TraceMeasurementFolderData" /> and
        ///     <see cref="TraceRecordFolderData" /> to create a subfolder type name
        /// </summary>
        public const string SubFolder = ".Subfolder";

        public const string TraceMeasurementFolderData = "TraceMeasurementFolderData";
        public const string TraceRecordFolderData = "TraceRecordFolderData";
        public const string TraceCombinedRecordFolderData = "TraceCombinedRecordFolderData";

        public const string DistributedTraceFolderSubtype = "DistributedTraceFolderData";
        public const string LttDistributedTraceFolderSubtype = "LttDistributedTraceFolderData";
        public const string TraceDistributedFolderData = "TraceDistributedFolderData";
        public const string DistributedTraceMeasurementFolderSubtype = "DistributedTraceMeasurementFolderData";

        private static readonly IAttributeSetHelper s_AttributeSetHelper =
            AttributeSetHelper.Instance;

        private static readonly IQueryExpressionHelper s_QueryExpressionHelper =
            QueryExpressionHelper.Instance;

        public const string LttFolderData = "LttFolderData";
        public const string LttRecordFolderData = "LttRecordFolderData";

        /// <summary>
        /// Installed with CreateQueryFindAllTraceRootFoldersImpl by the static constructor;
        /// assigning another factory changes the root query for every device lookup.
        /// </summary>
        public static CreateQueryFindAllTraceRootFoldersType CreateQueryFindAllTraceRootFolders { get; set; }

        static TraceFolderHelper()
        {
            CreateQueryFindAllTraceRootFolders = CreateQueryFindAllTraceRootFoldersImpl;
        }

        /// <summary>
        ///     Finds the first measurement folder of a device
        /// </summary>
        /// <param name="deviceCoreObject">A DeviceData</param>
        /// <returns>A trace measurement folder if one exists, <c>null</c> otherwise</returns>
        public static ICoreObject GetFirstTraceMeasurementFolder(ICoreObject deviceCoreObject)
        {
            // Because the downward search compares prefixes, a subtype carrying the SubFolder
            // suffix also matches the requested name.
            return GetFirstFolder(deviceCoreObject, TraceMeasurementFolderData);
        }

        /// <summary>
        ///     Finds the first record folder of a device
        /// </summary>
        /// <param name="deviceCoreObject">A DeviceData</param>
        /// <returns>A trace record folder if one exists, <c>null</c> otherwise</returns>
        public static ICoreObject GetFirstTraceRecordFolder(ICoreObject deviceCoreObject)
        {
            return GetFirstFolder(deviceCoreObject, TraceRecordFolderData);
        }

        public static ICoreObject GetFirstTraceCombinedRecordFolder(ICoreObject deviceCoreObject)
        {
            return GetFirstFolder(deviceCoreObject, TraceCombinedRecordFolderData);
        }

        public static ICoreObject GetFirstDistributedTraceFolder(ICoreObject deviceCoreObject)
        {
            return GetFirstFolder(deviceCoreObject, TraceDistributedFolderData);
        }

        public static ICoreObject GetFirstLttFolder(ICoreObject deviceCoreObject)
        {
            return GetFirstFolder(deviceCoreObject, LttFolderData);
        }

        private static ICoreObject GetFirstFolder(
            ICoreObject deviceCoreObject, string folderSubType)
        {
            // A device without a root trace folder yields null here, and GetTypeFolderDownwards
            // passes that null through.
            return GetTypeFolderDownwards(GetFirstTraceFolderData(deviceCoreObject), folderSubType);
        }

        /// <summary>
        ///     Determines the first TraceFolderData of a DeviceData
        /// </summary>
        /// <param name="deviceCoreObject">The DeviceData</param>
        /// <returns>TraceFolderData if one exists, null instead otherwise</returns>
        public static ICoreObject GetFirstTraceFolderData(ICoreObject deviceCoreObject)
        {
            // A null device, or one without a context, gives null before any query is built.
            var context = deviceCoreObject?.Context;
            if (context == null)
            {
                return null;
            }

            // A new query is built on each call and disposed in the finally block if it implements
            // IDisposable.
            var queryExpression = CreateQueryFindAllTraceRootFolders(context);
            try
            {
                using var enumerator = context.GetQueryEnumerator(
                    queryExpression, deviceCoreObject);
                // Only the first query result counts; a null enumerator or an empty result gives
                // null.
                if (enumerator == null || !enumerator.MoveNext())
                {
                    return null;
                }

                return enumerator.Current;
            }
            finally
            {
                (queryExpression as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        ///     Determines the nearest ancestor (or the object itself) of a <see cref="ICoreObject" /> matching the given folder subtype
        /// </summary>
        /// <param name="startCoreObject">The start object</param>
        /// <param name="typeFolderName">The type folder name</param>
        /// <returns>Folder if one exists, <c>null</c> otherwise</returns>
        public static ICoreObject GetTypeFolderUpwards(
            ICoreObject startCoreObject, string typeFolderName)
        {
            // Unlike the downward search, this compares the whole subtype with Equals, and the
            // start object itself is tested first.
            var candidateCoreObject = startCoreObject;
            if (candidateCoreObject == null)
            {
                return candidateCoreObject;
            }

            // A missing subtype is read as an empty string, so it never matches a non-empty name.
            var subType = s_AttributeSetHelper.GetAttributeSet<ICoreAttributes>(candidateCoreObject).Subtype ?? string.Empty;
            while (!subType.Equals(typeFolderName))
            {
                // Moves one level up to the folder that aggregates the current object; reaching an
                // object without that link ends the walk with null.
                candidateCoreObject = candidateCoreObject.GetLinkedObject(FolderData.AggregatingFolder);
                if (candidateCoreObject == null)
                {
                    return candidateCoreObject;
                }

                subType = s_AttributeSetHelper.GetAttributeSet<ICoreAttributes>(candidateCoreObject).Subtype ?? string.Empty;
            }

            return candidateCoreObject;
        }

        public static ICoreObject GetTypeFolderDownwards(
            ICoreObject traceFolderData, string typeFolderName)
        {
            // Rejects typeFolderName through ExceptionHelper.ThrowIfEmpty before any lookup, since
            // an empty prefix would match every subtype in the StartsWith tests below.
            ExceptionHelper.ThrowIfEmpty(typeFolderName, "typeFolderName");

            if (traceFolderData == null)
            {
                return traceFolderData;
            }

            var subType = s_AttributeSetHelper.GetAttributeSet<ICoreAttributes>(traceFolderData).Subtype ?? string.Empty;
            // The given folder itself is returned when its own subtype already starts with the
            // name.
            if (subType.StartsWith(typeFolderName))
            {
                return traceFolderData;
            }

            // Searches only one level of aggregated elements, not the whole subtree, and returns
            // the first match in link order.
            using var aggregatedElements = traceFolderData.GetLinkedObjects(FolderData.AggregatedElements);
            foreach (ICoreObject folderData in aggregatedElements)
            {
                var folderSubtype = s_AttributeSetHelper.GetAttributeSet<ICoreAttributes>(folderData).Subtype ?? string.Empty;
                if (folderSubtype.StartsWith(typeFolderName))
                {
                    return folderData;
                }
            }

            return null;
        }

        private static IQueryExpression CreateQueryFindAllTraceRootFoldersImpl(
            ICoreContext context)
        {
            // Selects FolderData objects whose ICoreAttributes.Subtype equals TraceFolderData.
            return s_QueryExpressionHelper.CreateEqualExpressionQuery(
                context, FolderData.TypeId, typeof(ICoreAttributes).FullName, "Subtype", TraceFolderData);
        }
    }
}
