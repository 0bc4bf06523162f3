/*
 * Reads, sets or toggles a switch; Set accepts a nullable bool.
 */
using System;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
	public interface IParallelCodeBlockCompileFeature
	{
		void Set(Nullable<bool> value);
		bool IsEnabled();
		void Toggle();
	}
}
