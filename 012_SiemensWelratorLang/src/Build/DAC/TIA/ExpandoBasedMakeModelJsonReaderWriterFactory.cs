/*
 * Builds JSON readers and writers for the make model of a software target. The model is stored as
 * a CoreBlob under "MakeModel", and its version as a Guid under "MakeModelVersion", both in the
 * expando data of the target's program info. CreateReader and CreateWriter each resolve the target
 * through the injected IServices and wrap it in a new nested Services object, which the JSON
 * reader or writer uses as its storage.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Build.DACPrivate;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DAC.TIA
{
	internal class ExpandoBasedMakeModelJsonReaderWriterFactory : IMakeModelReaderWriterFactory
	{
		internal interface IServices
		{
			ICoreObject GetTarget(ISwTargetId id);
		}

		/// <summary>
		/// Every member reads the attribute set from the target again, so nothing is cached between
		/// calls. Missing target info throws InvalidOperationException. Missing program info counts
		/// as "nothing stored" in HasInitializedBlob and GetMakeModelVersion, and makes
		/// SetMakeModelVersion throw.
		/// </summary>
		private class Services : JsonMakeModelWriter.IServices, JsonMakeModelReader.IServices
		{
			private const string c_MakModelAttributeName = "MakeModel";

			private const string c_MakModelVersionAttributeName = "MakeModelVersion";

			private readonly ICoreObject m_Target;

			public Services(ICoreObject target)
			{
				m_Target = target ?? throw new ArgumentNullException("target");
			}

			public void SetBlob(CoreBlob blob)
			{
				GetProgramInfoAttributeSet().SetAttribute("MakeModel", blob);
			}

			/// <summary>
			/// The first call creates an empty blob and stores it, so a read also writes to the
			/// model. From then on, HasInitializedBlob returns true.
			/// </summary>
			public CoreBlob GetOrCreateBlob()
			{
				IGenericAttributeSet programInfoAttributeSet = GetProgramInfoAttributeSet();
				CoreBlob coreBlob = programInfoAttributeSet.GetAttribute("MakeModel", (CoreBlob)null);
				if (coreBlob == null)
				{
					coreBlob = new CoreBlob();
					SetBlob(coreBlob);
				}
				return coreBlob;
			}

			/// <summary>
			/// Only checks whether a blob is present and never creates one. This lets a caller tell
			/// a stored model apart from one that GetOrCreateBlob would create empty.
			/// </summary>
			public bool HasInitializedBlob()
			{
				IGenericAttributeSet programInfoAttributeSet = GetProgramInfoAttributeSet();
				CoreBlob attribute = programInfoAttributeSet?.GetAttribute("MakeModel", (CoreBlob)null);
				return attribute != null;
			}

			/// <summary>
			/// Returns Guid.Empty when no version is stored or there is no program info, as in the
			/// version storage class.
			/// </summary>
			public Guid GetMakeModelVersion()
			{
				IGenericAttributeSet programInfoAttributeSet = GetProgramInfoAttributeSet();
				return programInfoAttributeSet?.GetAttribute("MakeModelVersion", Guid.Empty) ?? Guid.Empty;
			}

			public void SetMakeModelVersion(Guid makeModelVersion)
			{
				IGenericAttributeSet value = GetProgramInfoAttributeSet() ?? throw new InvalidOperationException("Not able to get attribute 'MakeModelVersion'");
				value.SetAttribute("MakeModelVersion", makeModelVersion);
			}

			private IGenericAttributeSet GetProgramInfoAttributeSet()
			{
				ITargetInfoContainer targetInfo = m_Target.GetTargetInfo();
				if (targetInfo == null)
				{
					throw new InvalidOperationException("Not able to get ITargetInfoContainer for PLC '" + m_Target.GetName() + "'");
				}
				ICoreObject programInfo = targetInfo.ProgramInfo;
				return programInfo?.GetIECPLExpandoData();
			}
		}

		private readonly IServices m_Services;

		public ExpandoBasedMakeModelJsonReaderWriterFactory(IServices services)
		{
			m_Services = services;
		}

		public IMakeModelWriter CreateWriter(ISwTargetId targetId)
		{
			Services services = CreateServices(targetId);
			return new JsonMakeModelWriter(services);
		}

		public IMakeModelReader CreateReader(ISwTargetId targetId)
		{
			Services services = CreateServices(targetId);
			return new JsonMakeModelReader(services);
		}

		/// <summary>
		/// Each call builds a new Services bound to the resolved target. A null target from
		/// GetTarget makes the Services constructor throw ArgumentNullException.
		/// </summary>
		private Services CreateServices(ISwTargetId targetId)
		{
			ICoreObject target = m_Services.GetTarget(targetId);
			return new Services(target);
		}
	}
}
