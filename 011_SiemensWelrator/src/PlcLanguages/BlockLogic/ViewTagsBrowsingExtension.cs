namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Implements the browsing logic for relations ViewTags.
    /// </summary>
    internal sealed class ViewTagsBrowsingExtension : Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DlcBase, Siemens.Automation.CommonServices.IGenericBrowserBrowsingExtension
    {
        /// <summary>
        /// The id of the relation for navigating from the PLC to the target(s)
        /// </summary>
        private const string s_ViewTagsRelationName = "ViewTags";

        /// <summary>
        /// The id of the relation for navigating from the PLC to the target
        /// </summary>
        private const string s_ReverseViewTagsRelationName = "ReverseViewTags";

        /// <summary>
        /// Initializes a new instance of the ViewTagsBrowsingExtension class.
        /// </summary>
        public ViewTagsBrowsingExtension()
        {
        }

        /// <summary>
        /// True, if the extension supports multi-relation query, in this case GetAdditionalChildren must be implemented for multi relation query
        /// </summary>
        bool Siemens.Automation.CommonServices.IGenericBrowserBrowsingExtension.SupportsMultiRelationQuery
        {
            // Returning false tells the browser to query this extension one relation at a time.
            get { return false; }
        }

        /// <summary>
        /// Returns a list of additional children for the specified relation
        /// </summary>
        /// <param name="parent">The parent object</param>
        /// <param name="relationNames">The relation names that has to be queried for children</param>
        /// <param name="filter">The filter</param>
        /// <param name="sorter">The sorter</param>
        /// <param name="targetCollection">The target collection</param>
        /// <returns>Children of the root object.</returns>
        public Siemens.Automation.Basics.Browsing.IBrowsableCollection GetAdditionalChildren(
            Siemens.Automation.Basics.Browsing.IBrowsable parent,
            string[] relationNames,
            Siemens.Automation.Basics.Browsing.IBrowsingFilter filter,
            Siemens.Automation.Basics.Browsing.IBrowsingSorter sorter,
            Siemens.Automation.Basics.Browsing.IBrowsableCollection targetCollection)
        {
            if (parent == null)
            {
                throw new System.ArgumentNullException("parent");
            }

            if (relationNames == null)
            {
                throw new System.ArgumentNullException("relationNames");
            }

            if (targetCollection == null)
            {
                throw new System.ArgumentNullException("targetCollection");
            }

            // Only the first relation name is read and any further names are ignored; an empty
            // array throws IndexOutOfRangeException here, since only null is checked above.
            string relationName = relationNames[0];
            Siemens.Automation.ObjectFrame.ICoreObject coreObject = (Siemens.Automation.ObjectFrame.ICoreObject)parent;
            // Both casts throw InvalidCastException when the parent is not an ICoreObject or the
            // target collection is not a BrowsableCollection, because the Add overloads used below
            // belong to the concrete class.
            Siemens.Automation.Basics.Browsing.BrowsableCollection browsableCollection = (Siemens.Automation.Basics.Browsing.BrowsableCollection)targetCollection;
            if (relationName == s_ViewTagsRelationName)
            {
                // resolve target
                Siemens.Automation.ObjectFrame.ICoreObject targetCoreObject
                    = Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes.LibraryTypeHelper.GetControllerTargetFromProjectDevice(coreObject);

                // A project device without a controller target yields no children rather than an
                // error.
                if (targetCoreObject != null)
                {
                    // get all DBs in the target
                    Siemens.Automation.ObjectFrame.ICoreObjectCollection dbs = GetDBsFromPLC(targetCoreObject);

                    // Data blocks are added before tag tables, so the browser shows all data
                    // blocks first and then all tag tables, each group sorted by name.
                    browsableCollection.Add((System.Collections.ICollection)dbs, true);

                    // get all tag tables in the target
                    Siemens.Automation.ObjectFrame.ICoreObjectCollection tables = GetTagsFromPLC(targetCoreObject);

                    browsableCollection.Add((System.Collections.ICollection)tables, true);
                }
            }
            else if (relationName == s_ReverseViewTagsRelationName)
            {
                Siemens.Automation.ObjectFrame.ICoreObject targetCoreObject = ((Siemens.Welrator.PlcLanguages.Utilities.IIecplTargetFacade)Siemens.Welrator.PlcLanguages.Utilities.IecplUtilitiesFacade.Instance).GetControllerTarget(coreObject);

                // Unlike the forward relation, this adds the lookup result without checking it for
                // null.
                browsableCollection.Add((Siemens.Automation.Basics.Browsing.IBrowsable)targetCoreObject);
            }

            // Any relation name other than the two constants leaves the collection unchanged, so
            // the caller's collection is returned as passed.
            return targetCollection;
        }

        /// <summary>
        /// Returns a list of children for the specified relation(s).
        /// </summary>
        /// <param name="parent">The parent object.</param>
        /// <param name="relationNames">The relations</param>
        /// <param name="filter">The filter</param>
        /// <param name="sorter">The sorter</param>
        /// <param name="collectionBehavior">The collection behavior.</param>
        /// <returns>Additional children of the root object.</returns>
        Siemens.Automation.Basics.Browsing.IBrowsableCollection Siemens.Automation.CommonServices.IGenericBrowserBrowsingExtension.GetChildren(
            Siemens.Automation.Basics.Browsing.IBrowsable parent,
            string[] relationNames,
            Siemens.Automation.Basics.Browsing.IBrowsingFilter filter,
            Siemens.Automation.Basics.Browsing.IBrowsingSorter sorter,
            Siemens.Automation.Basics.Browsing.BrowsableCollectionBehavior collectionBehavior)
        {
            // The new collection takes the caller's behavior, and the work is shared with
            // GetAdditionalChildren so both entry points give the same result.
            Siemens.Automation.Basics.Browsing.IBrowsableCollection browsableCollection = new Siemens.Automation.Basics.Browsing.BrowsableCollection(collectionBehavior);
            return GetAdditionalChildren(parent, relationNames, filter, sorter, browsableCollection);
        }

        /// <summary>
        /// Gets the DBs from a PLC.
        /// </summary>
        /// <param name="targetCoreObject">The PLC.</param>
        /// <returns>List of DBs.</returns>
        private static Siemens.Automation.ObjectFrame.ICoreObjectCollection GetDBsFromPLC(Siemens.Automation.ObjectFrame.ICoreObject targetCoreObject)
        {
            Siemens.Automation.ObjectFrame.ICoreObjectCollection dbCollection;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("USING Siemens.Automation.DomainModel ")
              .Append("USING Siemens.Automation.ObjectFrame ")
              .Append("USING Siemens.Welrator.Lang.Model.Blocks ")
              .Append("SELECT o.OBJECTS FROM OBJECTS(DERIVED(").Append(targetCoreObject.GetObjectType().FullName).Append(")) t, ")
              .Append("t->SWObjectsBelongingToMe<").Append(Siemens.Welrator.Lang.Model.Blocks.DataBlockData.FullName).Append("> o ")
              .Append("ORDER BY o.ICoreAttributes.Name ASC");

            Siemens.Automation.ObjectFrame.Filter.IQueryExpression query = targetCoreObject.Context.CreateQuery(sb.ToString());
            // The single-element array binds targetCoreObject as the start object of the query.
            dbCollection = targetCoreObject.Context.GetCoreObjectCollection(query, new Siemens.Automation.ObjectFrame.ICoreObject[] { targetCoreObject }, Siemens.Automation.ObjectFrame.CollectionFlag.None);

            return dbCollection;
        }

        /// <summary>
        /// Gets the tag tables from a PLC.
        /// </summary>
        /// <param name="targetCoreObject">The PLC.</param>
        /// <returns>List of tag tables.</returns>
        private static Siemens.Automation.ObjectFrame.ICoreObjectCollection GetTagsFromPLC(Siemens.Automation.ObjectFrame.ICoreObject targetCoreObject)
        {
            Siemens.Automation.ObjectFrame.ICoreObjectCollection tableCollection;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("USING Siemens.Automation.DomainModel ")
              .Append("USING Siemens.Automation.ObjectFrame ")
              .Append("USING Siemens.Welrator.Lang.Model.Blocks ")
              .Append("SELECT o.OBJECTS FROM OBJECTS(DERIVED(").Append(targetCoreObject.GetObjectType().FullName).Append(")) t, ")
              .Append("t->SWObjectsBelongingToMe<").Append(Siemens.Automation.DomainModel.EAMTZTagData.FullName).Append("> o ")
              .Append("ORDER BY o.ICoreAttributes.Name ASC");

            Siemens.Automation.ObjectFrame.Filter.IQueryExpression query = targetCoreObject.Context.CreateQuery(sb.ToString());
            tableCollection = targetCoreObject.Context.GetCoreObjectCollection(query, new Siemens.Automation.ObjectFrame.ICoreObject[] { targetCoreObject }, Siemens.Automation.ObjectFrame.CollectionFlag.None);

            return tableCollection;
        }
    }
} // namespace
