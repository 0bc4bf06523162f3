namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Automation.Basics;

	/// <summary>
	/// Functions to get the local or remote Tooltip
	/// </summary>
	public interface IFLGSupplyTooltip
	{
		/// <summary>
		/// Returns a string containing the tooltip:
		/// either for the Frame at TooltipItem.TooltipOwnerLocation with TooltipItem.MessageId
		/// or for the interface at MappedMember
		/// </summary>
		/// <param name="contextInfo"> Context and frame which is responsible for the tooltip to display</param>
		/// <returns>The tooltip text.</returns>
		string GetTooltipText(IFLGContextInformation contextInfo);

		/// <summary>
		/// Refer GetTooltipText(IFLGContextInformation contextInfo)
		/// </summary>
		/// <param name="contextInfo">Context and frame which is responsible for the tooltip to display</param>
		/// <param name="cascadingText">Tool tip associated with the children and this way cascaded to the folder</param>
		/// <returns>The tooltip text.</returns>
		string GetTooltipText(IFLGContextInformation contextInfo, out string cascadingText);
	}
}
