using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
using DataModel = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.FLDTextLad
{
    /// <summary>
    /// This class is used to create labels for the FLD-Elements in the network.
    /// </summary>
    internal class LabelsCreator : ILabelsCreator
    {
        /// <summary>
        /// The network writer object
        /// </summary>
        private readonly DataModel.IExchangeNetCurrent m_NetworkWriter;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="networkWriter">The network writer object</param>
        public LabelsCreator(DataModel.IExchangeNetCurrent networkWriter)
        {
            m_NetworkWriter = networkWriter;
        }


        /// <summary>
        /// This method is used to create labels for the FLD-Elements in the network.
        /// </summary>
        /// <param name="labelsUIds">Contains a dictionary of all labels uIds.</param>
        /// <param name="compileUnit">The compile unit object.</param>
        public void CreateLabels(Dictionary<ILabel, int> labelsUIds, ICompileUnit compileUnit)
        {
            // create all FLD-Labels
            foreach (KeyValuePair<ILabel, int> label in labelsUIds)
            {
                // Labels are written in dictionary order, one network label per entry.
                CreateNewLabel(label, compileUnit);
            }
        }


        /// <summary>
        /// This method is used to create labels for the FLD-Elements in the network.
        /// </summary>
        /// <param name="label">A label object.</param>
        /// <param name="compileUnit">The compile unit object.</param>
        private void CreateNewLabel(KeyValuePair<ILabel, int> label, ICompileUnit compileUnit)
        {
            // The label is added even when its name is empty; it then carries ident ref id 0.
            var newLabel = m_NetworkWriter.AddLabel();
            int labelRefId = GetIdentRefId(label, compileUnit);
            newLabel.AddIdentRefId(labelRefId);
            // The dictionary value serves both as the label's UId and as the UId of its label
            // ident.
            newLabel.AddUId(label.Value);
        }

        private int GetIdentRefId(KeyValuePair<ILabel, int> label, ICompileUnit compileUnit)
        {
            // An empty or null name yields 0, meaning no label ident is created.
            if (string.IsNullOrEmpty(label.Key.Name))
                return 0;

            // The ident is built from the label name and the same UId that the network label
            // receives.
            var relAddressLabelIdent = TextLadIdentProvider.Instance.GetTextLadIdentFactory(compileUnit).CreateLabel(label.Key.Name, label.Value);
            return relAddressLabelIdent.RefId;
        }
    }
}
