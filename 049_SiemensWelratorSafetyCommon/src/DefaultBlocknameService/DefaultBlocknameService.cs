/*
 * Supplies default names for safety blocks, F-OBs and runtime groups. Each entry point either
 * takes an F-CPU directly or wraps the target of an ICoreObject as an IFCpu. It then resolves
 * IDefaultNameFactory, which creates a name object for the requested kind and asks it for its
 * default name. The factory is registered in OnPostAttach, so name lookups depend on the service
 * having been attached first. Every name object except the runtime group one receives the block
 * service, which the factory resolves again each time it builds one.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.ExtensionsFactory;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Resources;
using Siemens.Welrator.Safety.Tia.Internal.Managed;

namespace Siemens.Welrator.Safety.Common.DefaultBlocknameService
{
	public class DefaultBlocknameService : AbstractDlc, IDefaultBlocknameService
	{
		private DefaultBlocknameService()
		{
		}

		MultiLanguageString IDefaultBlocknameService.GetDefaultMainSafetyName(ICoreObject parent, BlockClass blockType)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			// The ICoreObject overloads all convert the argument's target into an IFCpu through
			// FailsafeObjectFactory, so the null check has to come before GetTarget is called.
			IFCpu fcpu = FailsafeObjectFactory.Create<IFCpu>(parent.GetTarget());
			return GetDefaultMainSafetyName(fcpu, blockType);
		}

		public MultiLanguageString GetDefaultMainSafetyName(IFCpu fcpu, BlockClass blockType)
		{
			return Resolve<IDefaultNameFactory>().CreateMainSafetyNameCreator(fcpu, blockType).GetDefaultname();
		}

		public MultiLanguageString GetDefaultMainSafetyIdbName(IFCpu fcpu)
		{
			// A null CPU is rejected here before the factory is resolved.
			if (fcpu == null)
			{
				throw new ArgumentNullException("fcpu");
			}
			return Resolve<IDefaultNameFactory>().CreateMainSafetyIdbNameCreator(fcpu).GetDefaultname();
		}

		MultiLanguageString IDefaultBlocknameService.GetDefaultCyclicInterruptName(ICoreObject parent, int number, BlockClass blockType)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			IFCpu fcpu = FailsafeObjectFactory.Create<IFCpu>(parent.GetTarget());
			return GetDefaultCyclicInterruptName(fcpu, number, blockType);
		}

		MultiLanguageString IDefaultBlocknameService.GetDefaultFOBName(ICoreObject parent)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			IFCpu fcpu = FailsafeObjectFactory.Create<IFCpu>(parent.GetTarget());
			return GetDefaultFOBName(fcpu);
		}

		private MultiLanguageString GetDefaultCyclicInterruptName(IFCpu fcpu, int number, BlockClass blockType)
		{
			return Resolve<IDefaultNameFactory>().CreateCyclicInterruptCreator(fcpu, number, blockType).GetDefaultname();
		}

		private MultiLanguageString GetDefaultFOBName(IFCpu fcpu)
		{
			return Resolve<IDefaultNameFactory>().CreateFOBCreator(fcpu).GetDefaultname();
		}

		MultiLanguageString IDefaultBlocknameService.GetDefaultRuntimegroupName(ICoreObject controllerTarget)
		{
			if (controllerTarget == null)
			{
				throw new ArgumentNullException("controllerTarget");
			}
			IFCpu fcpu = FailsafeObjectFactory.Create<IFCpu>(controllerTarget.GetTarget());
			return GetDefaultRuntimegroupName(fcpu);
		}

		public MultiLanguageString GetDefaultRuntimegroupName(IFCpu fcpu)
		{
			return Resolve<IDefaultNameFactory>().CreateRuntimegroupNameCreator(fcpu).GetDefaultname();
		}

		MultiLanguageString IDefaultBlocknameService.GetDefaultBlockname(ICoreObject parent, BlockClass blockType)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			IFCpu fcpu = FailsafeObjectFactory.Create<IFCpu>(parent.GetTarget());
			return GetDefaultBlockname(fcpu, blockType);
		}

		private MultiLanguageString GetDefaultBlockname(IFCpu fcpu, BlockClass blockType)
		{
			return Resolve<IDefaultNameFactory>().CreateBlockNameCreator(fcpu, blockType).GetDefaultname();
		}

		protected override void OnPostAttach()
		{
			// This registration has to happen before any Get method runs, because each of them
			// resolves IDefaultNameFactory from this container.
			Register<IDefaultNameFactory, DefaultNameFactory>();
		}
	}
	/// <summary>
	/// Creates default name instances.
	/// </summary>
	internal class DefaultNameFactory : AbstractFactory, IDefaultNameFactory
	{
		public DefaultNameFactory(IServiceContainer serviceContainer)
			: base(serviceContainer)
		{
		}

		protected override void RegisterServices()
		{
			// The block service is registered by string id and fetched through Resolve each time
			// the BlockService property is read.
			Register<IBlockService>("PlcLanguages.BlockLogic.BlockService");
		}

		private IBlockService BlockService
		{
			get
			{
				return Resolve<IBlockService>();
			}
		}

		public IDefaultName CreateMainSafetyNameCreator(IFCpu fcpu, BlockClass blockType)
		{
			return new MainSafetyDefaultName(BlockService, fcpu, blockType);
		}

		public IDefaultName CreateMainSafetyIdbNameCreator(IFCpu fcpu)
		{
			return new MainSafetyIdbDefaultName(BlockService, fcpu);
		}

		public IDefaultName CreateBlockNameCreator(IFCpu fcpu, BlockClass blockType)
		{
			return new BlockDefaultName(BlockService, fcpu, blockType);
		}

		public IDefaultName CreateCyclicInterruptCreator(IFCpu fcpu, int number, BlockClass blockType)
		{
			return new CyclicInterruptDefaultName(BlockService, fcpu, number, blockType);
		}

		public IDefaultName CreateFOBCreator(IFCpu fcpu)
		{
			return new FOBDefaultName(BlockService, fcpu);
		}

		public IDefaultName CreateRuntimegroupNameCreator(IFCpu fcpu)
		{
			// Runtime group names need no block service, only the CPU's runtime groups.
			return new RuntimegroupDefaultName(fcpu);
		}
	}
	internal class FOBDefaultName : BlockDefaultName
	{
		/// <summary>
		/// The block class is fixed to FailSafeCall for the base naming logic.
		/// </summary>
		public FOBDefaultName(IBlockService blockService, IFCpu fcpu)
			: base(blockService, fcpu, BlockClass.FailSafeCall)
		{
		}

		protected override string ResourceId
		{
			get
			{
				return "MsgDefaultBlocknameWithAppendix";
			}
		}

		protected override string DefaultNameString
		{
			get
			{
				// The base default name is kept and a literal "{0}" placeholder is appended for
				// later formatting. For example, if DetermineDefaultName returned "Name", this
				// gives "Name_{0}".
				return string.Format("{0}_{1}", DetermineDefaultName(), "{0}");
			}
		}

		protected override int GetRtgNumber()
		{
			int result = 1;
			// With no failsafe program or no runtime group collection, the result stays 1.
			if (m_FCpu.FailsafeProgram != null && m_FCpu.FailsafeProgram.Runtimegroups != null)
			{
				foreach (IFRuntimegroup item in m_FCpu.FailsafeProgram.Runtimegroups.Where((IFRuntimegroup rtg) => rtg.HasValidFob))
				{
					// Each runtime group with a valid FOB recomputes the result as the smallest
					// RtgRange value other than that group's own ID, so only the last such group
					// decides the result. For example, with RtgRange 1, 2, 3 and a last matching
					// ID of 1, the result is 2. First throws InvalidOperationException if RtgRange
					// contains nothing except that ID.
					result = RtgRange.Except(new int[1] { item.RuntimegroupID }).OrderBy((int x) => x).First();
				}
				return result;
			}
			return result;
		}

		/// <summary>
		/// The name from GetUniqueNameSingle is used when its text is non-empty. An empty result
		/// falls back to the base class's default naming.
		/// </summary>
		public override MultiLanguageString GetDefaultname()
		{
			DetermineDefaultName();
			MultiLanguageString uniqueNameSingle = GetUniqueNameSingle();
			if (!string.IsNullOrEmpty(((object)uniqueNameSingle).ToString()))
			{
				return uniqueNameSingle;
			}
			return base.GetDefaultname();
		}
	}
	internal class RuntimegroupDefaultName : IDefaultName
	{
		private readonly IFCpu m_FCpu;

		private readonly int m_StartIndex;

		public RuntimegroupDefaultName(IFCpu fcpu)
		{
			m_FCpu = fcpu ?? throw new ArgumentNullException("fcpu");
			m_StartIndex = 1;
		}

		public MultiLanguageString GetDefaultname()
		{
			// Candidates are scanned upward from StartIndex, and the first number not used as any
			// runtime group ID is formatted into the resource text. For example, with existing IDs
			// 1, 2 and 4, the result is based on 3.
			for (int i = StartIndex; i <= 32767; i++)
			{
				if (IsNumberUnique(i))
				{
					return new MultiLanguageString("MsgDefaultRuntimegroupName", typeof(DefaultBlocknameService), i);
				}
			}
			// This empty name is returned only when every number from StartIndex up to 32767 is
			// already taken.
			return new MultiLanguageString(string.Empty);
		}

		private int StartIndex
		{
			get
			{
				// Values below 1 are raised to 1, so the scan never tests zero or negative IDs.
				if (m_StartIndex >= 1)
				{
					return m_StartIndex;
				}
				return 1;
			}
		}

		private bool IsNumberUnique(int numberToCheck)
		{
			// This assumes that FailsafeProgram and its Runtimegroups are not null, because no
			// check is made here before counting the matching IDs.
			return m_FCpu.FailsafeProgram.Runtimegroups.Count((IFRuntimegroup t) => t.RuntimegroupID == numberToCheck) == 0;
		}
	}
}
