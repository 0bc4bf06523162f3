namespace Siemens.Welrator.Hmi.Utah.Scripting
{
	/// <summary>A user script of the project, which events of screens and screen modules call.</summary>
	public interface IUserScript
	{
	}
}
