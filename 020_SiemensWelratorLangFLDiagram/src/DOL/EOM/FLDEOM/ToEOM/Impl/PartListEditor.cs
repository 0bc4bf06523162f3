/*
 * Gives the ident conversion a narrow view of a net's part list. Through it the conversion can
 * enumerate the parts as IIdentToIdentDataInPart, replace one part in place, and get new
 * instruction parts from the net's factory function. The editor keeps the list reference it was
 * given and changes that list directly, so every change is seen by the owner.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentToIdentData.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Impl
{
    internal class PartListEditor : IPartListEditor
    {
        #region Members
        private readonly IList<PartToEOM> m_PartList;
        private readonly Func<InstructionPartToEOM> m_CreateNewPartFromEOM;
        #endregion

        #region C'tor
        public PartListEditor(IList<PartToEOM> partList, Func<InstructionPartToEOM> createNewPartFromEOM)
        {
            if (partList == null) throw new ArgumentNullException("partList");
            if (createNewPartFromEOM == null) throw new ArgumentNullException("createNewPartFromEOM");
            m_PartList = partList;
            m_CreateNewPartFromEOM = createNewPartFromEOM;
        }
        #endregion

        #region IPartListEditor Members
        public IEnumerable<IIdentToIdentDataInPart> Parts
        {
            // This is a lazy projection over the live list. Collect the parts before calling
            // ReplacePart, since changing a List while it is enumerated throws. An element that
            // does not implement the interface throws InvalidCastException when it is reached.
            get { return m_PartList.Select(a => { return (IIdentToIdentDataInPart)a; }); }
        }

        public bool ReplacePart(IIdentToIdentDataInPart partToReplace, IIdentToIdentDataInPart newPart)
        {
            if ((partToReplace == null)) throw new ArgumentNullException("partToReplace");
            if ((newPart == null)) throw new ArgumentNullException("newPart");
            bool result = true;
            // The position is kept. With [A, B, C] and B replaced by D, the index is 1, Remove
            // gives [A, C] and Insert gives [A, D, C]. When the part is not in the list, the
            // method returns false and leaves the list unchanged.
            if(m_PartList.Contains((PartToEOM)partToReplace))
            {
                int index = m_PartList.IndexOf((PartToEOM)partToReplace);
                m_PartList.Remove((PartToEOM)partToReplace);
                m_PartList.Insert(index, ((PartToEOM)newPart));
            }
            else
            {
                result = false;
            }
            return result;
        }

        public IIdentToIdentDataInInstructionPart CreateNewInstructionPartToEOM()
        {
            // The new part is not added to the list; pass it to ReplacePart to place it there.
            return m_CreateNewPartFromEOM();
        }
        #endregion
    }
}
