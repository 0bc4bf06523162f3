/*
 * Provides an HMI object whose only own member, ShortName, starts as "<EmptyItem>" and may be
 * reassigned.
 */
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.InstanceViewGrid
{
    public class InstanceViewDataEmptyObject : Siemens.Welrator.Hmi.Utah.Common.Base.HmiObject
	{
		public string ShortName
		{
			get
			{
				return this.shortName;
			}
			set
			{
				this.shortName = value;
			}
		}
		private string shortName = "<EmptyItem>";
	}
}
