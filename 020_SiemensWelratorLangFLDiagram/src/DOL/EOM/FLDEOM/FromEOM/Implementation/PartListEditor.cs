/*
 * Gives the ident-data conversion a view of a net's part list: it can enumerate the parts, create
 * a new part through the net's factory callback, and replace an existing part with another at the
 * same position.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
    using IdentDataToIdent.Interface;

class PartListEditor : IPartListEditor
  {
  private IList<PartBaseCurrent> m_PartList; 
  private Func<PartFromEOM> m_CreateNewPartFromEOM; 

  public PartListEditor(IList<PartBaseCurrent> partList, Func<PartFromEOM> createNewPartFromEOM)
  {
    if (partList == null) throw new System.ArgumentNullException("partList");
    if (createNewPartFromEOM == null) throw new System.ArgumentNullException("createNewPartFromEOM");
    //-----------------------------------------------------------------------------
    m_PartList = partList; 
    m_CreateNewPartFromEOM = createNewPartFromEOM; 
  }

  public IEnumerable<IdentDataToIdent.Interface.IIdentDataToIdentInPart> Parts
  {
          // Uses as, so a part that does not implement IIdentDataToIdentInPart shows up as null.
          get { return m_PartList.Select(a => a as IdentDataToIdent.Interface.IIdentDataToIdentInPart); }
  }

    public bool ReplacePart(IdentDataToIdent.Interface.IIdentDataToIdentInPart partToReplace, IdentDataToIdent.Interface.IIdentDataToIdentInPart newPart)
    {
        if (partToReplace == null) throw new System.ArgumentNullException("partToReplace");
        if (newPart == null) throw new System.ArgumentNullException("newPart");
        //--------------------------------------------------------------------
        bool result = true;
        // Both arguments are cast to PartBaseCurrent; an argument of another type throws
        // InvalidCastException. A part not in the list leaves the list unchanged and returns
        // false.
        if(m_PartList.Contains((PartBaseCurrent)partToReplace))
        {
            int index = m_PartList.IndexOf((PartBaseCurrent)partToReplace); 
            m_PartList.Remove((PartBaseCurrent)partToReplace); 
            // Inserting at the saved index keeps the order. For example, replacing B in [A, B, C]
            // with D gives [A, D, C].
            m_PartList.Insert(index, (PartBaseCurrent)newPart); 
        }
        else 
        {
            result = false; 
        }
        return result; 
  }

    public IdentDataToIdent.Interface.IIdentDataToIdentInPart CreateNewPartFromEOM()
    {
        // The callback adds the part's element to the net exchange but not to this list;
        // ReplacePart is the way it enters the list.
        return m_CreateNewPartFromEOM();
    }
  }
}
