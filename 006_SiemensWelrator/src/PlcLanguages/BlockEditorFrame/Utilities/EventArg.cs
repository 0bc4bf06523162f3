using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities
{
	/// <summary>
	/// Genric EventArg for simple usage
	/// </summary>
	/// <typeparam name="TArgument"></typeparam>
	internal class EventArg<TArgument> : EventArgs
	{
		/// <summary>
		/// Set once in the constructor; it may hold null or a default value, which handlers must
		/// allow for.
		/// </summary>
		private readonly TArgument m_Argument;

		/// <summary>
		/// Encapsulated argument
		/// </summary>
		public TArgument Argument { get { return m_Argument; } }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="argument">the argument</param>
		public EventArg(TArgument argument)
		{
			m_Argument = argument;
		}
	}
}
