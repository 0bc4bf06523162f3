namespace Siemens.Welrator.Safety.UI.WebUsers
{
	/// <summary>
	/// One row of the web users list: a user name with its offline and online access rights.
	/// OnlineAccessRight is NoOnlineConnection when no connection is available.
	/// </summary>
	internal interface IWebAdminPresentation
	{
		/// <summary>
		/// Gets the user name.
		/// </summary>
		string UserName { get; }

		/// <summary>
		/// Gets the offline access right.
		/// </summary>
		/// <value>The offline access right.</value>
		WebAdminAccessRight OfflineAccessRight { get; }

		/// <summary>
		/// Gets the online access right.
		/// <remarks>Describes the webserver access right (if online connection is available).</remarks>
		/// </summary>
		/// <value>The online access right.</value>
		WebAdminAccessRight OnlineAccessRight { get; }
	}
}
