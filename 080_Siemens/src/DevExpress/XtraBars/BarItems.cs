/*
 * Declares enums for bar button behavior and for bar item border styles.
 */
namespace DevExpress.XtraBars {
	public enum BarButtonStyle { 
		Default, 
		DropDown, 
		Check, 
	}
	public enum BarItemBorderStyle {
		None,
		Single,
		Lowered,
		Raised
	}
}
