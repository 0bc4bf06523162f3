using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils
{
	/// <summary>
	/// Used to access the snap-instances of the framework
	/// </summary>
	public class SnapIns
	{
		//---------------------------------------------------------------------
		/// <summary>
		/// instance of the UiSimplifier this readonly instance belongs to 
		/// used to acccess the snap-instances
		/// </summary>
		private UiSimplifier simplifier;

		//---------------------------------------------------------------------
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="simpl">instance of the UiSimplifier this readonly instance belongs to 
		/// used to acccess the snap-instances</param>
		public SnapIns(UiSimplifier simpl)
		{
			// Only a reference to the simplifier is kept. Each property below asks the SnapInHost
			// again on every access, so nothing is cached here.
			simplifier = simpl;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// gets the snap in instance for library content
		/// </summary>
		public ISnapIn LibrarySnapIn
		{
			// Resolves by the type key from TypeResolver, and the result is whatever the snap-in
			// host maps to that key. When no host service is available, access fails the same way
			// GetSnapInForHmiObject does.
			get { return simplifier.GetSnapInForHmiObject(TypeResolver.LibraryLink); }
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// gets snap-in for screen type
		/// </summary>
		public ISnapIn ScreenModuleTypeSnapIn
		{
			get { return simplifier.GetSnapInForHmiObject(TypeResolver.ScreenModuleType); }
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// gets snap-in for screen content
		/// </summary>
		public ISnapIn ScreenSnapIn
		{
			get { return simplifier.GetSnapInForHmiObject(TypeResolver.Screen); }
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// gets snap instance for text list content
		/// </summary>
		public ISnapIn TextListSnapIn
		{
			get { return simplifier.GetSnapInForHmiObject(TypeResolver.TextList); }
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// gets snapin for image list content
		/// </summary>
		public ISnapIn ImageListSnapIn
		{
			get { return simplifier.GetSnapInForHmiObject(TypeResolver.ImageList); }
		}
		//---------------------------------------------------------------------
	}
}
