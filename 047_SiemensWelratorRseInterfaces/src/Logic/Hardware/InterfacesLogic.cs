using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Automation.ObjectFrame;


namespace Siemens.Welrator.RSE.Interfaces.Logic.Hardware
{
	/// <summary>
	/// ILogicalAddress beschreibt eine Logische Adresse (Ein-/Ausgangsadresse)
	/// </summary>
	public interface ILogicalAddress
	{
		/// <summary>
		/// Basisadresse.
		/// </summary>
		UInt32 BaseAddress { get; set; }

		/// <summary>
		/// IO-Type (E/A/PE/PA/ M/MB/T)
		/// </summary>
		RSEIOType IOType { get; set; }

		/// <summary>
		/// Länge der Adresse in Byte (Digital = Bit)
		/// </summary>
		UInt16 Length { get; set; }

		#region überschriebene Methoden
		/// <summary>
		/// Liefert das Ergebnis von ToString als Steuertext.
		/// </summary>
		/// <returns>Steuertext</returns>
		String ToString();
		#endregion
	}
	/// <summary>
	/// Art des Signaltyps
	/// </summary>
	public enum RSESignalType
	{
		/// <summary>
		/// Default is 0, so an unset signal type reads as Default, not Digital.
		/// </summary>
		Default = 0,
		Digital,
		Analog,
		// Members the RSE's callers name (values chosen free, bits where the callers combine them):
		NoneSet = 3,
		eM200 = 4,
		eM200D = 5,
	};

}
namespace Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer
{
	public interface IAlarmCategory
	{
		int TextListType
		{
			get;
		}

		String AlarmTextTemplateId
		{
			get;
		}

		int AlarmId
		{
			get;
		}
	}
}

namespace Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer
{
	/// <summary>
	/// Holds only getters; the editable values live on IAlarmDataTemplate. Priority, display class,
	/// sort order and acknowledgement group are sbyte here (-128 to 127) but int on the template,
	/// so values copied back must stay within sbyte range.
	/// </summary>
	public interface IAlarmDataTemplateDefaults
	{
		IList<PlaceholderBase> PlaceholderList
		{
			get;
		}
		bool report
		{
			get;
		}
		sbyte priority
		{
			get;
		}
		String id
		{
			get;
		}

		sbyte guiSortOrder
		{
			get;
		}
		sbyte displayClass
		{
			get;
		}
		bool acknowledgement
		{
			get;
		}
		sbyte AcknowledgementGroup
		{
			get;
		}
	}

	public interface IPlaceholderMapping
	{
		string Mapping
		{
			get;
		}
	}
}

namespace Siemens.Welrator.Rse.Interfaces.Logic
{
	/// <summary>
	/// Texts are stored per culture; getting and setting for one culture leaves the others
	/// unchanged.
	/// </summary>
	public interface IAlarmDataTemplate : IServiceProvider, IDisposable
	{
		Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer.IAlarmDataTemplateDefaults Defaults
		{
			get;
		}

		IAlarmClass AlarmClass
		{
			get;
			set;
		}

		string GetText(CultureInfo culture);

		string GetInfoText(CultureInfo culture);

		string GetAdditionalText1(CultureInfo culture);

		void SetText(string text, CultureInfo culture);

		void SetInfoText(string infoText, CultureInfo culture);

		int Priority
		{
			get;
			set;
		}

		bool Acknowledgement
		{
			get;
			set;
		}

		int AcknowledgementGroup
		{
			get;
			set;
		}

		int DisplayClass
		{
			get;
			set;
		}

		bool Report
		{
			get;
			set;
		}

		/// <summary>
		/// Clears the texts rather than changing priority, class or acknowledgement settings.
		/// </summary>
		void ResetTexts();

		ICoreObject PlcCoreObject
		{
			get;
		}

		/// <summary>
		/// Handlers are attached here, but EnableEvents must be called before the template is
		/// expected to raise the event.
		/// </summary>
		event EventHandler<EventArgs> AlarmTextTemplateStoreChanged;

		void EnableEvents();
	}
}
