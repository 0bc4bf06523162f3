namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Summary description for IHmiOnlineLanguage.
	/// </summary>
	public interface IHmiOnlineLanguage : Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject, Siemens.Welrator.Hmi.Utah.Common.Base.ICachedObject
	{
		// retrieve the value of the DownloadOrder property
		int	DownloadOrder { get; set;}

		// method to exchange the download order numbers of two onlinelanguages
		void ExchangeDownloadOrder(IHmiOnlineLanguage	onlineLanguage);
	}
}
