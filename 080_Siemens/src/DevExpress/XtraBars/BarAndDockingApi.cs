/*
 * Declares bar docking types: BarCanDockStyle flags combine, and All is 31 with every flag set;
 * BarDockStyle picks a single side or None.
 */
using System;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.Skins;
using DevExpress.XtraBars.Docking;
namespace DevExpress.XtraBars {
	[Flags]
	public enum BarCanDockStyle { 
		Floating = 1, 
		Left = 2, 
		Top = 4, 
		Right = 8, 
		Bottom = 16, 
		All = 1 + 2 + 4 + 8 + 16
	}
	public enum BarDockStyle { None, Left, Top, Right, Bottom }
}
