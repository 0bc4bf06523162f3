using System;

namespace Siemens.Welrator.Safety.Runtime.Cover
{
    /// <summary>
    /// Generator interface used to create or update the cover code for driver.
    /// </summary>
	public interface ICoverGenerator : IDisposable
	{
        /// <summary>
        /// Creates or updates the user interface of the cover driver blocks.
        /// </summary>
		void GenerateUserInterface();
	}
}
