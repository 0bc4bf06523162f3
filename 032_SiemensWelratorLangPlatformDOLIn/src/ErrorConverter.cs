using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Lang.Platform.DOLInternal
{
	/// <summary>
	/// Hands a validation's severity on to the error state a property adapter shows: the levels below an error keep
	/// their name, every failure is an error.
	/// </summary>
	public static class ErrorConverter
	{
		public static ErrorState ToErrorState(this ErrorEnum errorEnum)
		{
			switch (errorEnum)
			{
				case ErrorEnum.Normal:
					return ErrorState.Normal;
				case ErrorEnum.OK:
					return ErrorState.Ok;
				case ErrorEnum.Information:
					return ErrorState.Information;
				case ErrorEnum.Warning:
					return ErrorState.Warning;
				default:
					return ErrorState.Error;
			}
		}
	}
}
