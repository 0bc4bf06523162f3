using System;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Dynamics
{
	/// <summary>An animation or event script of a screen object, with the views of its elements.</summary>
	public interface IDynamicObject
	{
		/// <summary>The view of the primary element.</summary>
		IAnimationView AnimationViewElement { get; }

		/// <summary>The views (<see cref="IAnimationView"/>) of all its elements.</summary>
		IList AllAnimationViewElements { get; }
	}
}
