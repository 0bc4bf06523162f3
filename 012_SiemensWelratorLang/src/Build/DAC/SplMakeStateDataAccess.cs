/*
 * Exposes the make state of one core object. The make level is read and written through
 * MakeUtilities, with a conversion between SplMakeLevel and MakeLevel. The offsets-valid flag is
 * passed straight to and from the injected IMakeData.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DACPrivate;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Structures;

namespace Siemens.Welrator.Lang.Build.DAC
{
	internal class SplMakeStateDataAccess : ISplMakeStateDataAccess
	{
		private readonly ICoreObject m_CoreObject;

		private readonly IMakeData m_MakeData;

		SplMakeLevel ISplMakeStateDataAccess.SplMakeLevel
		{
			get
			{
				// The two enums hold the same values (SkipByMake widens to SplMakeLevel's), so the
				// level converts by value: MakeLevel gives some values a second name.
				return GetSplMakeLevel(MakeUtilities.GetMakeLevel(m_CoreObject));
			}
			set
			{
				MakeUtilities.SetMakeLevel(m_CoreObject, GetMakeLevel(value), true);
			}
		}

		bool ISplMakeStateDataAccess.OffsetsValid
		{
			get
			{
				return m_MakeData.OffsetsValid;
			}
			set
			{
				m_MakeData.OffsetsValid = value;
			}
		}

		internal SplMakeStateDataAccess(ICoreObject coreObject, IMakeData makeData)
		{
			m_CoreObject = coreObject ?? throw new ArgumentNullException("coreObject");
			m_MakeData = makeData ?? throw new ArgumentNullException("makeData");
		}

		void ISplMakeStateDataAccess.ForceSetMakeLevel(SplMakeLevel makeLevel)
		{
			MakeUtilities.ForceMakeLevel(m_CoreObject, GetMakeLevel(makeLevel));
		}

		void ISplMakeStateDataAccess.ReSetMakeLevel(SplMakeLevel makeLevel)
		{
			MakeUtilities.UpdateMakeLevel(m_CoreObject, 0, GetMakeLevel(makeLevel));
		}

		private static SplMakeLevel GetSplMakeLevel(MakeLevel makeLevel)
		{
			return (SplMakeLevel)makeLevel;
		}

		/// <summary>
		/// Converting to MakeLevel goes by name, unlike the plain value cast in GetSplMakeLevel.
		/// The SplMakeLevel name is parsed as a MakeLevel name, so a name that MakeLevel lacks
		/// makes Enum.Parse throw ArgumentException.
		/// </summary>
		private static MakeLevel GetMakeLevel(SplMakeLevel splMakeLevel)
		{
			return (MakeLevel)Enum.Parse(typeof(MakeLevel), splMakeLevel.ToString());
		}
	}
}
