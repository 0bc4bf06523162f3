namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// Where a tag's limit comes from: none, a constant (Const and Value name it too) or a tag.
	/// </summary>
	public enum ValueOptions
	{
		None,
		Constant,
		Const = Constant,
		Value = Constant,
		Tag
	}
}
