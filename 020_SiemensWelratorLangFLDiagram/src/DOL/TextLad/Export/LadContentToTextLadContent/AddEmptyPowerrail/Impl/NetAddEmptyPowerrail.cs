/*
 * A net wrapper for the export step that gives an empty ladder network a single powerline wire
 * before the normal update runs. A LAD network with no parts and no wires therefore still carries
 * a powerrail, while any other network goes straight to the base update.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.LogicPartFactory;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.UId;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.PartAndRepository;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.AddEmptyPowerrail.Impl
{
    internal class NetAddEmptyPowerrail : NetBaseCurrent
    {
        #region constructors
        public NetAddEmptyPowerrail(Func<IExchangeNetCurrent> createExchangeToDecorateForFLD, FactoryCurrent factory, IErrorFeedback errorFeedback)
            : base(createExchangeToDecorateForFLD, errorFeedback, factory)
        {
        }
        #endregion constructors

        #region methods
        protected override bool UpdateData()
        {
            // successAdding is never set to false, so the result is the base update's result; the
            // check below treats a net with no language as the default language value.
            bool successAdding = true;
            //add power line if there is a ladder empty network
            if (ProgrammingLanguageFLDExtension.IsAnyLAD(NetData.Language.GetValueOrDefault()) && Parts.Count == 0 && Wires.Count == 0)
            {
                // 21 is the lowest UID the new wire can get; when the highest label UID is 21 or
                // more, the wire takes one more than that. For example, label UIDs 5 and 30 give
                // 31, while labels 3 and 7 leave 21.
                int uniqueId = 21;
                if (Labels.Any())
                {
                    // Labels without a UID count as 0, so they never raise the chosen value.
                    int tempUniqueId = Labels.Select(a => a.UId ?? 0).Max();
                    if (tempUniqueId >= uniqueId)
                    {
                        uniqueId = tempUniqueId + 1;
                    }
                }
                // The wire is marked as a powerline both by its flag and by its layer, and it gets
                // the chosen UID, which is above every label UID.
                var newWire = this.AddWire();
                newWire.AddIsPowerline(true);
                newWire.AddLayer(ElementLayer.Powerline);
                newWire.AddUId(uniqueId);
            }

            //call base
            return successAdding && base.UpdateData();
        }
        #endregion methods
    }
}
