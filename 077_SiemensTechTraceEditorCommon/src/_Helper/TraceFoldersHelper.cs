using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.TechTrace.Editor.Common.ObjectFrame;


namespace Siemens.TechTrace.Editor.Common._Helper
{
	/// <summary>
	/// Helper methods for folders.
	/// </summary>
	internal class TraceFoldersHelper : ITraceFoldersHelper
	{
        /// <summary>
        /// Use this as postfix for specific folders
        /// </summary>
        private const string s_SubfolderPostfix = ".Subfolder";

		/// <summary>
		/// Lazy creation is not locked, so concurrent first access could create two instances.
		/// </summary>
		private static ITraceFoldersHelper s_Instance;
        private readonly IQueryExpressionHelper m_QueryExpressionHelper;
        private readonly ICoreObjectHelper m_CoreObjectHelper;
        private static readonly IAttributeSetHelper s_AttributeSetHelper = AttributeSetHelper.Instance;

		private TraceFoldersHelper()
		{
            m_QueryExpressionHelper = QueryExpressionHelper.Instance;
            m_CoreObjectHelper = CoreObjectHelper.Instance;
		}

		public static ITraceFoldersHelper Instance
		{
            get { return s_Instance ?? (s_Instance = new TraceFoldersHelper()); }
		}


        /// <summary>
        /// Returns the first trace folder data
        /// </summary>
        /// <param name="deviceCoreObject">The device core object</param>
        /// <returns>The device core object</returns>
        public ICoreObject GetFirstTraceFolderData(ICoreObject deviceCoreObject)
		{
            // Returns the first match found by the subtype query under the device, or null when
            // none exists or the device has no context.
            var rootFolder = GetFolderData(deviceCoreObject, "TraceFolderData");
            return rootFolder;
		}

        /// <summary>
        /// Returns the first ltt folder data
        /// </summary>
        /// <param name="deviceCoreObject">The device core object</param>
        /// <returns>The device core object</returns>
        public ICoreObject GetFirstLttFolderData(ICoreObject deviceCoreObject)
        {
            var rootFolder = GetFolderData(deviceCoreObject, "LttFolderData");
            return rootFolder;
        }

        /// <summary>
        /// Returns the first trace distributed folder data
        /// </summary>
        /// <param name="deviceCoreObject">The device core object</param>
        /// <returns>The device core object</returns>
        public ICoreObject GetFirstDistributedTraceFolder(ICoreObject deviceCoreObject)
        {
            var rootFolder = GetFolderData(deviceCoreObject, "TraceDistributedFolderData");
            return rootFolder;
        }

        /// <summary>
        /// Returns the first ltt distributed folder data
        /// </summary>
        /// <param name="deviceCoreObject">The device core object</param>
        /// <returns>The device core object</returns>
        public ICoreObject GetFirstLttDistributedTraceFolder(ICoreObject deviceCoreObject)
        {
            // The subtype string differs in pattern from the LTT root folder name used above; keep
            // it matching the stored subtype exactly.
            var rootFolder = GetFolderData(deviceCoreObject, "TraceLttDistributedFolderData");
            return rootFolder;
        }

        /// <summary>
        /// Returns the first folder based on the passed sub folder and traverse recursively upwards
        /// </summary>
        /// <param name="startCoreObject">Start there</param>
        /// <param name="typeFolderName">When find thos folder, return it</param>
        /// <returns>The core object found or null</returns>
        public ICoreObject GetTypeFolderUpwards(ICoreObject startCoreObject, string typeFolderName)
        {
            ICoreObject rootFolder = startCoreObject;
            if (rootFolder == null)
                return null;
            // A missing subtype becomes an empty string so Equals can be called safely.
            string rootFolderSubType = s_AttributeSetHelper.GetAttributeSet<ICoreAttributes>(rootFolder).Subtype ?? string.Empty;
            // Compares the subtype exactly and walks up through aggregating folders; the start
            // object itself is checked first and can be the result.
            while (!rootFolderSubType.Equals(typeFolderName))
            {
                rootFolder = rootFolder.GetLinkedObject(FolderData.AggregatingFolder);
                // Reaching the top without a match returns null.
                if (rootFolder == null)
                    return null;
                rootFolderSubType = s_AttributeSetHelper.GetAttributeSet<ICoreAttributes>(rootFolder).Subtype ?? string.Empty;
            }
            return rootFolder;
        }

        /// <summary>
        /// Method check if valid trace folder - otherwise checks the directly aggregated elements for the first folder of same type
        /// </summary>
        /// <param name="traceFolderData">TraceFolderData to be checked</param>
        /// <param name="typeFolderName">The subtype name the folder must start with</param>
        /// <returns>return correct type folder if available otherwise null is returned</returns>
        public ICoreObject GetTypeFolderDownwards(ICoreObject traceFolderData, string typeFolderName)
        {
            // An empty name is rejected because StartsWith with an empty prefix would match any
            // folder.
            ExceptionHelper.ThrowIfEmpty(typeFolderName, @"typeFolderName");
            if (traceFolderData == null)
                return null;
            // Matches by prefix, so a subfolder whose subtype is the name plus ".Subfolder" is
            // also accepted.
            if ((s_AttributeSetHelper.GetAttributeSet<ICoreAttributes>(traceFolderData).Subtype ?? string.Empty).StartsWith(typeFolderName))
                return traceFolderData;
            // Only direct children are searched, not deeper levels; the first match in collection
            // order wins.
            using (ICoreObjectCollection foList = traceFolderData.GetLinkedObjects(FolderData.AggregatedElements))
            {
                foreach (ICoreObject current in foList)
                {
                    if ((s_AttributeSetHelper.GetAttributeSet<ICoreAttributes>(current).Subtype ?? string.Empty).StartsWith(typeFolderName))
                        return current;
                }
            }
                
            return null;
        }

        /// <summary>
        /// Check if a core object is a specific folder
        /// </summary>
        /// <param name="coreObject">The object to check</param>
        /// <param name="folderType">The type of the folder</param>
        /// <returns>Returns true if the object is specific folder - this is == not Substring!</returns>
        public bool IsSpecificFolder(ICoreObject coreObject, string folderType)
        {
            // Exact comparison, so a subtype with the ".Subfolder" suffix does not match its
            // parent folder type.
            return m_CoreObjectHelper.IsFolder(coreObject) && m_CoreObjectHelper.GetSubtype(coreObject) == folderType;
        }

        /// <summary>
        /// Check if a core object is a specific sub folder
        /// </summary>
        /// <param name="coreObject">The object to check</param>
        /// <param name="subtype">The type of the subfolder</param>
        /// <returns>Returns true if the object is specific subfolder</returns>
        public bool IsSpecificSubfolder(ICoreObject coreObject, string subtype)
        {
            // Example: "LttFolderData" is checked as "LttFolderData.Subfolder".
            return IsSpecificFolder(coreObject, subtype + s_SubfolderPostfix);
        }

        /// <summary>
        /// Check if a core object is a ltt folder
        /// </summary>
        /// <param name="coreObject">The object to check</param>
        /// <returns>Returns true if the object is ltt folder</returns>
        public bool IsLttFolder(ICoreObject coreObject)
        {
            return IsSpecificFolder(coreObject, "LttFolderData");  
        }

        /// <summary>
        /// Check if a core object is a ltt sub folder
        /// </summary>
        /// <param name="coreObject">The object to check</param>
        /// <returns>Returns true if the object is ltt subfolder</returns>
        public bool IsLttSubfolder(ICoreObject coreObject)
        {
            return IsSpecificSubfolder(coreObject, "LttFolderData");
        }

        /// <summary>
        /// Check if a core object is a ltt record folder
        /// </summary>
        /// <param name="coreObject">The object to check</param>
        /// <returns>Returns true if the object is ltt record folder</returns>
        public bool IsLttRecordFolder(ICoreObject coreObject)
        {
            return IsSpecificFolder(coreObject, "LttRecordFolderData");
        }

        /// <summary>
        /// Check if a core object is a ltt record sub folder
        /// </summary>
        /// <param name="coreObject">The object to check</param>
        /// <returns>Returns true if the object is ltt record subfolder</returns>
        public bool IsLttRecordSubfolder(ICoreObject coreObject)
        {
            return IsSpecificSubfolder(coreObject, "LttRecordFolderData");
        }

        /// <summary>
        /// Check if a core object is a ltt combined record folder
        /// </summary>
        /// <param name="coreObject">The object to check</param>
        /// <returns>Returns true if the object is ltt combined record folder</returns>
        public bool IsLttCombinedRecordFolder(ICoreObject coreObject)
        {
            return IsSpecificFolder(coreObject, "LttCombinedRecordFolderData");
        }

        /// <summary>
        /// Check if a core object is a ltt combined record sub folder
        /// </summary>
        /// <param name="coreObject">The object to check</param>
        /// <returns>Returns true if the object is ltt combined record subfolder</returns>
        public bool IsLttCombinedRecordSubfolder(ICoreObject coreObject)
        {
            return IsSpecificSubfolder(coreObject, "LttCombinedRecordFolderData");
        }

        /// <summary>
        /// Check if a core object is a record folder
        /// </summary>
        /// <param name="coreObject">The object to check</param>
        /// <returns>Returns true if the object is record folder</returns>
        public bool IsRecordFolder(ICoreObject coreObject)
        {
            return IsSpecificFolder(coreObject, "TraceRecordFolderData");
        }

        /// <summary>
        /// Check if a core object is a record sub folder
        /// </summary>
        /// <param name="coreObject">The object to check</param>
        /// <returns>Returns true if the object is record subfolder</returns>
        public bool IsRecordSubFolder(ICoreObject coreObject)
        {
            return IsSpecificSubfolder(coreObject, "TraceRecordFolderData");
        }

        /// <summary>
        /// Check if a core object is a combined record folder
        /// </summary>
        /// <param name="coreObject">The object to check</param>
        /// <returns>Returns true if the object is combined record folder</returns>
        public bool IsCombinedRecordFolder(ICoreObject coreObject)
        {
            return IsSpecificFolder(coreObject, "TraceCombinedRecordFolderData");
        }

        /// <summary>
        /// Check if a core object is a combined record sub folder
        /// </summary>
        /// <param name="coreObject">The object to check</param>
        /// <returns>Returns true if the object is combined record subfolder</returns>
        public bool IsCombinedRecordSubFolder(ICoreObject coreObject)
        {
            return IsSpecificSubfolder(coreObject, "TraceCombinedRecordFolderData");
        }




        /// <summary>
        /// This method will return the first folder data object from the project.
        /// </summary>
        /// <param name="deviceCoreObject">A device folder which should be searched only for inner folders</param>
        /// <param name="subtype">The subtype of the root folder</param>
        /// <returns>a instance of the folderdata of search occurance or null</returns>
        private ICoreObject GetFolderData(ICoreObject deviceCoreObject, string subtype)
        {
            // No device or no context means no query can run, so null is returned.
            var context = deviceCoreObject != null ? deviceCoreObject.Context : null;
            if (context == null)
                return null;
            IQueryExpression findAllTraceRootFoldersQuery = this.CreateQueryFindAllTraceRootFolders(context, subtype);
            try
            {
                // The device is passed as the search root, so only folders inside that device are
                // returned.
                using (IQueryEnumerator queryEnumeratorTyped = context.GetQueryEnumerator(findAllTraceRootFoldersQuery, new ICoreObject[] { deviceCoreObject }))
                {
                    // Only the first result is used; which one comes first depends on the query
                    // enumerator's order.
                    if (null != queryEnumeratorTyped && queryEnumeratorTyped.MoveNext())
                        return queryEnumeratorTyped.Current;
                }
            }
            finally
            {
                // The query is disposed in finally so it is released on both the found and
                // not-found paths.
                DisposeHelper.CallDispose(findAllTraceRootFoldersQuery);
            }
            return null;             
        }

        /// <summary>
        /// This method creates a query for the project filter
        /// </summary>
        /// <param name="context">current context</param>
        /// <param name="subtype">the subtype for the folder</param>
        /// <returns>return the query</returns>
        private IQueryExpression CreateQueryFindAllTraceRootFolders(ICoreContext context, string subtype)
        {
            // Matches folders whose Subtype attribute equals the given value exactly.
            return m_QueryExpressionHelper.CreateEqualExpressionQuery(context, FolderData.TypeId, typeof(ICoreAttributes).FullName, "Subtype", subtype);
        }
	}
}
