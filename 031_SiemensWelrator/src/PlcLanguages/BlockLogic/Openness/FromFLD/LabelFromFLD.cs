/*
 * Turns an FLD label reference into a label declaration of its net. Done appends a new declaration
 * and gives it attributes built from the UId, or 0 when none is set. It also gives it a label
 * built from the reference's ident data.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.FLDEOM;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD
{
    internal class LabelFromFLD : ReferenceFromFLD
    {
        public LabelFromFLD(NetFromFLD netFromFLD) : base(netFromFLD)
        {
        }

        public override bool Done(CreateDependency dependency)
        {
            LabelDeclarationOpns labelDeclarationOpns = GetNewLabelDeclarationOpns();

            //LabelAttributes
            LabelDeclarationAttributesOpns labelDeclAttrOpns;
            labelDeclarationOpns.Attributes = labelDeclAttrOpns = LabelDeclarationAttributesOpns.Fill(UId.GetValueOrDefault());

            //Label
            labelDeclarationOpns.Label = LabelOpns.Fill(this.IdentData);

            return true;
        }
    }
}
