using System.Collections.Generic;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	///  This is the interface for online language manager
	/// </summary>
	public interface IOnlineLanguageManager: IHmiObjects
	{
		// method to retrieve the list of onlinelanguages of a device 
		IList<string> GetOnlineLanguages(IHmiObject device);
	
		// this method returns the number of languages of a device
		int GetNumberOfOnlineLanguages(HmiObjectHandle DeviceOnlineLanguageFolder);
	}
}
