/*
 * Gives read-only access to an IFLDNet for the net-update code. It presents the net's parts,
 * references and powerline wire as update interfaces by casting the net's own objects. GetParts
 * and GetReferences are lazy iterators, so each element is cast only when it is reached. An
 * element that does not implement the update interface therefore throws during enumeration, not
 * when the method is called. The Try lookups report success from the net's collections and cast
 * whatever object comes out.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Implementation
{
    /// <summary>
    /// Netzwerk Zugriffshelfer.
    /// </summary>
    internal class FLDNetUpdateNetAccessHelper : IFLDNetUpdateNetAccessHelper
    {
        #region private members

        /// <summary>
        /// Set once in the constructor and never null afterwards.
        /// </summary>
        private IFLDNet m_Net;

        #endregion

        #region constructor

        public FLDNetUpdateNetAccessHelper (IFLDNet net)  
        {
            if (net == null)
            {
                throw new System.ArgumentNullException("net");
            }
            m_Net = net;
        }

        #endregion

        #region private properties

        private IFLDNet Net
        {
            get
            {
                return m_Net;
            }
        }

        #endregion

        #region IFLDNetUpdateNetAccessHelper Members

        public int CompileUnitRefID 
        {
            get 
            {
                // Read live from the compile unit on each access.
                return Net.Dependency.CompileUnit.RefID;
            }
        }


        public IFLDNetUpdateWire GetPowerlineWire()
        {
            // The net's wire must also implement IFLDNetUpdateWire.
            return (IFLDNetUpdateWire)Net.AccessHelper.GetPowerlineWire();
        }

        public IEnumerable<IFLDNetUpdatePart> GetParts()
        {
            // Enumerates Parts.Values lazily. Changing Parts while a caller is still iterating
            // affects this enumeration.
            foreach (IFLDPart elem in Net.Parts.Values)
            {
                yield return (IFLDNetUpdatePart)elem;
            }
        }

        public IFLDNetUpdatePart GetPart(int uId)
        {
            // Unlike TryGetPart, this has no miss check of its own; how an unknown uId is handled
            // is left to the Parts indexer.
            return (IFLDNetUpdatePart)Net.Parts[uId];
        }

        public bool TryGetPart(int uId, out IFLDNetUpdatePart part)
        {
            bool result = Net.Parts.TryGetValue(uId, out IFLDPart outPart);
            // Casting a null reference does not throw, so a null out value from a failed lookup
            // reaches the caller as null.
            part = (IFLDNetUpdatePart)outPart;
            return result;
        }

        public IEnumerable<IFLDNetUpdateReference> GetReferences()
        {
            foreach (IFLDReference elem in Net.References.Values)
            {
                yield return (IFLDNetUpdateReference)elem;
            }
        }

        public bool TryGetReference(int uId, out IFLDNetUpdateReference reference)
        {
            bool result = Net.References.TryGetValue(uId, out IFLDReference outReference);
            reference = (IFLDNetUpdateReference)outReference;
            return result;
        }

        public bool IsEmpty()
        {
            // Passes the question to the net's own access helper instead of checking Parts and
            // References here.
            return Net.AccessHelper.IsEmpty();
        }

        public bool IsEnoDeactivationSupported()
        {
            // Answered by the feature set in the net's dependency.
            return Net.Dependency.FLGFeatureSet.IsEnoDeactivationSupported();
        }

        #endregion

    }
}
