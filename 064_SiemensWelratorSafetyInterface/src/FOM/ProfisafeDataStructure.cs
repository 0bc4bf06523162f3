using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Interface.FOM
{
	public class ProfisafeDataStructure : IProfisafeDataStructure
	{
		public uint IndexOf(ICoverChannelCriteria coverChannelCriteria)
		{
			if (coverChannelCriteria == null)
			{
				throw new ArgumentNullException("coverChannelCriteria");
			}

			// The byte offset is counted from zero, in the order GetAllCoverChannelCriterias
			// returns the channels.
			return (this.GetIndexWithStartIndex(coverChannelCriteria, coverChannelCriteria.CoverCriteria.GetAllCoverChannelCriterias(), 0));
		}

		public uint QualifierByteIndexOf(ICoverChannelCriteria coverChannelCriteria)
		{
			if (coverChannelCriteria == null)
			{
				throw new ArgumentNullException("coverChannelCriteria");
			}

			return this.QualifierIndex(coverChannelCriteria.CoverCriteria, coverChannelCriteria);
		}

		public uint QualifierByteIndexOf(ICoverChannelCriteria coverChannelCriteria, ICoverCriteria inputCoverCriteria)
		{
			if (coverChannelCriteria == null)
			{
				throw new ArgumentNullException("coverChannelCriteria");
			}
			if (inputCoverCriteria == null)
			{
				throw new ArgumentNullException("inputCoverCriteria");
			}

			return this.QualifierIndex(inputCoverCriteria, coverChannelCriteria);
		}

		/// <summary>
		/// Adds the byte length of every channel ahead of the match to the given start index;
		/// throws InvalidOperationException when the channel is absent from the sequence.
		/// </summary>
		private uint GetIndexWithStartIndex(ICoverChannelCriteria coverChannelCriteria, IEnumerable<ICoverChannelCriteria> allChannelCriterias, uint index)
		{
			bool channelFound = false;
			foreach (ICoverChannelCriteria criteria in allChannelCriterias)
			{
				if (criteria.Equals(coverChannelCriteria))
				{
					channelFound = true;
					break;
				}
				// Each channel ahead of the match advances by whole bytes only; BitLength is
				// divided by 8 with truncation, so 12 bits add 1.
				index += (criteria.BitLength / 8);
			}

			if (!channelFound)
			{
				throw new InvalidOperationException("Channel not found: " + coverChannelCriteria);
			}

			return index;
		}

		/// <summary>
		/// Computes the qualifier byte position in a fixed order: input channel bytes, the BOOL
		/// input qualifier bytes, the INT/DINT input qualifier bytes, then the output qualifier
		/// bytes. Every step depends on the previous ones, so reordering changes the result.
		/// </summary>
		private uint QualifierIndex(ICoverCriteria coverCriteria, ICoverChannelCriteria coverChannelCriteria)
		{ 
			// Index von 1.Input-Qualifier-Byte
			uint index = 0;

			// Inputs muessen "hinter" die Outputs in die Liste gelegt werden (siehe z.B. Bereich 1 bis 3)
			// da die Inputs erst in F-CPU die Werte zugewiesen bekommen muessen.
			// WICHTIG: Es ist wichtig, dass Methode 'GetAllCoverChannelCriterias()' keine Sortierung vornimmt!
			IEnumerable<ICoverChannelCriteria> allCoverChannelCriteriasAsArray = coverCriteria.GetAllCoverChannelCriterias().ToArray();

			// 1. Alle Optional-Input-Channels, welche vor der jetzigen Position sind
			// => Anzahl nach dem Input-Qualifier-Byte
			foreach (var item in allCoverChannelCriteriasAsArray.Where(t => t.Direction == Direction.Input))
			{
				index += (item.BitLength / 8);
			}

			// 2. Alle Eingaenge vom Datentyp BOOL
			if ((coverChannelCriteria.DataType == ProfisafeDataType.Boolean) && (coverChannelCriteria.Direction == Direction.Input))
			{
				// A BOOL input sits in the same sequence as the channels, starting after the bytes
				// of all input channels counted above.
				return (this.GetIndexWithStartIndex(coverChannelCriteria, allCoverChannelCriteriasAsArray, index));
			}

			// ######################## Bereich 1 (Start) ########################
			// 3. Byte-Input-Qualifier-Byte
			// => Anzahl Kanaele des Inputs nach dem zu suchenden Channel (Danach folgt direkt das Input-Qualifier-Byte)
			if (coverCriteria.Direction == Direction.Input)
			{
				// Only added when the criteria itself is an input; INT/DINT inputs then return
				// this index directly.
				index += coverCriteria.CountBool8;
			}

			// 4. Alle Eingaenge vom Datentyp [I| DI]
			if ((coverChannelCriteria.DataType == ProfisafeDataType.Int) || (coverChannelCriteria.DataType == ProfisafeDataType.DInt))
			{
				// 4.1 (... auf dem gesucht wird)
				if (coverChannelCriteria.Direction == Direction.Input)
				{
					// zu suchender Kanal
					return (index);
				}

				// 4.2 (... auf dem nicht gesucht wird)
				// => Anzahl der AI-Inputs addieren
			}
			// ######################## Bereich 1 (Ende) ########################

			// ######################## Bereich 2 (Start) ########################
			// 5. Addition der Anzahl [I|DI]-Kanaele-vor-gesuchtem.
			uint countAIInputs = this.CountAIInputs(allCoverChannelCriteriasAsArray);
			if (countAIInputs > 0)
			{
				// One qualifier byte per eight INT/DINT inputs, rounded up: 1 to 8 inputs add 1, 9
				// inputs add 2, none add nothing.
				index += ((countAIInputs - 1) / 8) + 1;
			}
			// ######################## Bereich 2 (Ende) ########################

			// ######################## Bereich 3 (Start) ########################
			// 6. Daten fuer Outputs muessen erst nach den Inputs in der Eingangsstruktur "geschrieben" werden
			// Grund: Im SIMATIC-FM wird nach der Berechnung der F-Funktion die CRC-Pruefung ausgefuehrt
			//		  (Secured-Output-Daten vom SIMATIC-FM werden mit der CRCCMP verglichen wird)
			// 6.1 Outputs vom Datentypen [BOOL | INT | DINT]
			if (coverChannelCriteria.DataType == ProfisafeDataType.Boolean)
			{
				// BOOL outputs are located again from the current index against the channel's own
				// criteria list, not the one passed in.
				if (coverChannelCriteria.Direction == Direction.Output)
				{
					// Gleiche Datentypen nebeneinander!
					return (this.GetIndexWithStartIndex(coverChannelCriteria, coverChannelCriteria.CoverCriteria.GetAllCoverChannelCriterias(), index));
				}
			}

			// Normale Input-Outputs vom Datentyp [BOOL | INT | DINT]
			// Input-Qualifier-Byte
			index += coverChannelCriteria.CoverCriteria.CountBool8;

			// Outputs
			if ((coverChannelCriteria.DataType == ProfisafeDataType.Int) || (coverChannelCriteria.DataType == ProfisafeDataType.DInt))
			{
				// 6.2 Output-Qualifier-Byte (ist immer das letzte Byte in einem Qualifier Bereich)
				if (coverChannelCriteria.Direction == Direction.Output)
				{
					return (index);
				}
			}

			// Reached when no data type and direction combination above matched.
			throw new FailsafeException("Error in calculating QualifierIndex for channel: " + coverChannelCriteria);
			// ######################## Bereich 3 (Ende) ########################
		}

		private uint CountAIInputs(IEnumerable<ICoverChannelCriteria> coverChannelCriterias)
		{
			// Counts only INT and DINT channels whose direction is Input.
			return (uint)coverChannelCriterias.Count(t => ((t.DataType == ProfisafeDataType.Int) || (t.DataType == ProfisafeDataType.DInt)) && (t.Direction == Direction.Input));
		}
	}
}
