/*
 * Converts a net's tree into FBD: a converter built on the net hijacks the current tree root, the
 * net is reset, a one-arm AND is inserted at the converter's root, and the net's language switches
 * to FBD only if ToFup succeeds.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.Base;
using TreeToFupConverter = Siemens.Welrator.Lang.FLDiagram.DOL.Tree.TreeToFup.TreeToFup;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.TreeToFup
{
    internal class TreeToFupLanguageConvert : LangConvertBase
    {
        public TreeToFupLanguageConvert(IFLDNet net) : base(net)
        {
        }

        public bool TreeToFup()
        {
            // Returns false without changing the net when either the net or its tree is missing.
            if (Net == null || Tree == null)
            {
                return false;
            }

            IFLDTreeToFup treeToFup = new TreeToFupConverter(Net);

            Tree = treeToFup.Hijack(Tree.Root);

            // The reset comes after Hijack, so the tree from Tree.Root is already taken before the
            // net is reset.
            Net.Reset(true);

            if (treeToFup.Root != null)
            {
                treeToFup.Root.InsertOneArmAnd();
            }

            bool convertResult = treeToFup.ToFup(false);

            if (convertResult == true)
            {
                Net.Language = ProgrammingLanguage.FBD;
            }

            return convertResult;
        }
    }
}
