/*
 * Holds one auto-hide entry: a display name, its icon, a rendered icon image, a rendered text
 * image and a saved rectangle. The image setters dispose the image currently held before storing
 * the new one. An image passed to a setter therefore belongs to this object and must not be used
 * once it has been replaced. The parameterless constructor is private, so every instance starts
 * with a name and an icon.
 */
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.AutoHideControl
{
	public class AutoHideClass
	{
		private Icon	displayIcon;
		private Image	textImage;
		private Image	iconImage;
		private string	displayName			= string.Empty;
		private Rectangle	savedRectangle;
		
		private AutoHideClass(){}

		public AutoHideClass(string name, Icon icon)
		{
			displayName = name;
			displayIcon = icon;
		}

		
		public string DisplayName
		{
			get
			{
				return displayName;
			}
			set
			{
				displayName = value;
			}
		}

		public Image IconImage
		{
			get
			{
				return iconImage;
			}
			set
			{
				if(iconImage != null)
				{
					iconImage.Dispose();
				}
				iconImage = value;
			}
		}

		public Image TextImage
		{
			get
			{
				return textImage;
			}
			set
			{
				if(textImage != null)
				{
					textImage.Dispose();
				}
				textImage = value;
			}
		}

		public Rectangle Rectangle
		{
			get
			{
				return savedRectangle;
			}
			set
			{
				savedRectangle = value;
			}
		}

		public Icon DisplayIcon
		{
			get { return displayIcon; }
			set { displayIcon = value; }
		}

	}
}
