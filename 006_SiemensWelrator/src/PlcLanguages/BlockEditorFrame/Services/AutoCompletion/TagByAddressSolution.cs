/*
 * Offers a tag by its absolute address, showing its data type, quoted name and comment. Matching
 * parses the input as an absolute address and accepts the tag when its address starts, ignoring
 * case, with either of the two mnemonic renderings of that input.
 */
using System;
using System.Drawing;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal class TagByAddressSolution : AutoCompleteSolution<ITagAccess>
    {
        public string SimpleName => DataObject.AbsoluteAddress;

        public TagByAddressSolution(ITagAccess access) : base(access, FinishingBehaviour.Adopt)
        {
        }

        public override Image Icon => DataObject.Icon;

        public override string Name => DataObject.AbsoluteAddress;

        public override string SortName => SimpleName;

        public override string Info => DataObject.DataType;

        public override string Extra => "\"" + DataObject.Name + "\"";

        public override string Comment => DataObject.Comment;

        protected override bool Matches(AutoCompletionInput input)
        {
            // Invalid absolute input rejects every tag. Otherwise, the address is rendered once
            // with Mnemonic.P and once with Mnemonic.E, so either rendering of the typed address
            // can match.
            if (input.Absolute.Result == Framework.Parser.ParserResult.Invalid)
                return false;

            string pnIntInp = input.Absolute.GetAddress(Mnemonic.P);
            string pnIntOutp = input.Absolute.GetAddress(Mnemonic.E);

            var result = SimpleName.StartsWith(pnIntInp, System.StringComparison.InvariantCultureIgnoreCase) ||
                         SimpleName.StartsWith(pnIntOutp, System.StringComparison.InvariantCultureIgnoreCase);

            return result;
        }
    }
}
