/*
 * A UTAHControl whose only behaviour is painting its background in the theme's application
 * background colour.
 */
using System.Resources;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;


namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	internal class Spacer : UTAHControl
	{
		private Spacer() 
        {
            this.BackColor = Colors.ApplicationBackground;
		}
	}
}
