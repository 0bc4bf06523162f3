/*
 * Selects among candidate identity assignments. CanSelect looks at the candidates alone, while
 * SelectAssignmentInformation also uses the block's attribute collection to return one assignment.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow.Assignment;
using Siemens.Welrator.Safety.Interface.KnowHow.LibBlockReadAccess;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Interfaces
{
	internal interface ILibBlockIdentitySelector
	{
		bool CanSelect(IEnumerable<IFBlockIdentityAssignment> identityAssignments);

		IFBlockIdentityAssignment SelectAssignmentInformation(IEnumerable<IFBlockIdentityAssignment> identityAssignments,
			ILibBlockAttributeCollection blockAttributes);
	}
}
