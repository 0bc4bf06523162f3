using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.AForLAD;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.PowerlineToTabToOr;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.Base;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.LADClassicToLADIec;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using CheckResult = Siemens.Welrator.Lang.FLDiagram.DOL.Check.PowerlineToTabToOr.TabBetweenPowerlineAndOrResult;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.LADIecToLADClassic
{
	/// <summary>
	/// Converts one network from the IEC ladder form to the classic form by parsing it into a tree
	/// and running the conversion checks on that tree.
	/// </summary>
	internal class LADIecToLADClassicLanguageConvert : LangConvertBase
	{
		public LADIecToLADClassicLanguageConvert(IFLDNet net)
			: base(net)

		{
		}

		private void SetDebugInformationTree(IFLDTree tree)
		{
			//first set the Tree for DebugInformation
			if (this.Net.DebugUnitInformationCreator is IDebugInformationLangConvInsideFBD)
			{
				((IDebugInformationLangConvInsideFBD)this.Net.DebugUnitInformationCreator).SetTree(tree);
			}
		}

		public bool LADIecToLADClassic(bool assumePlusTarget)
		{
			bool result = true;
			Net.InitNextNetUId();
			//First parse.
			//We want to get a ILADTree for further processing of the layouter


			//Get a Parser
			IFLDFldToTree parser = Net.AccessHelper.GetNewFldToTree();
			if (parser == null)
			{
				//there is no parser for this Language so no conversion necessary
				result = false;
				Tree = null;
			}
			else
			{
				SetDebugInformationTree(parser);
				//parse the old ILAD Drawing
				if (!parser.ToTree(false, true, assumePlusTarget))
				{
					result = false;
					Tree = null;
				}
			}

			// Tree is null on the failed paths above, so the checks must stay guarded by result.
			if (result && !new CheckAForLAD().Check(Tree))
				result = false;

			// A tab between the powerline and an OR makes the network not convertible; the check
			// runs only while the earlier steps succeeded.
			if (result && new CheckForTabBetweenPowerlineAndOr().RunCheck(Tree) == CheckResult.NotConvertible)
				result = false;

			Net.TempIdentContainer.PurgeCompilerBitRefs();

			//ensure that all references connected with wires are in the "correct" Layer to the wires
			//( eg. LAD<->FBD conversion, an ttanch was in Layer 1, FBD references are in Layer 0 )
			foreach (var wire in Net.Wires.Values)
			{
				// Runs even when conversion failed, so each wire's layer follows the layer of the
				// reference at its first connection.
				if (wire.AccessHelper.ConnectionCount > 0 && wire.Connections[0] is IFLDReference)
				{
					var cRef = wire.Connections[0] as IFLDReference;
					if (cRef.Wire != null)
						cRef.Wire.Layer.ElementLayer = cRef.Layer.ElementLayer;
				}
			}

			// Runs on every path, also when the parser is null or parsing failed.
			UpdateDebugInformationTree(parser);

			return result;
		}


	}
}
