/*
 * Decides whether tags, constants and blocks belong to the safety domain by asking a classifier.
 * Create returns a lazy wrapper that does nothing until the first query. On that query it calls
 * the services function and picks the classifier-backed implementation when a classifier is
 * present. Otherwise it picks a null implementation that answers false to everything. The chosen
 * implementation is cached and serves every later call.
 */
using System;
using Siemens.Automation.DomainServices;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplTags;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Safety
{
	[LogicalModule("SafetySubsystem", SubsystemKind.Encapsulating, typeof(IRequiredServices))]
	internal static class SafetySubsystem
	{
		internal interface IRequiredServices
		{
			IClassifier Classifier { get; }
		}

		[BoundaryInterface(typeof(SafetySubsystem))]
		internal interface ISafetySubsystem
		{
			bool IsSafetyTag(IImTag tag);

			bool IsSafetyConstant(IIMConstant constant);

			bool IsSafetyBlock(IBlock @object);
		}

		private sealed class SafetySubsystemImpl_Lazy : ISafetySubsystem
		{
			private readonly Func<IRequiredServices> m_GetRequiredServicesFunc;

			private ISafetySubsystem m_Implementation;

			/// <summary>
			/// Created on first access and then kept, so a classifier that becomes available later
			/// is not picked up.
			/// </summary>
			private ISafetySubsystem Implementation => m_Implementation ?? (m_Implementation = CreateImplementation());

			public SafetySubsystemImpl_Lazy(Func<IRequiredServices> getRequiredServicesFunc)
			{
				if (getRequiredServicesFunc == null)
				{
					throw new ArgumentNullException("getRequiredServicesFunc");
				}
				m_GetRequiredServicesFunc = getRequiredServicesFunc;
			}

			/// <summary>
			/// When a classifier exists, the services function is called twice, once for the check
			/// and once to build the implementation. The implementation keeps the object returned
			/// by the second call.
			/// </summary>
			private ISafetySubsystem CreateImplementation()
			{
				if (m_GetRequiredServicesFunc().Classifier != null)
				{
					return new SafetySubsystemImpl(m_GetRequiredServicesFunc());
				}
				return NullSafetySubsystemImpl.Instance;
			}

			public bool IsSafetyTag(IImTag tag)
			{
				return Implementation.IsSafetyTag(tag);
			}

			public bool IsSafetyConstant(IIMConstant constant)
			{
				return Implementation.IsSafetyConstant(constant);
			}

			public bool IsSafetyBlock(IBlock @object)
			{
				return Implementation.IsSafetyBlock(@object);
			}
		}

		private sealed class SafetySubsystemImpl : ISafetySubsystem
		{
			private readonly IRequiredServices m_RequiredServices;

			public SafetySubsystemImpl(IRequiredServices requiredServices)
			{
				if (requiredServices == null)
				{
					throw new ArgumentNullException("requiredServices");
				}
				m_RequiredServices = requiredServices;
			}

			/// <summary>
			/// A null constant gives false. The constant's Tag is cast directly to IBLTag, which
			/// throws if it is of another type.
			/// </summary>
			public bool IsSafetyConstant(IIMConstant constant)
			{
				if (constant == null)
				{
					return false;
				}
				return m_RequiredServices.Classifier.IsInDomain((IBLTag)constant.Tag) == ClassifierResult.Safety;
			}

			/// <summary>
			/// A null tag gives false. Otherwise the tag is converted with BlTagFactory before
			/// classification, and only a Safety result counts.
			/// </summary>
			public bool IsSafetyTag(IImTag tag)
			{
				if (tag == null)
				{
					return false;
				}
				return m_RequiredServices.Classifier.IsInDomain(BlTagFactory.GetBLTagForImTag(tag)) == ClassifierResult.Safety;
			}

			public bool IsSafetyBlock(IBlock @object)
			{
				if (@object == null)
				{
					return false;
				}
				return m_RequiredServices.Classifier.IsInDomain(@object) == ClassifierResult.Safety;
			}
		}

		/// <summary>
		/// Singleton with a private constructor, used when no classifier is available.
		/// </summary>
		private sealed class NullSafetySubsystemImpl : ISafetySubsystem
		{
			internal static readonly ISafetySubsystem Instance = new NullSafetySubsystemImpl();

			private NullSafetySubsystemImpl()
			{
			}

			public bool IsSafetyTag(IImTag tag)
			{
				return false;
			}

			public bool IsSafetyConstant(IIMConstant constant)
			{
				return false;
			}

			public bool IsSafetyBlock(IBlock @object)
			{
				return false;
			}
		}

		/// <summary>
		/// The services function is not called here. A null function throws ArgumentNullException
		/// immediately from the wrapper's constructor.
		/// </summary>
		internal static ISafetySubsystem Create(Func<IRequiredServices> getRequiredServicesFunc)
		{
			return new SafetySubsystemImpl_Lazy(getRequiredServicesFunc);
		}
	}
}
