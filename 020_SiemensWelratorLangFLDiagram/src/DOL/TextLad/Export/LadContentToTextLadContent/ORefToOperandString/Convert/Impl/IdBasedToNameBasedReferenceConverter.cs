/*
 * Turns an id-based reference into its operand name text. The reference's RefId is resolved
 * through the ident manager, and the resolved object and the reference's DisplayName go to the
 * operand name provider, whose string is returned unchanged. Both collaborators are checked at
 * construction, so Convert only has to check its own argument.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.Convert.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.TextLadOperandName.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.Convert.Impl
{
	internal class IdBasedToNameBasedReferenceConverter : IIdBasedToNameBasedReferenceConverter
	{
        private readonly IBaseIdentManager m_IdentManager;

		private readonly ITextLadOperandNameProvider m_TextLadOperandNameProvider;

		public IdBasedToNameBasedReferenceConverter(IBaseIdentManager identManager,
			ITextLadOperandNameProvider textLadOperandNameProvider)
		{
			m_IdentManager = identManager ?? throw new ArgumentNullException(nameof(identManager));
			m_TextLadOperandNameProvider =
				textLadOperandNameProvider ?? throw new ArgumentNullException(nameof(textLadOperandNameProvider));
		}

		public string Convert(IReferenceData reference)
		{
			if(reference == null)
			{
				throw new ArgumentNullException(nameof(reference));
			}

			// A RefId without a value is looked up as 0 rather than rejected here.
			return m_TextLadOperandNameProvider.GetTextLadNameForParameter(
				m_IdentManager.Get(reference.RefId.GetValueOrDefault()), reference.DisplayName);
		}
	}
}
