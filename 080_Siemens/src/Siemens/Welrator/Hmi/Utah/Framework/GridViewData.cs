/*
 * Builds a two-level property grid for an object. Each constructor first registers six columns,
 * then reads the object's properties through TypeDescriptor and groups them by category. For each
 * category it inserts one category row and, beneath it, one row per property, each carrying a
 * numbered row header. The hierarchy table and the base class's row-to-cell lists are filled
 * during insertion, and GetHierarchyLevel and GetParent later read them back. The columns must
 * exist before any row is inserted, so AddColumns always runs before InitializeGrid.
 */
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
    public class GridViewData : ViewData
    {
        /// <summary>
        /// Running number used for row header captions. Only property rows consume it, so the first
        /// property row is captioned "0", the next "1", and category rows get no number.
        /// </summary>
        private int index;
        /// <summary>
        /// Maps each category name to an ArrayList of PropertyDescriptors, kept in the order
        /// TypeDescriptor returned them.
        /// </summary>
        private Hashtable propertiesSortedAfterCategories;
        /// <summary>
        /// Maps a row identifier to its hierarchy level. Only property rows are stored here, with
        /// level 2.
        /// </summary>
        private Hashtable hierarchyAsocc = new Hashtable();

		#region  Constructors, Destructors implementations

		public GridViewData(object referringObject)
		{
			AddColumns();
			InitializeGrid(referringObject);
		}
       
		
		/// <summary>
		/// With no object given, a new, never-shown Form is used, so the grid lists a Form's
		/// properties.
		/// </summary>
		public GridViewData() {
			AddColumns();
			System.Windows.Forms.Form newForm = new System.Windows.Forms.Form();
			InitializeGrid(newForm);
		}
		#endregion

		#region  IGridV4Data implementation
        /// <summary>
        ///  Insert a row into grid view data
        /// </summary>
        /// <param name="propdesc">Contains style of row and caption of property name line.</param>
        /// <param name="referringObject">Property wrapping object</param>
        /// <param name="startingRowIdent">Starting row</param>
        /// <param name="directionFlag">Direction flag</param>
        /// <param name="newRowIdent">Row identifier</param>
        /// <returns>Returns an IAreaData object containing indormations of changed area</returns>
		public IAreaData InsertRow( PropertyDescriptor propdesc, object referringObject, object startingRowIdent, bool directionFlag, object newRowIdent) {
			try {
                // The row object is both the row identifier and the first cell entry. The base
                // insert must already have created its RowCellAssoc list, because the cast below
                // assumes that list exists.
                GridPropertyViewLine lineObj = new GridPropertyViewLine(propdesc, referringObject);
                lineObj.SelectedObject = referringObject;
				RowHeaderObject rowHeaderObj = new RowHeaderObject((index).ToString());
                index++;
				IAreaData changedArea = base.InsertRow(startingRowIdent, directionFlag, lineObj, null);
                ArrayList temp = (ArrayList)RowCellAssoc[lineObj];
                temp.Add(lineObj);
                temp.Add(rowHeaderObj);
				return changedArea;
			}
            catch (OutOfMemoryException) {
                // Out-of-memory and stack-overflow exceptions are rethrown. Any other failure is
                // logged and turns into a null result.
                throw;
			}
            catch (StackOverflowException) {
                throw;
			}
			catch (Exception exc) {
				ErrorService.AddMessageToLogFile(this, exc);
				return null;
			}
		}

        public override int GetHierarchyLevel(object rowIdent)
        {
			int ret = 0;
			// Rows with no stored level, such as category rows, report level 0.
			if (hierarchyAsocc.Contains(rowIdent))
			{
				ret = (int)hierarchyAsocc[rowIdent];
			}
			return ret;
        }

        public override object GetParent(object rowIdent)
        {
            if (rowIdent != null)
            {
                ArrayList obj = rowCellAssoc[rowIdent] as ArrayList;
                // Entry 0 of the row's cell list is the object that was inserted for that row. Its
                // type decides where the parent is read from.
                object retValue = obj[0];
                if (retValue is GridPropertyViewLine)
                {
                    return (retValue as GridPropertyViewLine).Parent;
                }
                else if (retValue is Category)
                {
                    // Nothing in this class assigns Category.Parent, so category rows return null
                    // here.
                    return (retValue as Category).Parent;
                }
            }
            return null;
        }
		#endregion


        private class Category
        {
            protected object parent = null;
            protected string categoryName = null;

            public object Parent
            {
                set { this.parent = value; }
                get { return this.parent; }
            }

            public string CategoryName
            {
                set { this.categoryName = value; }
                get { return this.categoryName; }
            }

            public Category(string categoryName)
            {
                this.categoryName = categoryName;
            }
        }

        //class contains the row caption column (row number).
        public class RowHeaderObject
        {
	        private event AttributeChangeCallback onRowCaptionChange;
	        public event AttributeChangeCallback OnRowCaptionChange
	        {
		        add {onRowCaptionChange += value;}
		        remove {onRowCaptionChange -= value;}
	        }
	 
	        private object rowCaption= "";
	        public object RowCaption
	        {
                get { return this.rowCaption; }
                // The change event carries empty arguments, so handlers learn only that the
                // caption changed, not its new value.
                set { rowCaption = value; if (onRowCaptionChange != null) onRowCaptionChange(new AttributeChangeEventArgs ()); }
	        }
	        
	        public RowHeaderObject(object propertyName)
	        {
		        // This goes through the setter, but no handler can be attached yet, so
		        // construction raises no event.
		        this.RowCaption = propertyName;
	        }
        }

        private void AddColumns()
        {
            this.AddColumn("PropertyName", "PropertyName", null, (int)PropertyKind.Text);
            this.AddColumn("PropertyValue", "PropertyValue", null, (int)PropertyKind.Text);
            this.AddColumn("DynamicValue", "DynamicValue", null, (int)PropertyKind.Text);
            this.AddColumn("EventValue", "EventValue", null, (int)PropertyKind.Text);
            // The second argument of the last two columns matches the RowCaption and CategoryName
            // properties of RowHeaderObject and Category, which fill the header and category
            // cells.
            this.AddColumn("_rowheadercolumn_", "RowCaption", null, (int)PropertyKind.Header);
            this.AddColumn("_categorycolumn_", "CategoryName", null, (int)PropertyKind.Text);
        }



        private void SetTemporaryCollection(object referringObject)
        {
            NameValueCollection temporaryCollection = new NameValueCollection();
            ArrayList keys = new ArrayList();

            // The first pass counts how many properties fall under each category. For example,
            // three "Layout" properties and two "Misc" ones give the entries Layout→3 names and
            // Misc→2 names.
            foreach(PropertyDescriptor rootProperty in TypeDescriptor.GetProperties(referringObject))
            {
                string key = rootProperty.Category.ToString();
                if (!keys.Contains(key))
                {
                    keys.Add(key);
                    temporaryCollection.Add(key, rootProperty.Name);
                }
                else
                {
                    temporaryCollection.Add(key, rootProperty.Name);
                }
            }


            this.propertiesSortedAfterCategories = new Hashtable(); 
            foreach(string key in temporaryCollection.Keys)
            {
                string[] values = temporaryCollection.GetValues(key) as string[];
                // Each list is pre-sized with nulls, one slot per property in that category. In
                // the example, Layout gets 3 nulls.
                ArrayList collectionWithPossibleNulls = new ArrayList(values.GetLength(0));
                for (int i = 0; i < values.GetLength(0); i++)
                    collectionWithPossibleNulls.Add(null);
                this.propertiesSortedAfterCategories.Add(key, collectionWithPossibleNulls);
            }


            foreach(PropertyDescriptor rootProperty in TypeDescriptor.GetProperties(referringObject))
            {
                string key = rootProperty.Category.ToString();
                if (keys.Contains(key))
                {
                    ArrayList collection = (this.propertiesSortedAfterCategories[key] as ArrayList);
                    for (int position = 0; position < collection.Count; position++)
                    {
                        // The second pass puts each descriptor into the first free slot. This
                        // fills the list in enumeration order without keeping a separate counter
                        // for each category.
                        if (collection[position] == null)
                        {
                            collection[position] = rootProperty;
                            break;
                        }
                    }
                }
            }
        }


        private void ShowItemsAfterCategory(object referringObject)
        {
			object topRow = AreaDescription.TopRow;
            // Categories appear in Hashtable enumeration order, which does not follow insertion or
            // alphabetical order.
            foreach(string key in this.propertiesSortedAfterCategories.Keys)
            {
                Category cat = new Category(key);
				IAreaData data = this.InsertCategory(topRow, true, cat, null);
                (this.RowCellAssoc[cat] as ArrayList).Add(cat);

                ArrayList collection = this.propertiesSortedAfterCategories[key] as ArrayList;
                for (int position = 0; position < collection.Count; position++)
                {
                    PropertyDescriptor propdesc = (collection[position] as PropertyDescriptor);
                    // Every property row is inserted relative to the row of its own category, so
                    // all of a category's properties are attached under that category row.
                    object rowIdent = (data.ContainedArea.RowIdentifiers as object[])[0];
					IAreaData data2 = InsertRow(propdesc, referringObject, rowIdent, true, null);
					// This dereferences the inserted area without a null check, and InsertRow
					// returns null when it fails.
					this.hierarchyAsocc.Add((data2.ContainedArea.RowIdentifiers as object[])[0], 2);
                }
            }

        }


        private void InitializeGrid(object referringObject)
        {
            // A null object leaves the grid with its columns only and no rows.
            if (referringObject == null)
            {
                return;
            }
            this.SetTemporaryCollection(referringObject);
            this.ShowItemsAfterCategory(referringObject);
        }
    }
}
