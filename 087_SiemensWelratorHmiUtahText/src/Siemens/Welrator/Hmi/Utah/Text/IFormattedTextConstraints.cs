using System;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>The rules a formatted text must keep (formats, length, fields), as <see cref="IFormattedText"/> hands them out.</summary>
	public interface IFormattedTextConstraints
	{
	}
}
