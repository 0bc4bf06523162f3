using System;
using System.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
	/// <summary>
	/// Debug block supplier facade for classic debug information.
	/// </summary>
	internal class DebugBlockSupplierFacadeClassic : DebugBlockSupplierFacadeBase, IDebugBlockSupplierClassic
	{
		#region Properties
		/// <summary>
		/// Gets the attached <see cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.DebugBlockSupplierClassic" />.
		/// </summary>
		protected Siemens.Welrator.PlcLanguages.BlockLogic.IDebugBlockSupplierClassic AttachedDebugBlockSupplierClassic
		{
			get
			{
				// Null when the attached supplier is missing or does not implement the classic
				// interface; both cases end in NotImplementedException in the Append and Get
				// methods.
				return AttachedDebugBlockSupplier as Siemens.Welrator.PlcLanguages.BlockLogic.IDebugBlockSupplierClassic;
			}
			set
			{
				AttachedDebugBlockSupplier = value;
			}
		}
		#endregion

		#region IIecplDlc Member
		/// <summary>
		/// ICIecplDlc.Clone
		/// </summary>
		public override Siemens.Automation.Basics.IDlc Clone(Siemens.Automation.Basics.IWorkingContext workingContext)
		{
			// The clone is a fresh facade without the attached supplier or break point facade;
			// those are recreated on demand.
			DebugBlockSupplierFacadeClassic result = new DebugBlockSupplierFacadeClassic();
			((Siemens.Automation.Basics.IDlc)result).Attach(workingContext);
			return result;
		}
		#endregion

		#region Template Methods Implementation
		/// <summary>
		/// Gets a new debug block supplier from debug information factory.
		/// </summary>
		/// <param name="debugInformationFactory">The debug information factory.</param>
		/// <returns>A <see cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.DebugBlockSupplierClassic" /> for an <see cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlock" />.</returns>
		protected override Siemens.Welrator.PlcLanguages.BlockLogic.IDebugBlockSupplier GetNewDebugBlockSupplierFromDebugInformationFactory(IDebugInformationFactory debugInformationFactory)
		{
			Siemens.Welrator.PlcLanguages.BlockLogic.IDebugBlockSupplier result = null;
			if (debugInformationFactory != null)
			{
				result = debugInformationFactory.GetNewDebugBlockSupplier();
			}
			return result;
		}
		#endregion

		#region IDebugBlockSupplierClassic Member
		/// <summary>
		/// Appends the compiler settings.
		/// </summary>
		/// <param name="compilerSettings">compiler settings.</param>
		/// <exception cref="T:System.NotImplementedException">The debug information factory does not implement the <see cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.IDebugBlockSupplierClassic" /> interface.</exception>
		public void AppendCompilerSettings(string compilerSettings)
		{
			// The supplier may have been dropped or replaced since the last call, so it is
			// rechecked before each write.
			this.CheckAttachedDebugBlockSupplierExists();
			if (this.AttachedDebugBlockSupplierClassic != null)
			{
				this.AttachedDebugBlockSupplierClassic.AppendCompilerSettings(compilerSettings);
			}
			else
			{
				// Raised both for a locked block and for a supplier without the classic interface,
				// not only the latter.
				throw new NotImplementedException();
			}
		}
		/// <summary>
		/// Gets the saved compiler settings.
		/// </summary>
		/// <returns>Compiler settings.</returns>
		public string GetSavedCompilerSettings()
		{
			this.CheckAttachedDebugBlockSupplierExists();
			if (this.AttachedDebugBlockSupplierClassic != null)
			{
				return this.AttachedDebugBlockSupplierClassic.GetSavedCompilerSettings();
			}
			throw new NotImplementedException();
		}

		/// <summary>
		/// Appends the network.
		/// </summary>
		/// <param name="netIndex">Index of the net.</param>
		/// <param name="netRefId">The net reference id.</param>
		/// <param name="beginSAC">The begin SAC.</param>
		/// <param name="endSAC">The end SAC.</param>
		/// <param name="length">The length.</param>
		/// <exception cref="T:System.NotImplementedException">The debug information factory does not implement the <see cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.IDebugBlockSupplierClassic" /> interface.</exception>
		public void AppendNetwork(Int32 netIndex, Int32 netRefId, Int64 beginSAC, Int64 endSAC, Int64 length)
		{
			this.CheckAttachedDebugBlockSupplierExists();
			if (this.AttachedDebugBlockSupplierClassic != null)
			{
				this.AttachedDebugBlockSupplierClassic.AppendNetwork(netIndex, netRefId, beginSAC, endSAC, length);
			}
			else
			{
				throw new NotImplementedException();
			}
		}
		/// <summary>
		/// Appends the network begin SAC.
		/// </summary>
		/// <param name="netIndex">Index of the net.</param>
		/// <param name="beginSAC">The begin SAC.</param>
		/// <exception cref="T:System.NotImplementedException">The debug information factory does not implement the <see cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.IDebugBlockSupplierClassic" /> interface.</exception>
		public void AppendNetworkBeginSAC(Int32 netIndex, Int64 beginSAC)
		{
			this.CheckAttachedDebugBlockSupplierExists();
			if (this.AttachedDebugBlockSupplierClassic != null)
			{
				this.AttachedDebugBlockSupplierClassic.AppendNetworkBeginSAC(netIndex, beginSAC);
			}
			else
			{
				throw new NotImplementedException();
			}
		}
		/// <summary>
		/// Appends the network end SAC.
		/// </summary>
		/// <param name="netIndex">Index of the net.</param>
		/// <param name="endSAC">The end SAC.</param>
		/// <exception cref="T:System.NotImplementedException">The debug information factory does not implement the <see cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.IDebugBlockSupplierClassic" /> interface.</exception>
		public void AppendNetworkEndSAC(Int32 netIndex, Int64 endSAC)
		{
			this.CheckAttachedDebugBlockSupplierExists();
			if (this.AttachedDebugBlockSupplierClassic != null)
			{
				this.AttachedDebugBlockSupplierClassic.AppendNetworkEndSAC(netIndex, endSAC);
			}
			else
			{
				throw new NotImplementedException();
			}
		}
		/// <summary>
		/// Appends the network length.
		/// </summary>
		/// <param name="netIndex">Index of the net.</param>
		/// <param name="length">The length.</param>
		/// <exception cref="T:System.NotImplementedException">The debug information factory does not implement the <see cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.IDebugBlockSupplierClassic" /> interface.</exception>
		public void AppendNetworkLength(Int32 netIndex, Int64 length)
		{
			this.CheckAttachedDebugBlockSupplierExists();
			if (this.AttachedDebugBlockSupplierClassic != null)
			{
				this.AttachedDebugBlockSupplierClassic.AppendNetworkLength(netIndex, length);
			}
			else
			{
				throw new NotImplementedException();
			}
		}
		/// <summary>
		/// Appends the network reference id.
		/// </summary>
		/// <param name="netIndex">Index of the net.</param>
		/// <param name="netRefId">The net reference id.</param>
		/// <exception cref="T:System.NotImplementedException">The debug information factory does not implement the <see cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.IDebugBlockSupplierClassic" /> interface.</exception>
		public void AppendNetworkRefId(Int32 netIndex, Int32 netRefId)
		{
			this.CheckAttachedDebugBlockSupplierExists();
			if (this.AttachedDebugBlockSupplierClassic != null)
			{
				this.AttachedDebugBlockSupplierClassic.AppendNetworkRefId(netIndex, netRefId);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Writes the XML.
		/// </summary>
		/// <returns>Xml as string.</returns>
		public String WriteXml()
		{
			String returnValue = null;
			// Unlike the Append methods this does not refresh the supplier and returns null
			// instead of throwing when none is attached.
			if (this.AttachedDebugBlockSupplierClassic != null)
			{
				returnValue = this.AttachedDebugBlockSupplierClassic.WriteXml();
			}
			return returnValue;
		}
		#endregion

		#region IServiceProvider Member
		/// <summary>
		/// Gets the service object of the specified type.
		/// </summary>
		/// <param name="serviceType">An object that specifies the type of service object to get.</param>
		/// <returns>
		/// A service object of type <paramref name="serviceType" />.
		/// -or-
		/// null if there is no service object of type <paramref name="serviceType" />.
		/// </returns>
		public override object GetService(Type serviceType)
		{
			// Services from the base class take precedence; only unresolved requests fall back to
			// this facade.
			Object returnValue = base.GetService(serviceType);
			if (returnValue == null)
			{
				if (serviceType == typeof(Siemens.Welrator.PlcLanguages.BlockLogic.IDebugBlockSupplierClassic))
				{
					returnValue = this;
				}
				else if (serviceType == typeof(Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugBreakPointSupplier))
				{
					// Created lazily once and cached, so repeated requests return the same break
					// point facade.
					if (this.DebugBlockBreakPointServiceFacadeBase == null)
					{
						this.DebugBlockBreakPointServiceFacadeBase = new DebugBlockBreakPointServiceFacadeClassic(this);
					}
					return this.DebugBlockBreakPointServiceFacadeBase;
				}
			}
			return returnValue;
		}
		#endregion
	}
}
