/*
 * Base for the objects that turn FLD exchange callbacks into entries of one net's Openness model.
 * It holds the owning net and refuses a null one. Its helpers lazily create the net's Parts,
 * Labels and Wires containers and append a fresh parts-type, label-declaration or wire entry. Each
 * Get-New helper adds exactly one entry per call and returns it for the caller to fill. The
 * containers live on the net's FlgNetOpnsImpl, so all elements of one net write into the same
 * lists.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD
{
    internal abstract class ElementFromFLD
    {
        //e.g. networkFromFLD
        private NetFromFLD m_NetFromFLD;

        protected ElementFromFLD(NetFromFLD netFromFLD)
        {
            if (netFromFLD == null)
            {
                throw new ArgumentNullException(nameof(netFromFLD));
            }
            m_NetFromFLD = netFromFLD;
        }

        protected NetFromFLD NetFromFLD
        {
            get
            {
                return m_NetFromFLD;
            }
        }

        /// <summary>
        /// Creates the Parts container on first use; later calls return that same instance.
        /// </summary>
        private PartsOpns GetOrCreatePartsTypeOpns()
        {
            var flgNetOpns = this.NetFromFLD.FlgNetOpnsImpl;
            if (null == flgNetOpns.Parts)
            {
                flgNetOpns.Parts = new PartsOpns();
            }
            return flgNetOpns.Parts;
        }

        protected PartsTypeOpns GetNewPartsTypeOpns()
        {
            PartsOpns partsOpns = GetOrCreatePartsTypeOpns();
            // The defined flag is trusted over the list. When the flag is false, the list is
            // replaced by a new empty one even if one already exists, and the flag then becomes
            // true.
            if (!partsOpns.IsPartsTypesDefined || null == partsOpns.PartsTypesList)
            {
                partsOpns.PartsTypesList = new List<PartsTypeOpns>();
                partsOpns.IsPartsTypesDefined = null != partsOpns.PartsTypesList;
            }
            var partsTypesOpns = new PartsTypeOpns();
            partsOpns.PartsTypesList.Add(partsTypesOpns);
            return partsTypesOpns;
        }

        protected LabelDeclarationOpns GetNewLabelDeclarationOpns()
        {
            LabelsOpns labelsOpns = GetOrCreateLabelsOpns();
            if (!labelsOpns.IsLabelDeclarationsDefined || null == labelsOpns.LabelDeclarations)
            {
                labelsOpns.LabelDeclarations = new List<LabelDeclarationOpns>();
                labelsOpns.IsLabelDeclarationsDefined = null != labelsOpns.LabelDeclarations;
            }
            var labelDecl = new LabelDeclarationOpns();
            labelsOpns.LabelDeclarations.Add(labelDecl);
            return labelDecl;
        }

        /// <summary>
        /// Labels helper used by GetNewLabelDeclarationOpns; it creates the container only when
        /// none exists.
        /// </summary>
        private LabelsOpns GetOrCreateLabelsOpns()
        {
            var flgNetOpns = this.NetFromFLD.FlgNetOpnsImpl;
            // Brings IsLabelsDefined in line with whether Labels exists before deciding to create
            // it, so a stale flag does not survive this call.
            if (flgNetOpns.IsLabelsDefined != (flgNetOpns.Labels != null))
            {
                flgNetOpns.IsLabelsDefined = (flgNetOpns.Labels != null);
            }
            if (null == flgNetOpns.Labels)
            {
                flgNetOpns.Labels = new LabelsOpns();
                flgNetOpns.IsLabelsDefined = (flgNetOpns.Labels != null);
            }
            return flgNetOpns.Labels;
        }

        protected WireOpns GetNewWireOpns()
        {
            WiresOpns wiresOpns = GetOrCreateWiresOpns();
            // Same flag repair as for labels, applied to the wire list; a missing list is then
            // created and its flag set.
            if (wiresOpns.IsWiresListDefined != (wiresOpns.WiresList != null))
            {
                wiresOpns.IsWiresListDefined = (wiresOpns.WiresList != null);
            }
            if (null == wiresOpns.WiresList)
            {
                wiresOpns.WiresList = new List<WireOpns>();
                wiresOpns.IsWiresListDefined = (wiresOpns.WiresList != null);
            }
            var wireOpns = new WireOpns();
            wiresOpns.WiresList.Add(wireOpns);
            return wireOpns;
        }

        /// <summary>
        /// Creates the Wires container and sets IsWiresDefined on first use; later calls return
        /// that same instance.
        /// </summary>
        private WiresOpns GetOrCreateWiresOpns()
        {
            var flgNetOpns = this.NetFromFLD.FlgNetOpnsImpl;
            if (null == flgNetOpns.Wires)
            {
                flgNetOpns.Wires = new WiresOpns();
                flgNetOpns.IsWiresDefined = (flgNetOpns.Wires != null);
            }
            return flgNetOpns.Wires;
        }
        
        /// <summary>
        /// Exposes the owning net, as stored by the constructor, through its exchange interface.
        /// </summary>
        public IExchangeNetEOM Parent
        {
            get { return m_NetFromFLD; }
        }
    }
}
