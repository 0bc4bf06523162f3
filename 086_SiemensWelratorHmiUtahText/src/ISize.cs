using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// This is the common interface for objects where a font has to be used for calculating their size
	/// e.g. MultilingualSelectionView and TextItem. With no Font given the System font will be used.
	/// </summary>
	public interface ISize
	{
		/// <summary>
		/// Returns the MaxSize of a object regarding all elements it contains.
		/// </summary>
		Size MaxSize(Graphics graphics);
						
		/// <summary>
		/// Returns the size of the object in the edited language.
		/// </summary>
		/// <returns> Size </returns>
		Size CurrentSize(Graphics graphics);

		/// <summary>
		/// Returns the size of the object in the language given a
		/// specific LanguageName and using the Font given by the Font property.
		/// </summary>
		/// <param name="languageName"> "edited" for edited language, system language for "reference", or a specific language name. </param> 
		/// <returns> Size </returns>
		Size GetSize(string languageName, Graphics graphics);
	}
	}
