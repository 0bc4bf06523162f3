using System.ComponentModel;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The site of a component that shows an HMI object (a screen item in the editor): the object
	/// besides the services of the site.
	/// </summary>
	public interface IUtahSite : ISite
	{
		IHmiObject HmiObject { get; }
	}
}
