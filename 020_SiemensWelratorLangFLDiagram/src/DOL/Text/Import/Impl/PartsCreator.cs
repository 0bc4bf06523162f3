/*
 * Creates a plain gate part: the name must be known to the gate library, then the part is written
 * through the shared base and its additional attributes are applied.
 */
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.DBE;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl
{
    internal class PartsCreator : PartsCreatorBase, IPartsCreator
    {
        public PartsCreator(IExchangeNetCurrent networkWriter) : base(networkWriter)
        {
        }

        public void CreatePart(IPart part, int uId, ICompileUnit compileUnit, MultiLingualTexts multiLingualText)
        {
            // An unknown gate name stops the import with TextLadException before anything is
            // written to the network.
            if (GateLib.Instance.Get(part.Name) == null)
            {
                throw new TextLadException("Not a Valid instruction: " + part.Name);
            }

            var newPart = CreateNewPart(part.Name, uId, compileUnit);
            HandleAdditionalAttributes(part.AdditionalAttributes, newPart, compileUnit, multiLingualText);
        }
    }
}
