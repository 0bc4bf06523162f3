using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// Static names of the host's own commands, as the command map keeps them
	/// (<see cref="ICommandMap.GetStaticSimotionId"/>). The names come from the embedded command map,
	/// which is not in this tree: "Delete" is this file's own choice.
	/// </summary>
	public sealed class TIAConstants
	{
		public const string Delete = "Delete";

		private TIAConstants()
		{
		}
	}
}
