using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Text;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// Edits the pictures of graphics in the picture editor of the system: a new picture from a file, or
	/// a picture of one language; each tells whether the graphic was changed.
	/// </summary>
	public interface IOleEditService
	{
		bool NewHmiImageFromFile(IHmiImage image, string imagePropertyName, bool supportGif);

		bool EditHmiImage(IHmiObject image, string languageName);
	}
}
