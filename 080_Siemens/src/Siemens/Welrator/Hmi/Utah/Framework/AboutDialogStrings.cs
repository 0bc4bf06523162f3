/*
 * A private constructor blocks outside instantiation, and the class has no other members.
 */
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
    class AboutDialogStrings
	{
		#region internal methods

		private AboutDialogStrings()
		{
		}

		#endregion internal methods
	}
}
