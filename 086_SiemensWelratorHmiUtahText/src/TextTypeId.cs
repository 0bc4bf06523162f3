/*
 * Text type ids whose first seven values are distinct powers of two, so no two of them share a
 * bit.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Summary description for TextTypeId.
	/// </summary>
	public enum TextTypeId
	{
		Messages		= 1,
		Screens 		= 2,
		Others			= 4,
		InfoHelp		= 8,
		
		MessageDefaultText	= 256,
		MessageInfoText		= 512,
		MessageOtherText	= 1024,
		/// <summary>
		/// All follows MessageOtherText and so is 1025; each later member adds one, so UNDEFINED is
		/// 1035 and Undefined is 1036.
		/// </summary>
		All,
		CustomSystemMessageText,
		MessagesDefaultText,
		MessagesInfoText,
		MessagesOtherText,
		NativeSystemInfoText,
		SimpleSystemMessageText,
		SystemWarningTextGroup,
		SystemWarningTextMultiLine,
		SystemWarningTextSingleLine,
		UNDEFINED,
		Undefined
	}
}
