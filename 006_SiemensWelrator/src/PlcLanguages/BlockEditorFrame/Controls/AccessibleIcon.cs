using System;
using System.Drawing;
using System.Reflection;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Dpi;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
	/// <summary>
	/// A class which has a freestanding icon instance, as well its resource image name.
	/// </summary>
	public class AccessibleIcon
	{
		/// <summary>
		/// Gets the icon containing the icon to which this instance represents
		/// </summary>
		public Icon Icon { get; }

		/// <summary>
		/// Gets the resource id value consisting of the image name as well as
		/// its containing assembly.
		/// </summary>
		public string ResourceId { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="AccessibleIcon"/> class.
		/// This instance loads an icon from a resource stream
		/// </summary>
		/// <param name="type">
		/// The <see cref="Type"/> instance which denotes the assembly which contains
		/// the embedded image
		/// </param>
		/// <param name="resourceName">The embedded image</param>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="resourceName"/> or <paramref name="type"/>
		/// argument is considered a null reference.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// The image resource could not be found, or its retrievel failed.
		/// </exception>
		public AccessibleIcon(Type type, string resourceName)
		{
			if (type == null)
			{
				throw new ArgumentNullException(nameof(type));
			}

			if (resourceName == null)
			{
				throw new ArgumentNullException(nameof(resourceName));
			}

			// Null was rejected above, so this only catches the empty string; null and empty are
			// kept apart so each reports its own exception type.
			if (string.IsNullOrEmpty(resourceName))
			{
				throw new ArgumentException("Argument is null or empty", nameof(resourceName));
			}

			// ImageResource locates the embedded image through the given type's assembly; IsValid
			// is checked before any icon is taken from it.
			var resource = new ImageResource(type, resourceName);
			if (!resource.IsValid)
			{
				throw new ArgumentException("Could not load resource", nameof(resourceName));
			}

			// The icon is always a logical 16x16 scaled to device pixels, so on a 150% display it
			// comes out at about 24x24.
			Icon = resource.Icon(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16), 0));
			string assemblyName = type.Assembly.GetName().Name;
			// The id joins the assembly's simple name, ".dll+" and the resource name, e.g.
			// "Palettes.dll+STARTM" for an assembly named Palettes.
			ResourceId = assemblyName + ".dll+" + resourceName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AccessibleIcon"/> class.
		/// This instance loads an icon from a resource stream with a specific image size.
		/// </summary>
		/// <param name="assembly">
		/// The <see cref="Assembly"/> instance which denotes the assembly which contains
		/// the embedded image
		/// </param>
		/// <param name="type">
		/// The resource type name used to locate the embedded image
		/// </param>
		/// <param name="image">
		/// The embedded image without any extension, e.g. 'STARTM' instead of 'STARTM.bmp'.
		/// </param>
		/// <param name="size">
		/// The size of the image, i.e. 32x32, 24x24, 16x16
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// One of the arguments: <paramref>
		///  <name>assembly</name>
		///  <name>type</name>
		///  <name>image</name>
		/// </paramref>, is considered a null reference.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// The image resource could not be found, or its retrievel failed.
		/// </exception>
		public AccessibleIcon(Assembly assembly, string type, string image, Size size)
		{
			if (assembly == null)
			{
				throw new ArgumentNullException(nameof(assembly));
			}

			if (type == null)
			{
				throw new ArgumentNullException(nameof(type));
			}

			if (image == null)
			{
				throw new ArgumentNullException(nameof(image));
			}

			// Null was already rejected above, so only an empty image name reaches this check.
			if (string.IsNullOrEmpty(image))
			{
				throw new ArgumentException("Argument is null or empty", nameof(image));
			}

			// The type name is checked after the image name, so when both are empty the error
			// names the image.
			if (string.IsNullOrEmpty(type))
			{
				throw new ArgumentException("Argument is null or empty", nameof(type));
			}

			var resource = new ImageResource(assembly, type, image);
			if (!resource.IsValid)
			{
				throw new ArgumentException("Could not load resource", nameof(image));
			}

			// Unlike the first constructor, the requested size is used as given and is not scaled
			// for DPI.
			Icon = resource.Icon(size);

			string assemblyName = assembly.GetName().Name;
			// Same id format as the first constructor, so one image gets one id whichever
			// constructor built it.
			ResourceId = assemblyName + ".dll+" + image;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AccessibleIcon"/> class.
		/// This instance accepts a wrapped instance of an <see cref="Icon"/> instance,
		/// while also containing data about the assembly which the image data is from.
		/// The icon argument contains the actual icon instance for the exposed properties.
		/// </summary>
		/// <param name="icon">The icon instance which will be encapsulated.</param>
		/// <param name="assembly">
		/// The <see cref="Assembly"/> instance which denotes the assembly which contains
		/// the embedded image
		/// </param>
		/// <param name="resourceName">
		/// The embedded image without any extension, e.g. 'STARTM' instead of 'STARTM.bmp'.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// One of the arguments: <paramref>
		///  <name>assembly</name>
		///  <name>icon</name>
		/// </paramref>, is considered a null reference.
		/// </exception>
		public AccessibleIcon(Icon icon, Assembly assembly, string resourceName)
		{
			if (icon == null)
			{
				throw new ArgumentNullException(nameof(icon));
			}

			if (assembly == null)
			{
				throw new ArgumentNullException(nameof(assembly));
			}

			if (resourceName == null)
			{
				throw new ArgumentNullException(nameof(resourceName));
			}

			if (string.IsNullOrEmpty(resourceName))
			{
				throw new ArgumentException("Argument is null or empty", nameof(resourceName));
			}

			// The icon is stored without copying, so disposing the caller's icon also affects this
			// instance.
			Icon = icon;
			string assemblyName = assembly.GetName().Name;
			ResourceId = assemblyName + ".dll+" + resourceName;
		}

		/// <summary>
		/// Provides an implicit conversion function from <see cref="AccessibleIcon"/>
		/// to <see cref="Icon"/>.
		/// </summary>
		/// <param name="accessibleIcon">The accessible instance</param>
		/// <returns>The instance of <see cref="Icon"/> wrapped, otherwise a null reference.</returns>
		public static implicit operator Icon(AccessibleIcon accessibleIcon)
		{
			// A null wrapper converts to a null Icon instead of throwing.
			return accessibleIcon?.Icon;
		}
	}
}
