/*
 * Exposes the current single and multiple selection together with their context.
 */
using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
	public interface IPropertyClass
	{
		object SelectedObject { get;}
		object[] SelectedObjects { get;}
		Siemens.Welrator.Hmi.Utah.Common.Base.IContext Context  { get; }
	}
}
