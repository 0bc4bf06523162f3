using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateTemplateVariableCasing.Current.Impl
{
	/// <summary>
	/// Diese Klasse implementiert die aktuelle Dekorator-Behandlung für die Net-Ebene.
	/// </summary>
	internal class NetUpdateTemplateVariableCasingCurrent : NetBaseCurrent
	{
		/// <summary>
		/// Zugriff auf den IdentManager
		/// </summary>
		private IIdentManager m_IdentManager;

		/// <summary>
		/// Zugriff auf die GateLib
		/// </summary>
		private IFLDGateLib m_GateLib;

		/// <summary>
		/// Id der aktuell bearbeiteten CompileUnit
		/// </summary>
		private int m_CompileUnitId;

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="createExchangeToDecorateForFLD">Ausgangsfunktion</param>
		/// <param name="errorFeedback">Schnittstelle zur Rückmeldung von Fehlern an den Parser-Benutzer</param>
		/// <param name="factory">Factory für ableitende Elemente</param>
		/// <param name="identManager">IdentManager</param>
		/// <param name="gateLib">GateLib dieses Systems</param>
		/// <param name="compileUnitId">Id der aktuell bearbeiteten CompileUnit</param>
		public NetUpdateTemplateVariableCasingCurrent(Func<IExchangeNetCurrent> createExchangeToDecorateForFLD, IErrorFeedback errorFeedback, FactoryCurrent factory, IIdentManager identManager, IFLDGateLib gateLib, int compileUnitId) : base(createExchangeToDecorateForFLD, errorFeedback, factory)
		{
			// The checks repeat here because this constructor is public and can be called without
			// the file-level decorator.
			if (identManager == null)
			{
				throw new ArgumentNullException("identManager");
			}

			if (gateLib == null)
			{
				throw new ArgumentNullException("gateLib");
			}

			m_IdentManager = identManager;
			m_GateLib = gateLib;
			m_CompileUnitId = compileUnitId;
		}

		/// <summary>
		/// IdentManager
		/// </summary>
		public IIdentManager IdentManager
		{
			get { return m_IdentManager; }
		}

		/// <summary>
		/// GateLib
		/// </summary>
		public IFLDGateLib GateLib
		{
			get { return m_GateLib; }
		}

		/// <summary>
		/// CompileUnitId
		/// </summary>
		public int CompileUnitId
		{
			get { return m_CompileUnitId; }
		}

		/// <inheritdoc cref="NetBaseCurrent.UpdateData"/>
		protected override bool UpdateData()
		{
			// The read-only registration is held for the whole net update, including all parts,
			// and is released even when an exception is thrown.
			using (IdentManager.Register(IdentManagerRegisterMode.ReadOnly))
			{
				return base.UpdateData();
			}
		}
	}
}
