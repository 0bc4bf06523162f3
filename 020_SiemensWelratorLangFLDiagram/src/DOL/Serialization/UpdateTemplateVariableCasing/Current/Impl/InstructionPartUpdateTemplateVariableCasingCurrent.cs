using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateTemplateVariableCasing.Current.Impl
{
	/// <summary>
	/// Diese Klasse implementiert die Dekorator-Behandlung für die enthaltenen Instruction Parts.
	/// </summary>
	internal class InstructionPartUpdateTemplateVariableCasingCurrent : InstructionPartBaseCurrent
	{
		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="netBase">Net-Basisklasse</param>
		/// <param name="createInstructionPartExchangeToDecorate">Abstrahierte Ausgangsfunktion für die Änderung</param>
		public InstructionPartUpdateTemplateVariableCasingCurrent(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate) : base(netBase, createInstructionPartExchangeToDecorate)
		{
		}

		#region Eigenschaften

		/// <summary>
		/// Zugriff auf das IdentManager
		/// </summary>
		private IIdentManager IdentManager
		{
			// The cast requires that this part was created under a
			// NetUpdateTemplateVariableCasingCurrent.
			get { return ((NetUpdateTemplateVariableCasingCurrent)NetBase).IdentManager; }
		}

		/// <summary>
		/// Feedback 
		/// </summary>
		private IErrorFeedback ErrorFeedback
		{
			get { return NetBase.ErrorFeedback; }
		}

		/// <summary>
		/// CompileUnitId
		/// </summary>
		private int CompileUnitId
		{
			get { return ((NetUpdateTemplateVariableCasingCurrent)NetBase).CompileUnitId; }
		}
		#endregion

		#region InstructionPartBase Overrides

		/// <inheritdoc cref="InstructionPartBaseCurrent.UpdateData"/>
		protected override bool UpdateData()
		{
			var ret = base.UpdateData();

			//Wenn in der Beschreibung Template-Variablen angehängt sind, so ist dies der falsche Ort sie abzulegen. Das Auflösen ist so nicht einwandfrei 
			//möglich, dies ist hier in jedem Fall ein Fehler.
			if (PartData.TemplateCardinalities?.Count > 0 || PartData.TemplateOperations?.Count > 0 || PartData.TemplateTypes?.Count > 0)
			{
				ret = false;
				ErrorFeedback.LogPartError(ErrorKind.UnhandledValue, null);
			}
			else //Es wurden keine Template-Variablen angegeben. Das Updaten der evtl. vorhandenen Variablen kann mit Bordmitteln erledigt werden.
			{
				// A missing InstructionIdentRefId is looked up as 0. If no instruction is found,
				// nothing is updated and the base result is returned.
				var instruction = (IInstruction) IdentManager?.Get(InstructionData.InstructionIdentRefId.GetValueOrDefault()) ;
				if (instruction != null)
				{
					//Alle vorhandenen Template-Werte auslesen
					var templateValues = instruction.GetInstructionUsageForLocation(CompileUnitId, PartData.UId.GetValueOrDefault())?.TemplateValueHandler.GetTemplateValues();

					#region templateValues auslesen und für die Ausgabe vorbereiten


					//Wenn Template-Werte vorhanden sind, müssen sie korrigiert werden
					if (templateValues != null && templateValues.Count > 0)
					{
						//Template-Werte mit korrigierten Parametern erzeugen
						IList<TemplateValue> newTemplateValues = new List<TemplateValue>();
						// The name is corrected before the operation value, because the supported
						// operations are looked up under the corrected name. For example "op"
						// becomes "OP", and then the operations of "OP" are searched.
						foreach (var templateValueOld in templateValues)
						{
							//TemplateValue-Name Casing korrigieren
							var templateValueNew =UpdateTemplateVariableNameCasing(instruction, templateValueOld);

							//Operation über den Wert (Value) korrigieren (nur bei diesem Parametertyp kann diese definiert werden)
							templateValueNew =UpdateTemplateValueCasing(instruction, templateValueNew);

							newTemplateValues.Add(templateValueNew);
						}

						//Veränderte Template-Variablen an der Instruction hinterlegen
						instruction.SetTemplateValueCompilerSelectorAndImplementation(CompileUnitId, PartData.UId.Value, newTemplateValues, "Siemens.Welrator.IECPL", true, false);
					}
					#endregion
				}
			}

			return ret;
		}

		/// <summary>
		/// Korrigiert das Casing des TemplateNamens.
		/// </summary>
		/// <param name="instruction">Instruktion</param>
		/// <param name="templateValueOld">TemplateValue bevor änderung</param>
		/// <returns>Korrigiertes TemplateValue</returns>
		private TemplateValue UpdateTemplateVariableNameCasing(IInstruction instruction, TemplateValue templateValueOld)
		{
			//Wird die Umsetzung brauchen
			var templateValueNew = templateValueOld;

			// Only names of template parameters of the same type are candidates, so a cardinality
			// name is never matched against an operation name.
			var templatesOfInstructionWithSameType = GetTemplateNameDictForTemplateType(instruction, templateValueOld.Type);

			//Wenn der Name der Template-Variable case-sensitiv in dem Dictionary der Template-Variablenamen vorhanden ist, ist die Variable korrekt definiert
			var correctName = GetCorrectCasingForName(templateValueOld.Name, templatesOfInstructionWithSameType);

			// The comparison is ordinal. A new TemplateValue is created only when the spelling
			// differs; otherwise the same instance is returned.
			if (!String.Equals(correctName, templateValueOld.Name))
			{
				templateValueNew = new TemplateValue(templateValueOld.Type, correctName, templateValueOld.Value);
			}

			return templateValueNew;
		}

		/// <summary>
		/// Korrigiert das Casing des TemplateValues (nur für den TemplateType = Operation)
		/// </summary>
		/// <param name="instruction">Instruktion</param>
		/// <param name="templateValueOld">TemplateValue</param>
		/// <returns>Korrigiertes TemplateValue</returns>
		private TemplateValue UpdateTemplateValueCasing(IInstruction instruction, TemplateValue templateValueOld)
		{
			//Wird die Umsetzung brauchen
			var templateValueNew = templateValueOld;

			//Korrektur der Change-Variablen
			if (templateValueOld.Type == TemplateType.Operation)
			{
				// Only operation values supported for this variable name are candidates for the
				// corrected value.
				var templateOperationsOfInstruction = GetSupportedOperationValues(templateValueOld.Name, instruction);

				//Wenn der Name der Template-Variable case-sensitiv in dem Dictionary der Template-Variablenamen vorhanden ist, ist die Variable korrekt definiert
				var correctValue = GetCorrectCasingForName(templateValueOld.Value, templateOperationsOfInstruction);

				if (!String.Equals(correctValue, templateValueOld.Value))
				{
					templateValueNew = new TemplateValue(templateValueOld.Type, templateValueOld.Name, correctValue);
				}
			}

			return templateValueNew;
		}

		private IList<string> GetSupportedOperationValues(string name, IInstruction instruction)
		{
			return instruction.LibraryElementServices.GetTemplateOperations(name, "Siemens.Welrator.IECPL");
		}

		/// <summary>
		/// Erzeugt ein Verzeichnis der Template-Variablen auf Template-Name-Ebene
		/// </summary>
		/// <param name="instruction">Instruction</param>
		/// <param name="templateType">TemplateType</param>
		/// <returns>Dictionary</returns>
		private static IList<string> GetTemplateNameDictForTemplateType(IInstruction instruction, TemplateType templateType)
		{
			IList<string> templateNames = new List<string>();
			// The candidates keep the order in which the instruction declares its template
			// parameters.
			foreach (var templateParameter in instruction.TemplateParameterInfo.Where(a => a.Type == templateType))
			{
				templateNames.Add(templateParameter.Name);
			}
			return templateNames;
		}

		/// <inheritdoc cref="Algo.UpdateTemplateVariableCasing.GetCorrectCasingForName"/>
		private string GetCorrectCasingForName(string name, IList<string> possibleNames)
		{
			return Algo.UpdateTemplateVariableCasing.GetCorrectCasingForName(name, possibleNames);
		}
		#endregion
	}
}
