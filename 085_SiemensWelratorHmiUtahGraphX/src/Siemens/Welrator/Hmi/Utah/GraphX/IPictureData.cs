using System;
using System.Drawing;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.GraphX
{
	/// <summary>
	/// An object that shows an image or an image list: the size, transparent colour, rotation and frame it
	/// shows the picture with.
	/// </summary>
	public interface IPictureData
	{
		/// <summary>The size the picture is shown with, and the screen item that shows it that large.</summary>
		Size GetPictureSize(HmiObjectHandle imageOrImageList, out IHmiScreenItem screenItem);

		Color GetTransparentColor(HmiObjectHandle imageOrImageList);

		ImageRotation GetRotation(HmiObjectHandle imageOrImageList);

		int GetFrameIndex(HmiObjectHandle imageOrImageList);
	}
}
