/*
 * Holds the data of one gate, which the XML writer serializes and callers query for per-target
 * capabilities. Some setters normalize their input: a null name becomes empty, and a null command
 * sequence becomes an empty list. The gate type is stored as an enum and reads back as the enum
 * member's name. Capability queries pass the PLCArray through a target filter and then a language
 * filter, and test one flag bit on the entries that remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Target;
using Siemens.Welrator.Lang.IdentManager.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Gate
{
	internal class InternalGate : IFLDInternalGate

	{
		private string m_Name = string.Empty;
		private GateTypeInternal m_GateType = GateTypeInternal.Undef;
		private IFLDInternalFamily m_Family = null;
		private IList<IFLDInternalGateCommand> m_Commands = new List<IFLDInternalGateCommand>();
		/// <summary>
		/// These collections default to null rather than empty. The writer and the filters treat
		/// null as having no entries.
		/// </summary>
		private IList<string> m_GateOnlyParameters = null;
		private IList<IFLDInternalMappedParameter> m_MappedParameters = null;
		private FLDInternalGateFlag m_Flags = FLDInternalGateFlag.None;
		private IList<IFLDTargetInfo> m_PLCArray = null;
		private string m_GateClassName = null;
		private IFLDInternalPinInfo m_HardcodedLineOutPin = null;
		private IFLDInternalPinInfo m_HardcodedLineInPin = null;
		private string m_PlusCompileOutPin = null;
		private string m_PlusCompilePin = null;

		public InternalGate()
		{
		}

		#region IFLDInternalGate components

		/// <summary>
		/// Null is stored as empty, so Name never returns null.
		/// </summary>
		public string Name { get { return m_Name; } set { m_Name = value != null ? value : string.Empty; } }

		public IFLDInternalFamily Family { get { return m_Family; } set { m_Family = value; } }
		/// <summary>
		/// Enum.Parse is case-sensitive and throws on a null or unknown name. The getter returns
		/// the enum member's name, not the string that was passed in.
		/// </summary>
		public string GateType { get { return m_GateType.ToString(); } set { m_GateType = (GateTypeInternal)Enum.Parse(typeof(GateTypeInternal), value); } }

		/// <summary>
		/// The setter copies the sequence into a new list, so later additions to or removals from
		/// the caller's collection do not reach the gate. Null yields an empty list, so Commands
		/// never returns null.
		/// </summary>
		public IEnumerable<IFLDInternalGateCommand> Commands { get { return m_Commands; } set { m_Commands = value != null ? value.ToList() : new List<IFLDInternalGateCommand>(); } }

		public IList<string> GateOnlyParameters { get { return m_GateOnlyParameters; } set { m_GateOnlyParameters = value; } }
		public IList<IFLDInternalMappedParameter> MappedParameters { get { return m_MappedParameters; } set { m_MappedParameters = value; } }

		public string GateClassName { get { return m_GateClassName; } set { m_GateClassName = value; } }
		public FLDInternalGateFlag Flags { get { return m_Flags; } set { m_Flags = value; } }
		public IList<IFLDTargetInfo> PLCArray { get { return m_PLCArray; } set { m_PLCArray = value; } }

		public IFLDInternalPinInfo HardcodedLineOutPin
		{
			get { return m_HardcodedLineOutPin; }
			set { m_HardcodedLineOutPin = value; }
		}

		public IFLDInternalPinInfo HardcodedLineInPin
		{
			get { return m_HardcodedLineInPin; }
			set { m_HardcodedLineInPin = value; }
		}
		public string PlusCompileOutPin
		{
			get
			{
				return m_PlusCompileOutPin;
			}
			set
			{
				m_PlusCompileOutPin = value;
			}
		}
		public string PlusCompilePin
		{
			get
			{
				return m_PlusCompilePin;
			}
			set
			{
				m_PlusCompilePin = value;
			}
		}
		#endregion
		#region additional internal stuff

			/// <summary>
			/// Lazy iterator that filters entries only as the result is enumerated. A null source
			/// yields an empty sequence.
			/// </summary>
			private IEnumerable<IFLDTargetInfo> FilterForTarget(FLDTarget targetToSelect,
		    IEnumerable<IFLDTargetInfo> targetInfos)
		{
		    if (targetInfos != null)
		    {
			    foreach (var targetInfo in targetInfos)
			    {
				    if (targetInfo.Target == targetToSelect)
				    {
					    yield return targetInfo;
				    }
			    }
		    }
	    }

	    private IEnumerable<IFLDTargetInfo> FilterForProgrammingLanguage(ProgrammingLanguage languageToSelect, IEnumerable<IFLDTargetInfo> targetInfos)
	    {
			if (targetInfos != null)
			{
				foreach (var targetInfo in targetInfos)
				{
					// Entries without a language list never match.
					if (targetInfo.Languages != null && targetInfo.Languages.Contains(languageToSelect))
					{
						yield return targetInfo;
					}
				}
			}
		}

		private bool IsFlagSupported(FLDTarget fldTarget, ProgrammingLanguage language, FLDTargetFlag flag)
		{
			var isSupported = false;
			// Target filtering runs first, then language filtering, over one lazy chain that is
			// enumerated only by the loop below.
			var filtered = FilterForProgrammingLanguage(language, FilterForTarget(fldTarget, PLCArray));
			foreach (var targetInfo in filtered)
			{
				// Each matching entry overwrites the result, so only the last entry matching both
				// target and language decides, and no match gives false. For example, if two
				// entries match and only the first has the flag bit, the result is false.
				isSupported = (targetInfo.Flags & flag) == flag;
			}
			return isSupported;
		}

		public bool IsAutoModeSupported(FLDTarget fldTarget, ProgrammingLanguage language)
		{
			return IsFlagSupported(fldTarget, language, FLDTargetFlag.SupportsAutoMode);
		}

		public bool IsEnoDeactivationSupported(FLDTarget fldTarget, ProgrammingLanguage language)
		{
			return IsFlagSupported(fldTarget, language, FLDTargetFlag.SupportsEnoDeactivation);
		}
		#endregion

	    /// <summary>
	    /// Delegates the conversion to TargetToFLDTarget, and the gate's own data plays no part in
	    /// it.
	    /// </summary>
	    public bool TryGetFLDTarget(VELVOTROInfo target, out FLDTarget fldTarget)
	    {
			return TargetToFLDTarget.TryGetFLDTarget(target, out fldTarget);
	    }
	}
}
