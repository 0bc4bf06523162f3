/*
 * Passes an HMI object collection to ListGridViewData and adds nothing else.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	public class TextListGridViewData : ListGridViewData
	{
		public TextListGridViewData( IHmiObjectCollection collection )
			: base(  collection )
		{
		}
	}
}
