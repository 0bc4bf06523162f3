/*
 * Turns a list of version records into grid view data. The runtime type of the list's first
 * element picks a fixed set of columns, each keyed by a property name, and LoadList then adds one
 * row per element. A null, empty or unrecognized list gives a view with no columns and no rows.
 */
using System;
using System.Collections;
using System.Resources;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
   /// <summary>
   /// Matrix for the Versions container.
   /// </summary>
   internal class VersionInfoViewData : ViewData
   {
      /// <summary>
      /// constructor.
      /// </summary>
      public VersionInfoViewData(ArrayList list)
      {
         // Columns are chosen from list[0] alone, so a list that mixes record types still gets the
         // first element's columns for every row.
         if (list != null && list.Count > 0)
         {
            if (list[0] is AssemblyVersionInfo)
            {
               AddColumn("Name", "Name", null, 0);
               AddColumn("Version", "Version", null, 0);
               AddColumn("CreationTime", "CreationTime", null, 0);
               AddColumn("Size", "Size", null, 0);
               LoadList(list);
            }
            else if (list[0] is ComponentVersionInfo)
            {
               AddColumn("Name", "Name", null, 0);
               AddColumn("Version", "Version", null, 0);
               AddColumn("Release", "Release", null, 0);
               AddColumn("ReleaseNumber", "ReleaseNumber", null, 0);
               LoadList(list);
            }
            else if (list[0] is OSVersionInfo)
            {
               AddColumn("Name", "Name", null, 0);
               AddColumn("Description", "Description", null, 0);
               LoadList(list);
            }
            else if (list[0] is ProductVersionInfo)
            {
               // Products get the same four columns as components: Name, Version, Release and
               // ReleaseNumber.
               AddColumn("Name", "Name", null, 0);
               AddColumn("Version", "Version", null, 0);
               AddColumn("Release", "Release", null, 0);
               AddColumn("ReleaseNumber", "ReleaseNumber", null, 0);
               LoadList(list);
            }
         }
      }

      /// <summary>
      /// Loads the array list
      /// </summary>
      /// <param name="list">Data list to load</param>
      private void LoadList(ArrayList list)
      {
         // Each element becomes its own row, inserted with AreaDescription.BottomRow as position.
         // It is then appended to the ArrayList that RowCellAssoc holds under that same element as
         // key.
         for (int i = 0; i < list.Count; i++)
         {
            object row = AreaDescription.BottomRow;
            InsertRow(row, true, list[i], null);
            ((ArrayList)(RowCellAssoc[list[i]])).Add(list[i]);
         }
      }

   } // class VersionInfoViewData

} // namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
