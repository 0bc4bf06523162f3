namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Shows the handle of a tag (of a basic or a user-defined data type) as the tag's full name and
	/// finds the tag by that name again.
	/// </summary>
	public class HmiTagTypeWithUDTConverter : HmiObjectHandleTypeConverter
	{
		public HmiTagTypeWithUDTConverter()
			: base(TypeResolver.Tag)
		{
		}
	}
}
