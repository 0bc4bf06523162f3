/*
 * Edits a list of part ident data by enumerating the parts, putting a new part in place of an
 * existing one, or creating a new part.
 */
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentDataToIdent.Interface
{
	internal interface IPartListEditor
	{
		IEnumerable<IIdentDataToIdentInPart> Parts{ get; }

		bool ReplacePart( IIdentDataToIdentInPart partToReplace, IIdentDataToIdentInPart newPart );

		IIdentDataToIdentInPart CreateNewPartFromEOM();
	}
}
