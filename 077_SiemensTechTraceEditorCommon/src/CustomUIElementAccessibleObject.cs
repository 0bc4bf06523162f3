using System;
using System.Text.RegularExpressions;
using Siemens.Automation.UI.Controls.WindowlessFramework;

namespace Siemens.TechTrace.Editor.Common
{
	/// <summary>
	/// Accessibility object whose Description joins a fixed marker with name=value pairs, each
	/// ending in ';'.
	/// </summary>
	internal class CustomUIElementAccessibleObject : UIElementAccessibleObject
	{
		public CustomUIElementAccessibleObject(UIElement uiElement)
			: base(uiElement)
		{
			this.OwnerUiElement = uiElement;
		}

		/// <summary>
		/// UI Element as defining information for the AutomationMap.xml.
		/// Format of this property is: uitype=pe_application|pe_trigger;param1=paramValue|XML;param2=paramValue|XML;HasUIElement=true|false;param|XML
		/// All first four parameters are explained in the AutomationMap.xml. "param|XML" offers the chance to create individual parameters. The value in XML has to be true, false, numeric 
		/// or has to be enclosed by ' ' (e.g. param = 'value').
		/// </summary>
		public override string Description
		{
			get
			{
				// HasUIElement is written as True or False, from the bool's own ToString,
				// depending on whether the element has any children.
				return "PEUIElement;" + "HasUIElement=" + (this.OwnerUiElement.ChildUIElements.Count > 0) + ";" + this.CustomDescription;
			}
		}

		public void SetPropertyInDescription(string propertyName, string value)
		{
			if (string.IsNullOrEmpty(this.CustomDescription) == false)
			{
				// The name is escaped and must start the description or follow a ';', so only a
				// whole property name matches. The lazy prefix means the first occurrence wins.
				var pattern = @"^((?:.*?;)??" + Regex.Escape(propertyName) + @"\=)(.*?)(;.*)$";

				if (Regex.Match(this.CustomDescription, pattern).Success)
				{
					this.CustomDescription = Regex.Replace(this.CustomDescription, pattern, m => m.Groups[1].Value + value + m.Groups[3].Value);
				}
				else
				{
					// Each pair is stored with a trailing ';', which the pattern's third group
					// needs to find the end of the value.
					this.CustomDescription = this.CustomDescription + propertyName + "=" + value + ";";
				}
			}
			else
			{
				this.CustomDescription = propertyName + "=" + value + ";";
			}
		}

		private string CustomDescription { get; set; }

		private UIElement OwnerUiElement { get; }
	}
}
