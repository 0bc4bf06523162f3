using System;

namespace Siemens.Welrator.Hmi.Utah.Project
{
	/// <summary>
	/// How strong a password is. None to Excellent are the scores 0 to 4 of the simple rating; Poor
	/// and Fair are levels of the finer one.
	/// </summary>
	public enum ProjectPasswordStrength
	{
		None = 0,
		Weak = 1,
		Middle = 2,
		Strong = 3,
		Excellent = 4,
		Poor,
		Fair
	}
}
