using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateTemplateVariableCasing.Current.Impl
{
	/// <summary>
	/// Diese Klasse implementiert die aktuelle Dekorator-Behandlung für die TemplateVariablen der CallParts. 
	/// </summary>
	internal class CallPartUpdateTemplateVariableCasingCurrent : CallPartBaseCurrent
	{
		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="netBase">Net-Basisklasse</param>
		/// <param name="createCallPartExchangeToDecorate">Abstrahierte Ausgangsfunktion für die Änderung</param>
		public CallPartUpdateTemplateVariableCasingCurrent(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate) : base(netBase,createCallPartExchangeToDecorate)
		{
		}

		#region Eigenschaften

		/// <summary>
		/// Feedback
		/// </summary>
		private IErrorFeedback ErrorFeedback
		{
			get { return NetBase.ErrorFeedback; }
		}

		#endregion

		#region CallPartBase Overrides

		/// <inheritdoc cref="PartBaseCurrent.UpdateData"/>
		protected override bool UpdateData()
		{
			// The base update runs first. Its result is kept unless template values are found,
			// which turns it to false.
			var ret = base.UpdateData();

			//Wenn das Partelement TemplateVariable-Statments für die Cardinality liefert, so ist dies ein Fehler
			if (PartData?.TemplateCardinalities?.Count > 0)
			{
				ret = false;
				foreach (TemplateCardinalityCurrent templateCardinality in PartData.TemplateCardinalities)
				{
					LogPartErrorForTemplateVariableValueForNotExistingVariable(templateCardinality.Name, TemplateType.Cardinality);
				}
			}
			
			//Wenn das Partelement TemplateVariable-Statments für die Operation liefert, so ist dies ein Fehler
			if (PartData?.TemplateOperations?.Count > 0)
			{
				ret = false;
				foreach (TemplateOperationCurrent templateOperation in PartData.TemplateOperations)
				{
					LogPartErrorForTemplateVariableValueForNotExistingVariable(templateOperation.Name, TemplateType.Operation);
				}
			}

			//Wenn das Partelement TemplateVariable-Statments für die Type liefert, so ist dies ein Fehler
			if (PartData?.TemplateTypes?.Count > 0)
			{
				ret = false;
				foreach (TemplateTypeCurrent templateType in PartData.TemplateTypes)
				{
					LogPartErrorForTemplateVariableValueForNotExistingVariable(templateType.Name, TemplateType.Type);
				}
			}

			return ret;
		}
		#endregion

		#region Hilfsfunktionen

		/// <summary>
		/// Schreibt einen Verwendungsfehler mit der Schnittstelle Feedback in den Ergebnisfluß.
		/// </summary>
		/// <param name="userDefinedTemplateName">Name des Benutzerdefinierten Template</param>
		/// <param name="templateType">Typ des definierten Template</param>
		private void LogPartErrorForTemplateVariableValueForNotExistingVariable(string userDefinedTemplateName, TemplateType templateType)
		{
			// Only the part UId, the template name and the template kind are filled in. PartData
			// is non-null here because the callers run only inside the non-null checks.
			ErrorFeedback.LogPartError(ErrorKind.TemplateVariableValueForNotExistingVariable,
				ErrorFeedbackExtension.GetNewExtendedErrorInfo(
					null,
					PartData.UId,
					null,
					null,
					null,
					null,
					null,
					null,
					null,
					null,
					userDefinedTemplateName,
					templateType,
					null
					));
		}
		#endregion
	}
}
