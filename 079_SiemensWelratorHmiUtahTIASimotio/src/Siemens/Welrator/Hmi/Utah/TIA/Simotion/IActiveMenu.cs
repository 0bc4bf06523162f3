namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// A menu of the motion link that the workbench shows only while an HMI editor is active: the
	/// frame manager shows and hides it with the editors.
	/// </summary>
	public interface IActiveMenu
	{
		/// <summary>Whether the menu belongs to the active HMI editors (else it is always there).</summary>
		bool IsActiveMenu { get; }

		/// <summary>Whether the menu is shown now.</summary>
		bool VisibleState { get; set; }
	}
}
