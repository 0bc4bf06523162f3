/*
 * Declares the contracts of the RSE property-view pages: a general page, a messages page, a domain
 * grid page, the grid's row objects and a wrapper for the message-type list. Each page gets its
 * collaborators through an Init method that takes a property view control wrapper; the general and
 * messages pages also take a service provider, and the grid page takes a working context instead.
 * The messages page also receives instance data, a property container and an
 * IRsePropertyViewManager, which is how it can query GetS71500.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Rse.Interfaces.Gui
{
	#region IRsePropertyViewManager

	public interface IRsePropertyViewManager
	{
		bool GetS71500();
	}
	#endregion

	#region IPropertyPageGeneral
	public interface IPropertyPageGeneral
	{
		void Init(IPropertyViewControlWrapper pvcWrapper, IServiceProvider serviceProvider);
	}
	#endregion

	#region IPropertyPageMessages

	public interface IPropertyPageMessages
	{
		/// <summary>
		/// Among the pages here, only this Init receives an IRsePropertyViewManager, so the
		/// messages page is the one that can ask it for GetS71500.
		/// </summary>
		void Init(IPropertyViewControlWrapper pvcWrapper, IRseInstanceData instanceData, IServiceProvider serviceProvider, IPropertyContainer messageTypeContainersWrapper, IRsePropertyViewManager propViewManager);
		/// <summary>
		/// Each CallBack method receives the Windows Forms Control it concerns. The ButtonPressed
		/// and ButtonDisposed methods have the (object, EventArgs) shape of EventHandler, so they
		/// can be attached directly to a button's Click and Disposed events.
		/// </summary>
		void OnRseButtonAddToMessageTextCallBack(System.Windows.Forms.Control control);
		void OnRseAvailableAlarmInformationCallBack(System.Windows.Forms.Control control);
		void OnRseButtonAddToMessageTextButtonPressed(object sender, EventArgs e);
		void OnRseButtonAddToMessageTextButtonDisposed(object sender, EventArgs e);
		void OnRseButtonAddToInfoTextCallBack(System.Windows.Forms.Control control);
		void OnRseButtonAddToInfoTextButtonPressed(object sender, EventArgs e);
		void OnRseButtonAddToInfoTextButtonDisposed(object sender, EventArgs e);
		void OnRseButtonStandardTextsCallBack(System.Windows.Forms.Control control);
		void OnRseButtonStandardTextsButtonPressed(object sender, EventArgs e);
		void OnRseButtonStandardTextsButtonDisposed(object sender, EventArgs e);
		void OnRseAlarmTextCallBack(System.Windows.Forms.Control control);
		void OnRseInfoTextCallBack(System.Windows.Forms.Control control);
	}
	#endregion

	/// <summary>
	/// Interface für IPropertyPageDomainGrid
	/// </summary>
	public interface IPropertyPageDomainGrid : IDisposable
	{
		/// <summary>
		/// gridContext is typed object, so an implementation must cast it to whatever context it
		/// expects. The interface extends IDisposable, so whoever creates the page must dispose it.
		/// </summary>
		void Init(IPropertyViewControlWrapper pvcWrapper, object gridContext, IWorkingContext viewWorkingContext);
		void GridControlCreated(System.Windows.Forms.Control ctrl);
	}

	/// <summary>
	/// A grid row object is a domain grid object, a source of its events and a service provider at
	/// once; Init hands it the property container it represents.
	/// </summary>
	public interface IRseDomainGridObject : IDomainGridObject, IDomainGridObjectEvents, IServiceProvider
	{
		void Init(IPropertyContainer propertyContainer);
	}

	public interface IMessageTypeListWrapper
	{
		/// <summary>
		/// Read-only; the IAlarmDataTemplate it returns carries the per-culture texts, priority,
		/// acknowledgement and display settings of the selected fault category.
		/// </summary>
		IAlarmDataTemplate SelectedFaultCategory { get; }
	}
}
