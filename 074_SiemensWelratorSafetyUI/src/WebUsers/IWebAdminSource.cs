/*
 * Supplies web user names and whether an online connection is available.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.UI.WebUsers
{
	internal interface IWebAdminSource
	{
		IEnumerable<string> GetUsers();

		bool IsConnectionAvailable { get; }
	}
}
