using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateTemplateVariableCasing.Current.Impl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateTemplateVariableCasing.Current
{
	/// <summary>
	/// Diese Klasse implementiert einen aktuellen Dekorator zur Korrektur der casings der TemplateVariablen.
	/// </summary>
	internal class FLDUpdateTemplateVariableCasingCurrent : FLDBaseCurrent
	{
		/// <summary>
		/// IdentManager für den Zugriff auf die Instructionsbeschreibung
		/// </summary>
		private IIdentManager m_IdentManager;

		/// <summary>
		/// Schnittstelle für den Zugriff auf die GateLib
		/// </summary>
		private IFLDGateLib m_GateLib;

		/// <summary>
		/// CompileUnitId
		/// </summary>
		private int m_CompileUnitId;

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="errorFeedback">Schnittstelle zur Rückmeldung von Fehlern an den Parser-Benutzer</param>
		/// <param name="fldExchangeToDecorate">FLD-Exchange zum abstrahierten dekorieren</param>
		/// <param name="szenario">gibt an, welche Szenario der FLD-Serialisierung ausgeführt werden kann</param>
		/// <param name="identManager">IdentManager</param>
		/// <param name="gateLib">GateLib</param>
		/// <param name="compileUnitId">CompileUnitId</param>
		public FLDUpdateTemplateVariableCasingCurrent(IErrorFeedback errorFeedback, IExchangeFLDContentCurrent fldExchangeToDecorate, SerializationSzenario szenario, IIdentManager identManager, IFLDGateLib gateLib, int compileUnitId) : base(errorFeedback, fldExchangeToDecorate, szenario)
		{
			// The IdentManager and GateLib are required. Each net decorator created below receives
			// them unchanged.
			if (identManager == null)
			{
				throw new ArgumentNullException(nameof(identManager));
			}

			if (gateLib == null)
			{
				throw new ArgumentNullException(nameof(gateLib));
			}

			m_IdentManager = identManager;
			m_GateLib = gateLib;
			// The compile unit id is not validated. Any value is handed on to the net decorator.
			m_CompileUnitId = compileUnitId;
		}

		#region BaseCurrent Overrides
		/// <inheritdoc cref="FLDBaseCurrent.GetNewBaseNet"/>
		protected override NetBaseCurrent GetNewBaseNet()
		{
			// Every net gets its own decorator bound to the same IdentManager, GateLib and compile
			// unit. The exchange net is only created when the lambda is invoked.
			return new NetUpdateTemplateVariableCasingCurrent(() =>
				{
					return FldExchangeToDecorate.AddNet();
				}, ErrorFeedback, new FactoryUpdateTemplateVariableCasingCurrent(), m_IdentManager, m_GateLib, m_CompileUnitId);
		}
		#endregion
	}
}
