namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// How F1 finds the help of a registered object: the default (0) by its help keywords,
	/// CommandId by the command it stands for.
	/// </summary>
	public enum HelpKeyModes
	{
		CommandId = 1
	}
}
