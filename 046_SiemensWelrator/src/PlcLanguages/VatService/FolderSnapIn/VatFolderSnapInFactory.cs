/*
 * Creates VatFolderSnapIn instances for the folder service as an IDlc component attached to one
 * working context. Attach stores the context and clears the detaching flag, and PreDetach sets the
 * flag again. Once the flag is set, getInstance stops producing snap-ins. Each new snap-in has
 * automatic force data creation turned off while the engineering state reports import mode.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.FolderSnapIn
{
	using System;
	using Siemens.Automation.Basics;
	using Siemens.Automation.DomainServices.FolderService;
	using Siemens.Automation.Openness.State;
	using Siemens.Welrator.Lang.VatService.Internal.FolderService;

	/// <summary>
	/// Implementation of the IFolderBLImplementationFactory interface
	/// </summary>
	public class VatFolderSnapInFactory : IDlc, IFolderBLImplementationFactory
	{
		private IWorkingContext m_WorkingContext;
		private bool m_Detaching;

		#region IDlc

		string IDlc.ClassName
		{
			get { return GetType().FullName; }
		}

		IWorkingContext IDlc.WorkingContext
		{
			get { return m_WorkingContext; }
		}

		bool IDlc.Attach(IWorkingContext workingContext)
		{
			m_Detaching = false;
			m_WorkingContext = workingContext;
			return true;
		}

		void IDlc.PostAttach()
		{
		}

		/// <summary>
		/// A clone is a fresh factory attached to the given context. A null context throws
		/// DlcManagerException instead of producing an unattached copy.
		/// </summary>
		IDlc IDlc.Clone(IWorkingContext workingContext)
		{
			if (workingContext == null)
			{
				Exception ex = new DlcManagerException("workingContext");
				throw ex;
			}
			IDlc obj = new VatFolderSnapInFactory();
			obj.Attach(workingContext);
			return obj;
		}

		PreDetachResults IDlc.CanUnload
		{
			get { return PreDetachResults.Free; }
		}

		void IDlc.Detach()
		{
			// No implementation required !
		}

		void IDlc.PreDetach()
		{
			m_Detaching = true;
		}

		#endregion

		#region IFolderBLImplementationFactory

		IFolderBL IFolderBLImplementationFactory.getInstance()
		{
			// After PreDetach, the folder service gets null instead of a snap-in, until Attach
			// clears the flag.
			if (m_Detaching)
			{
				return null;
			}

			var snapIn = new VatFolderSnapIn();
            // A missing engineering state is treated as fatal rather than defaulting the
            // auto-creation flag.
            IEngineeringState state = StateFactory.CreateEngineeringStateInstance(m_WorkingContext, true);
		    if (state == null)
		    {
                throw new InvalidOperationException("Can not load Siemens.Automation.Openness.State.EngineeringState!");
		    }
		    snapIn.AutoCreateObjects = !state.ImportMode;
			return snapIn;
		}

		#endregion
	}
}
