/*
 * Produces a sequence of web admin presentations.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.UI.WebUsers
{
	internal interface IWebAdminPresenter
	{
		IEnumerable<IWebAdminPresentation> GenerateWebAdminPresentations();
	}
}
