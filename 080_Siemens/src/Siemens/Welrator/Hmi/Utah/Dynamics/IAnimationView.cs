using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Dynamics
{
	/// <summary>The view of an animation (or event script) of a screen object, with the object it works on.</summary>
	public interface IAnimationView
	{
		/// <summary>The object (e.g. a tag) the animation is bound to.</summary>
		HmiObjectHandle SelectedObject { get; }
	}
}
