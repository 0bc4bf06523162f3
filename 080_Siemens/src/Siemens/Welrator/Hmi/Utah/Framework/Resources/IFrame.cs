namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// A frame that shows one view.
	/// </summary>
	public interface IFrame
	{
		IView AssociatedView { get; }
		void SetView(IView inView);
	}
}
