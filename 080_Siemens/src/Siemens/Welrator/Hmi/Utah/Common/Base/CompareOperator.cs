namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// How a filter compares a value (EqualTo and GreaterThan are Equal and Greater).
	/// </summary>
	public enum CompareOperator
	{
		Equal,
		EqualTo = Equal,
		Greater,
		GreaterThan = Greater,
		GreaterOrEqual
	}
}
