using System;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
	/// <summary>
	/// Die GridException wird von allen Grid-Klassen und deren Aggregaten bei Fehlern geworfen. In ihrer
	/// ReasonID wird ein Fehlercode abgelegt, der der Anwendung Hinweise gibt, wie sie auf das Fehlerereigniss reagieren soll.
	/// Manche Exceptions werden nur protokolliert, aber nicht weitergeworfen.
	/// </summary>
	public class GridException : ApplicationException
	{
		/// <summary>
		/// Das Enum, das alle ReasonID-Codes umfasst.
		/// </summary>
		public enum ReasonID
		{
			/// <summary>
			/// Eine Initialisierung.
			/// </summary>
			None = 0,
			/// <summary>
			/// Faltsches GridData im Zugriff.
			/// </summary>
			MissingGridData = 1,
			/// <summary>
			/// GridData ist korupt.
			/// </summary>
			CorruptedGridData = 2,
			/// <summary>
			/// Keine Ergebnisse bei der Suche.
			/// </summary>
			SearchFailed = 3,
			/// <summary>
			/// Einen Wert wund im Grid null eingetragen.
			/// </summary>
			CellDataReadFailed = 4,
			/// <summary>
			/// GridDaten wurden nicht ins Grid übertragen.
			/// </summary>
			CellDataWriteFailed = 5,
			/// <summary>
			/// Daten fehlen im Grid.
			/// </summary>
			MissingData = 6,
			/// <summary>
			/// Argument als Operand ungültig.
			/// </summary>
			ArgumentError = 7,
			/// <summary>
			/// Konvertieren Quell auf Zieltyp nicht möglich.
			/// </summary>
			NotValueType = 8,
			/// <summary>
			/// Wert außerhalb Erlaubtem.
			/// </summary>
			OutOfRange = 9,
			/// <summary>
			/// Grid wurde auch in der Parent-Grid-Hierarchie  nicht gefunden.
			/// </summary>
			GridNotFound = 10,
			/// <summary>
			/// Operation nach DoOperation aufgeruffen, aber eigentlich erst davor erlaubt.
			/// </summary>
			CalledAfterOperation = 11,
			/// <summary>
			/// ColumnGroup for locked column.
			/// </summary>
			ColumnGroupForLockedColumn = 12
		}

		/// <summary>
		/// Der Code des Grundes der Ausnahmebehandlung.
		/// </summary>
		private ReasonID reason;

		/// <summary>
		/// Die Reason-Eigenschaft repräsentiert den ReasonCode.
		/// </summary>
		public ReasonID Reason
		{
			get
			{
				return reason;
			}
			set
			{
				reason = value;
			}
		}
	
		/// <summary>
		/// Leerer Konstruktor ohne Meldung.
		/// </summary>
		/// <param name="reason">Ursachenkode.</param>
		public GridException(ReasonID reason)
		{
			Reason = reason;
		}

		/// <summary>
		/// Konstruktor mit Meldungsübergabe
		/// </summary>
		/// <param name="message">Meldungstext</param>
		/// <param name="reason">Ursachenkode</param>
		public GridException(string message, ReasonID reason)
			:base(message)
		{
			Reason = reason;
		}
		
		/// <summary>
		/// Konstruktor mit Meldungsübergabe und eingebetteter Meldung.
		/// </summary>
		/// <param name="message">Meldungstext</param>
		/// <param name="innerException">Eingebettete Meldung</param>
		/// <param name="reason">Ursachenkode</param>
		public GridException(string message, Exception innerException, ReasonID reason)
			:base (message,innerException)
		{
			Reason = reason;
		}

		/// <summary>
		/// Lesbarer Ausdruck der Ausnahme.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// The reason code is appended so that logs show the ReasonID even when no message was
			// given.
			return base.ToString () + " ReasonID: " + Reason.ToString();
		}
	}
}
