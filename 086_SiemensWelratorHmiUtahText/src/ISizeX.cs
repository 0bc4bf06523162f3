using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text		
{
	/// <summary>
	/// This is the common interface for objects where a font has to be used for calculating their size
	/// e.g. MultilingualSelectionView and TextItem. With no Font given the System font will be used.
	/// </summary>
	public interface ISizeX
	{
		/// <summary>
		/// Returns the MaxSize of a object with a certain TextFontHandle 
		/// </summary>
		Size MaxSize(Graphics graphics, HmiObjectHandle hmiFontHandle);
			
		/// <summary>
		/// Returns the size of the object in the edited language with a certain TextFontHandle
		/// </summary>
		/// <returns> Size </returns>
		Size CurrentSize(Graphics graphics, HmiObjectHandle hmiFontHandle);
			
		/// <summary>
		/// Returns the size of the object in a given language and with a certain TextFontHandle
		/// </summary>
		/// <param name="languageName"> "edited" for edited language, system language for "reference", or a specific language name. </param> 
		/// <returns> Size </returns>
		Size GetSize(string languageName, Graphics graphics, HmiObjectHandle hmiFontHandle);
	
		/// <summary>
		/// Returns the MaxSize of a object with a certain TextFontHandle, and the target Version of the Project. 
		/// </summary>
		Size MaxSize(Graphics graphics, HmiObjectHandle hmiFontHandle, bool windowsCE);

		/// <summary>
		/// Returns the MaxSize of a object with a certain TextFontHandle, and the target Version of the Project. 
		/// </summary>
		Size MaxSize(Graphics graphics, HmiObjectHandle hmiFontHandle, bool windowsCE, bool bMultiline);
	}
}
