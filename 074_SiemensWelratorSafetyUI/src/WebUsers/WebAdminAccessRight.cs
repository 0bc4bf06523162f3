namespace Siemens.Welrator.Safety.UI.WebUsers
{
	public enum WebAdminAccessRight
	{
		None,
		FAdmin,
		/// <summary>
		/// A separate value, so "no right" and "right not known while offline" are not mixed up.
		/// </summary>
		NoOnlineConnection, // No online connection, no online acees rights.
		// Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
		NotAvailable = 3,
}
}
