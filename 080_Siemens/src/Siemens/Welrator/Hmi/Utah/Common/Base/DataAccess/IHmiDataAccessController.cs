using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.Base.DataAccess
{
	/// <summary>
	/// The manager a data access reads for: it holds the objects, and sets up its database access
	/// when the data access asks for it. Called in the context of the main thread only.
	/// </summary>
	public interface IHmiDataAccessController
	{
		/// <summary>The manager's objects that the selector chooses (all where it is null), in the manager's order.</summary>
		IList SelectObjects(IHmiObjectMemberSelector selector);

		/// <summary>Sets up the manager's database access; called once, by the first EnsureDatabaseAccessInitialized.</summary>
		void InitializeDatabaseAccess();
	}
}
