/*
 * Adapts grid view data for a collection of HMI objects so an optional placeholder row, the empty
 * item, sits at virtual index 0 ahead of the real rows. HasEmptyItem switches it on and names it.
 * The row-count, index mapping, hierarchy, parent and area-reading overrides then shift real rows
 * by one and substitute the placeholder for the top row. Base methods are reached through
 * CallBaseRetrieveAreaData and CallBaseInsertRow, which set lockClass meanwhile so overrides
 * entered during that call skip the shift. The name column binds through
 * DisplayNameObjectAttribute to a DisplayNameLocalized property.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.InstanceViewGrid
{
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
    using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
    using Siemens.Welrator.Hmi.Utah.Project;
    using System;
    using System.Collections;
    using System.ComponentModel;

    public class InstanceGridViewData : HmiObjectViewDataExt
    {
        /// <summary>
        /// Determine whether this viewData is in the procedure of adding the empty item
        /// </summary>
        public bool addingEmptyItem = false;
        
        /// <summary>
        /// The hierarchy root handle that GetHierarchyLevel and GetParent pass to
        /// IHmiObjectHierarchy.
        /// </summary>
        public HmiObjectHandle Parent
        {
            get
            {
                return parent;
            }

            set
            {
                parent = value;
            }
        }

        /// <summary>
        /// Determine whether has the empty item
        /// </summary>
        private bool hasEmptyItem = false;
        
        /// <summary>
        /// Ensures the method calls would be sent to the base class
        /// </summary>
        private bool lockClass = false;
        
        /// <summary>
        /// Only this constructor records the parent handle and gives the placeholder an initial
        /// name; the one-argument form leaves parent as HmiObjectHandle.Empty and passes null
        /// columns to the base.
        /// </summary>
        public InstanceGridViewData(IHmiObjectCollection collection, HmiObjectColumn[] columns, HmiObjectHandle parent)
            : base(collection, columns, null, false)
        {
            this.parent = parent;
            emptyObject.PersistObject.Name = "<EmptyItem>";
        }

        public InstanceGridViewData(IHmiObjectCollection collection)
            : base(collection, null, null, false)
        {
        }
        
        protected HmiObjectHandle parent = HmiObjectHandle.Empty;

        /// <summary>
        /// A single placeholder instance for the lifetime of this view data; rows are matched
        /// against it with ==, and by type in IndexFromRow.
        /// </summary>
        private InstanceViewDataEmptyObject emptyObject = new InstanceViewDataEmptyObject();

        /// <summary>
        /// The placeholder row, and the data-type column of any row whose type is not a tag, get a
        /// plain ObjectAttribute with a null second argument instead of the base description.
        /// </summary>
        protected override CellDescription GetCellDescription(string colIdent, object rowIdent)
        {
            if (hasEmptyItem && emptyObject == rowIdent)
            {
                return new CellDescription(new ObjectAttribute(rowIdent, colIdent), null);
            }

            if (colIdent == InstanceViewGrid.DataTypeColumnName && !TypeResolver.IsTag(rowIdent.GetType ()))
            {
                return new CellDescription(new ObjectAttribute(rowIdent, colIdent), null);
            }
            return base.GetCellDescription(colIdent, rowIdent);
        }

        /// <summary>
        /// While addingEmptyItem is true, the base is bypassed: the manager creates an object under
        /// parent, and that object is named "&lt;EmptyItem&gt;" and handed back through
        /// args.NewObject.
        /// </summary>
        protected override void OnCreate(HmiObjectViewDataCreateEventArgs args)
        {
            if (addingEmptyItem)
            {
                IHmiObject newObject = null;
                bool throwException = false;
                try
                {
                    newObject = Collection.Manager.CreateHmiObject(parent);
                }
                catch
                {
                    // Any exception from CreateHmiObject is swallowed; the flag keeps the
                    // still-null newObject from being used, so args.NewObject stays unset.
                    throwException = true;
                }
                if (!throwException)
                {
                    newObject.Name = "<EmptyItem>";

                    args.NewObject = newObject;
                }
            }
            else
            {
                base.OnCreate(args);
            }
        }

        /// <summary>
        /// When the placeholder is shown, the top row and the placeholder sit at level 0. Otherwise
        /// the base level is used, except that tag objects in a hierarchical collection take their
        /// level from IHmiObjectHierarchy relative to Parent.
        /// </summary>
        public override int GetHierarchyLevel(object rowIdent)
        {
            if (!lockClass && hasEmptyItem)
            {
                if (rowIdent == AreaDescription.TopRow || rowIdent == emptyObject)
                {
                    return 0;
                }
            }

            int ret = base.GetHierarchyLevel(rowIdent);

            IHmiObject handlingObject = ConvertToIHmiObject(rowIdent);
            if (handlingObject != null)
            {
                // The tag type is resolved on every call; non-tag objects keep the base level even
                // in a hierarchical collection.
                Type tagType = TypeResolver.Resolve(".Tag.HmiTag", null);
                if (Collection is IHmiObjectHierarchy)
                {
                    if (handlingObject.HmiType == tagType)
                    {
                        ret = ((IHmiObjectHierarchy)Collection).GetHierarchyLevel(Parent, handlingObject);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// First looks up the row's left-most column identifier by asking RetrieveAreaData for the
        /// "_mostleftcolumn_" column of this single row. That object, not rowIdent, is then used
        /// for folder detection and for the hierarchy lookup.
        /// </summary>
        public override object GetParent(object rowIdent)
        {
            object mostLeftColumn = ((object[])RetrieveAreaData(new AreaDescription(new string[] { "_mostleftcolumn_" }, new object[] { rowIdent })).ContainedArea.RowIdentifiers)[0];

            // Outside the locked span, the top row and the placeholder have no parent, and a
            // folder in the left-most column is treated as a root that returns null.
            if (!lockClass)
            {
                if (hasEmptyItem)
                {
                    if (rowIdent == AreaDescription.TopRow || rowIdent == emptyObject)
                    {
                        return null;
                    }
                }
                IHmiObject theObject = ConvertToIHmiObject(mostLeftColumn);
                if (theObject is IHmiFolder)
                {
                    return null;
                }
            }

            object ret = base.GetParent(rowIdent);

            IHmiObject handlingObject = ConvertToIHmiObject(mostLeftColumn);

            if (handlingObject != null)
            {
                if (Collection is IHmiObjectHierarchy)
                {
                    // In a hierarchical collection, this replaces the base result whenever the
                    // left-most object converts to an IHmiObject, even during the locked span.
                    ret = ((IHmiObjectHierarchy)Collection).GetParent(Parent, handlingObject);

                }
            }
            return ret;
        }

        public IHmiObject EmptyObject
        {
            get
            {
                return emptyObject;
            }
        }

        /// <summary>
        /// The name is applied to both PersistObject.Name and ShortName only when enabling, so
        /// disabling keeps the previous name and ignores newName.
        /// </summary>
        public void HasEmptyItem(bool hasEmptyItem, string newName)
        {
            this.hasEmptyItem = hasEmptyItem;
            if (this.hasEmptyItem)
            {
                emptyObject.PersistObject.Name = newName;
                emptyObject.ShortName = newName;
            }
        }

        /// <summary>
        /// Example: with 5 collection rows and the placeholder on, the grid sees 6 rows, and index
        /// 0 is the placeholder.
        /// </summary>
        public override int GetRowCount()
        {
            if (!lockClass && hasEmptyItem)
            {
                return base.GetRowCount() + 1;
            }
            return base.GetRowCount();
        }

        /// <summary>
        /// While the base runs, any IndexFromRow, RowFromIndex or GetRowCount override it reaches
        /// maps rows without the placeholder offset; finally clears the flag even when the base
        /// throws.
        /// </summary>
        private IAreaData CallBaseRetrieveAreaData(AreaDescription areaDescription)
        {
            lockClass = true;
            try
            {
                return base.RetrieveAreaData(areaDescription);
            }
            finally
            {
                lockClass = false;
            }
        }

        /// <summary>
        /// Handles two request forms, a starting row with a signed row count or an explicit row
        /// list, and splices the placeholder in at index 0 of the virtual list.
        /// </summary>
        public override IAreaData RetrieveAreaData(AreaDescription areaDescription)
        {
            IAreaData areaData = null;

            if (!lockClass && hasEmptyItem)
            {
                if (areaDescription.StartingRowIdentifier != null)
                {
                    // Indices here are virtual, so 0 is the placeholder itself and 1 is the first
                    // real row.
                    int startingRowIndex = IndexFromRow(areaDescription.StartingRowIdentifier);
                    int numOfRows = areaDescription.NumOfRows;

                    if (startingRowIndex > 0)
                    {
                        if (numOfRows >= 0)
                        {
                            return CallBaseRetrieveAreaData(areaDescription);
                        }
                        else if ((-numOfRows) == (startingRowIndex))
                        {
                            object startRow = RowFromIndex(startingRowIndex);
                            numOfRows++;
                            IAreaData retValue = CallBaseRetrieveAreaData(new AreaDescription(areaDescription.ColumnIdentifiers, startRow, numOfRows));
                            ArrayList tmp = new ArrayList(retValue.ContainedArea.RowIdentifiers);
                            tmp.Add(emptyObject);
                            retValue.ContainedArea = new AreaDescription(retValue.ContainedArea.ColumnIdentifiers, tmp.ToArray());
                            return retValue;
                        }
                        else
                        {
                            // Other backward reads from a real row are passed to the base
                            // unchanged.
                            return CallBaseRetrieveAreaData(areaDescription);
                        }
                    }
                    else
                    {
                        if (numOfRows >= 0)
                        {
                            object startRow;
                            // Starting at the placeholder with n > 0 rows: for example, n = 4
                            // reads 3 base rows from virtual row 1 and prepends the placeholder,
                            // giving 4 identifiers.
                            if (numOfRows > 0)
                            {
                                startRow = RowFromIndex(startingRowIndex + 1);
                                numOfRows--;
                                IAreaData retValue = CallBaseRetrieveAreaData(new AreaDescription(areaDescription.ColumnIdentifiers, startRow, numOfRows));
                                ArrayList tmp = new ArrayList(retValue.ContainedArea.RowIdentifiers);
                                tmp.Insert(0, emptyObject);
                                retValue.ContainedArea = new AreaDescription(retValue.ContainedArea.ColumnIdentifiers, tmp.ToArray());
                                return retValue;
                            }
                            else
                            {
                                // A zero-row request still queries the base with an empty row
                                // list, then reports the placeholder as the only row.
                                IAreaData retValue = CallBaseRetrieveAreaData(new AreaDescription(areaDescription.ColumnIdentifiers, new object[0]));
                                retValue.ContainedArea = new AreaDescription(retValue.ContainedArea.ColumnIdentifiers, new object[] { EmptyObject });
                                return retValue;
                            }
                        }
                        else
                        {
                            // A backward read from the placeholder has only the placeholder as
                            // its row.
                            IAreaData retValue = CallBaseRetrieveAreaData(new AreaDescription(areaDescription.ColumnIdentifiers, new object[0]));
                            retValue.ContainedArea = new AreaDescription(retValue.ContainedArea.ColumnIdentifiers, new object[] { EmptyObject });
                            return retValue;
                        }
                    }
                }
                else
                {
                    // Reading all rows prepends the placeholder so the returned list lines up with
                    // the virtual indices.
                    if (areaDescription.RowIdentifiers == AreaDescription.AllRows)
                    {
                        areaData = CallBaseRetrieveAreaData(areaDescription);
                        object[] currentLines = areaData.ContainedArea.RowIdentifiers;
                        object[] newLines = new object[currentLines.Length + 1];
                        newLines[0] = emptyObject;
                        Array.Copy(currentLines, 0, newLines, 1, currentLines.Length);
                        areaData.ContainedArea.RowIdentifiers = newLines;
                    }
                    else
                    {
                        // For an explicit list, the first top-row or placeholder entry is nulled
                        // in a cloned array, so the caller's array is untouched. The placeholder
                        // is written back at the same position of the result, and only the first
                        // such entry is handled because of the break.
                        object[] resultRows;
                        int indexOfTopRow = -1;
                        AreaDescription baseDescription = areaDescription;
                        foreach (object obj in (object[])areaDescription.RowIdentifiers)
                        {
                            if (obj == AreaDescription.TopRow || obj == emptyObject)
                            {
                                indexOfTopRow = Array.IndexOf((object[])areaDescription.RowIdentifiers, obj);
                                resultRows = (object[])((object[])areaDescription.RowIdentifiers).Clone();

                                resultRows[indexOfTopRow] = null;
                                baseDescription = new AreaDescription(areaDescription.ColumnIdentifiers, resultRows);
                                break;
                            }
                        }
                        areaData = CallBaseRetrieveAreaData(baseDescription);
                        if (indexOfTopRow > -1)
                        {
                            ((object[])areaData.ContainedArea.RowIdentifiers)[indexOfTopRow] = emptyObject;
                        }
                    }
                }

                return areaData;
            }
            // Reached only when the placeholder is off or lockClass is set; areaData is still null
            // here, so the base call is always taken.
            if (areaData == null)
            {
                return CallBaseRetrieveAreaData(areaDescription);
            }
            else
            {
                return areaData;
            }
        }

        /// <summary>
        /// Uses the same locking pattern as CallBaseRetrieveAreaData, applied to InsertRow.
        /// </summary>
        private IAreaData CallBaseInsertRow(object startingRowIdent, bool directionFlag, object newRowIdent, CreationHints creationHints)
        {
            lockClass = true;
            try
            {
                return base.InsertRow(startingRowIdent, directionFlag, newRowIdent, creationHints);
            }
            finally
            {
                lockClass = false;
            }
        }

        public override IAreaData InsertRow(object startingRowIdent, bool directionFlag, object newRowIdent, CreationHints creationHints)
        {
            if (lockClass || !hasEmptyItem)
                return CallBaseInsertRow(startingRowIdent, directionFlag, newRowIdent, creationHints);

            // Inserting relative to the placeholder hands the base AreaDescription.TopRow instead
            // of the placeholder identifier.
            if (startingRowIdent == emptyObject)
                startingRowIdent = AreaDescription.TopRow;

            return CallBaseInsertRow(startingRowIdent, directionFlag, newRowIdent, creationHints);
        }

        /// <summary>
        /// With the placeholder on, the top row and any InstanceViewDataEmptyObject map to 0 and
        /// real rows shift up by one (base index 2 becomes 3), while -1 for an unknown row stays
        /// -1. With it off, a placeholder object maps to -1.
        /// </summary>
        public override int IndexFromRow(object rowIdent)
        {
            if (!lockClass)
            {
                if (hasEmptyItem)
                {
                    if (rowIdent == AreaDescription.TopRow || rowIdent is InstanceViewDataEmptyObject)
                    {
                        return 0;
                    }
                    else
                    {
                        int index = base.IndexFromRow(rowIdent);
                        if (index > -1)
                        {
                            index++;
                        }
                        return index;
                    }
                }
                else
                {
                    if (rowIdent is InstanceViewDataEmptyObject)
                    {
                        return -1;
                    }
                }
            }
            return base.IndexFromRow(rowIdent);
        }

        /// <summary>
        /// This is the inverse of IndexFromRow: virtual index 0 is the placeholder and index k maps
        /// to base row k - 1, so 3 gives base row 2.
        /// </summary>
        public override object RowFromIndex(int index)
        {
            if (!lockClass && hasEmptyItem)
            {
                if (index == 0)
                {
                    return emptyObject;
                }
                else
                {

                    return base.RowFromIndex(index - 1);
                }
            }
            return base.RowFromIndex(index);
        }

        /// <summary>
        /// Name-column cells bind through DisplayNameObjectAttribute; every other column uses the
        /// base factory.
        /// </summary>
        public override ObjectAttribute ObjectAttributeFactory(object referredObject, string member)
        {
            if (member == InstanceViewGrid.NameColumnName)
            {
                return new DisplayNameObjectAttribute(referredObject, member);
            }

            return base.ObjectAttributeFactory(referredObject, member);
        }
    }

    /// <summary>
    /// Reads and writes the referring object's DisplayNameLocalized property through
    /// TypeDescriptor, whatever member name it was built with.
    /// </summary>
    public class DisplayNameObjectAttribute : ObjectAttribute
    {
        public DisplayNameObjectAttribute(object obj, string memberName)
            : base(obj, memberName)
        {

        }

        /// <summary>
        /// Looked up by name on every read and write; a missing property yields null on read but an
        /// exception on write.
        /// </summary>
        private static string AlternateNameProperty = "DisplayNameLocalized";

        /// <summary>
        /// A null referring object is rejected. A SystemException from the property lookup is
        /// logged and treated like a missing property, so the read returns null.
        /// </summary>
        public override object ReadAttribute()
        {
            if (ReferringObject == null)
            {
                throw new DataBindingException("Referring object is null", DataBindingException.ReasonID.PROCESSING_EXCEPTION);
            }


            PropertyDescriptor property = null;
            try
            {
                property = TypeDescriptor.GetProperties(referringObject)[AlternateNameProperty];
            }
            catch (SystemException se)
            {
                GridDebug.AddMessageToLogFile(this, se);
            }

            if (property != null)
            {
                return property.GetValue(referringObject);
            }

            return null;
        }

        /// <summary>
        /// Unlike ReadAttribute, a missing property throws here, and the message names MemberName
        /// rather than DisplayNameLocalized.
        /// </summary>
        public override void WriteAttribute(object obj)
        {
            if (ReferringObject == null)
            {
                throw new DataBindingException("Referring object is null", DataBindingException.ReasonID.PROCESSING_EXCEPTION);
            }

            PropertyDescriptor property = null;
            try
            {
                property = TypeDescriptor.GetProperties(referringObject)[AlternateNameProperty];
            }
            catch (SystemException se)
            {
                GridDebug.AddMessageToLogFile(this, se);
            }

            if (property != null)
            {
                property.SetValue(referringObject, obj);
            }
            else
            {
                throw new DataBindingException("Property " + MemberName + " not available", DataBindingException.ReasonID.UNVALID_OPERATION);
            }
        }
    }
}
