using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The resource ids of the undo-list names shared by the editors; ResourceType holds their texts.
	/// </summary>
	public static class CommonTransactionNames
	{
		public static readonly Type ResourceType = typeof(CommonTransactionNames);

		public const string CreateObject = "CreateObject";
		public const string DeleteObject = "DeleteObject";
		public const string EditObject = "EditObject";
		public const string PasteObject = "PasteObject";
		public const string RenameObject = "RenameObject";
		public const string ReplaceObject = "ReplaceObject";

		public const string CtrlCut = "CtrlCut";
		public const string CtrlDelete = "CtrlDelete";
		public const string CtrlDragDrop = "CtrlDragDrop";
		public const string CtrlPaste = "CtrlPaste";
		public const string CtrlTyping = "CtrlTyping";
		public const string CtrlUnknown = "CtrlUnknown";
	}
}
