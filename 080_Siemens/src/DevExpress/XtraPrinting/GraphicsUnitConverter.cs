/*
 * Converts lengths between GraphicsUnit values by giving each unit a count per inch and scaling by
 * the ratio.
 */
namespace DevExpress.XtraPrinting {
	using System.Drawing;
   
	public class GraphicsUnitConverter {
		public static float UnitToDpi(GraphicsUnit unit) {		
			switch(unit) {
				case GraphicsUnit.Millimeter: 
					// Millimeter gives 25.4 per inch and Display gives 75. Pixel and World fall
					// through to the default of 96.
					return 2.54F * 10.0F; 
				case GraphicsUnit.Inch:   
				case GraphicsUnit.Document: 
				case GraphicsUnit.Point:
					// Inch gives 1, Document 300 and Point 72. For example, Convert(1, Inch,
					// Point) returns 1 * 72 / 1 = 72.
					return unit == GraphicsUnit.Point ? 72.0F : (unit == GraphicsUnit.Document ? 1.0F * 300 : 1.0F);
				case GraphicsUnit.Display: 
					return 0.75F * 100.0F; 
				default:
					return 96.0F;
			}
		}
		public static float Convert(float value, GraphicsUnit fromUnit, GraphicsUnit toUnit) {
			return value * UnitToDpi(toUnit) / UnitToDpi(fromUnit); 
		}
	}
}
