/*
 * Hands out temporary label names made of a prefix and a running number. A name never clashes with
 * a label already in the block or with any name handed out before, and names are compared
 * case-insensitively. The constructor seeds the used-name list from the ident manager's label
 * idents, and GetNextLabelName produces the names. GetLabelForIdent caches one name and a
 * sequential id per label RefId, so repeated requests for the same ident return the same pair.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;

namespace Siemens.Welrator.Lang.FLDiagram.DOL
{
   internal class CreateLabelNameForTempLabel
   {
      #region FIELDS

      private string m_LabelNamePrefix = "Label_";
      /// <summary>
      /// Names are stored lowercased, so 'Label_1' and 'label_1' count as the same name.
      /// </summary>
      System.Collections.Generic.List<string> m_UsedLabelNames;

      /// <summary>
      /// Next number to try; it only grows, across all calls.
      /// </summary>
      int m_LastNumber;

      System.Collections.Generic.Dictionary<int, string> m_IdentLabel;
      /// <summary>
      /// Holds an id per RefId, assigned 0, 1, 2 in order of first request. Both maps are created
      /// on first use.
      /// </summary>
      System.Collections.Generic.Dictionary<int, int> m_IdentId;
      #endregion



      #region LIFECYCLE
      public CreateLabelNameForTempLabel(Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager)
      {
         if (null == identManager)
            throw new System.ArgumentNullException("identManager");

         this.m_UsedLabelNames = new System.Collections.Generic.List<string>();

         foreach (Lang.IdentManager.DOLExternal.Ident.IIdent ident in identManager.GetIdentsByType(typeof(Lang.IdentManager.DOLExternal.Ident.ILabel), false,
                                                                                                           Lang.IdentManager.DOLExternal.Ident.IdentSearchMode.SEARCH_BLOCK))
         {
            string strIdent = ((Lang.IdentManager.DOLExternal.Ident.ILabel)ident).Display();
            if (!string.IsNullOrEmpty(strIdent))
            {
               strIdent = strIdent.ToLowerInvariant();
            }

            if (!this.m_UsedLabelNames.Contains(strIdent))
            {
               this.m_UsedLabelNames.Add(strIdent);
            }
         }
      }
      #endregion



      #region PROPERTIES
      public string LabelNamePrefix
      {
         get { return this.m_LabelNamePrefix; }
         set { this.m_LabelNamePrefix = value; }
      }
      #endregion



      #region METHODS
      public string GetNextLabelName()
      {
         string strLabelName = null;
         do
         {
            // Example: with 'label_0' and 'label_1' in use and the default prefix, Label_0 and
            // Label_1 are skipped, Label_2 is returned, and the counter ends at 3.
            strLabelName = this.m_LabelNamePrefix + (m_LastNumber++).ToString();
         }while (string.IsNullOrEmpty(strLabelName) || this.m_UsedLabelNames.Contains(strLabelName.ToLowerInvariant()));

         this.m_UsedLabelNames.Add(strLabelName.ToLowerInvariant());

         return strLabelName;
      }

      /// <returns>return next free label for new creatings or existing one, if it is defined by identux</returns>
      public string GetLabelForIdent(Lang.IdentManager.DOLExternal.Ident.ILabel labelIdent, out int id)
      {
         if (null == this.m_IdentLabel)
         {
            this.m_IdentLabel = new System.Collections.Generic.Dictionary<int, string>();
            this.m_IdentId = new System.Collections.Generic.Dictionary<int, int>();
         }
         else if (this.m_IdentLabel.ContainsKey(labelIdent.RefId))
         {
            id = this.m_IdentId[labelIdent.RefId];
            return this.m_IdentLabel[labelIdent.RefId];
         }

         string nextFreeLabel = GetNextLabelName();

         // The id is the map's size before adding, so it stays unique as long as entries are never
         // removed.
         id = this.m_IdentId.Count;
         this.m_IdentId.Add(labelIdent.RefId, id);
         this.m_IdentLabel.Add(labelIdent.RefId, nextFreeLabel);

         return nextFreeLabel;
      }
      #endregion
   }
}
