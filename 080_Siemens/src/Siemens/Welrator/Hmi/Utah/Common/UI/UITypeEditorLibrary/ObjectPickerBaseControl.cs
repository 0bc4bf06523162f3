/*
 * Declares an empty class whose only member is a parameterless constructor that does nothing.
 */
using System.Resources;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	public class ObjectPickerBaseControl
	{
        public ObjectPickerBaseControl()
		{
		}
    }
}
