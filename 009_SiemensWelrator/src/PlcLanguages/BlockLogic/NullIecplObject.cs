/*
 * A block object that stands in for a block which cannot be used normally. Almost every member
 * throws InvalidOperationException with the message "Object is deleted or invalid." Only a few
 * members return a value: CoreObject, Blocktype, Subtype, Name, SwType, Kind and CodePage. These
 * read from a block wrapper built once from the core object, or from that core object itself.
 * Instances come only from the static Create factory, which rejects a null core object.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Ipi;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic;

/// <summary>
/// Because of the thrown exceptions, code holding this type through any of its interfaces cannot
/// read most block data. Kind returns BlockKind.Null without throwing, so a caller can use it to
/// tell this object apart.
/// </summary>
internal sealed class NullIecplObject : IIECPLObject, IBusinessLogicObject, ITargetInfoProvider, ILanguageServiceProvider, IExpandoAttributeAccess
{
	/// <summary>
	/// Built once in the constructor through Ipi.Block.Factory.Create with a false flag. CoreObject
	/// and Blocktype both read through it, so they depend on this wrapper and not on the raw core
	/// object.
	/// </summary>
	private readonly IBlockAccess m_Block;

	public bool OnlySymbolicAccess => throw new InvalidOperationException("Object is deleted or invalid.");

	public string SyntacticalText => throw new InvalidOperationException("Object is deleted or invalid.");

	/// <summary>
	/// The getter passes through to the wrapped block. The setter throws NotSupportedException, so
	/// the core object cannot be replaced after construction.
	/// </summary>
	public ICoreObject CoreObject
	{
		get
		{
			return m_Block.CoreObject;
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	public ChangeState CurrentChangeState
	{
		get
		{
			throw new InvalidOperationException("Object is deleted or invalid.");
		}
		set
		{
			throw new InvalidOperationException("Object is deleted or invalid.");
		}
	}

	public bool IsConsistent => throw new InvalidOperationException("Object is deleted or invalid.");

	/// <summary>
	/// Subtype, Name and CodePage all go through CoreObject. They return whatever the underlying
	/// core object holds at the time of the call.
	/// </summary>
	public string Subtype => CoreObject.GetCoreSubtype();

	public RId2 RId => throw new InvalidOperationException("Object is deleted or invalid.");

	/// <summary>
	/// Returns null instead of throwing. Code that reads SwType gets no exception here but has to
	/// handle a null result.
	/// </summary>
	public ISplSwType SwType => null;

	public IObjectState ObjectState => throw new NotImplementedException();

	public Siemens.Welrator.Lang.Model.Blocks.CompileNeededFor CompileState { get => throw new InvalidOperationException("Object is deleted or invalid."); set => throw new InvalidOperationException("Object is deleted or invalid."); }

	public bool IsKnowHowProtected => throw new InvalidOperationException("Object is deleted or invalid.");

	public bool IsWriteProtected => throw new InvalidOperationException("Object is deleted or invalid.");

	public bool HasLoadableBinary => throw new NotImplementedException();

	public ISwUnitCodeElement UnitCodeElement => throw new NotImplementedException();

	public IEnumerable<IDataBlock> InstanceDBs => throw new NotImplementedException();

	public ITypeLibraryInfo TypeLibraryInfo => throw new InvalidOperationException("Object is deleted or invalid.");

	public bool IsLockedInstanceOfLibraryUserType => throw new InvalidOperationException("Object is deleted or invalid.");

	public string LibraryTypeDisplayVersion => throw new InvalidOperationException("Object is deleted or invalid.");

	public CoreLibObjectState LibraryTypeState => throw new InvalidOperationException("Object is deleted or invalid.");

	public VelvoTroLibraryInfo PlcLibraryInfo => throw new InvalidOperationException("Object is deleted or invalid.");

	public bool IsReadOnly => throw new InvalidOperationException("Object is deleted or invalid.");

	/// <summary>
	/// Comes from the block wrapper, so the block class still reports a value even though most
	/// block data throws.
	/// </summary>
	public BlockClass Blocktype => m_Block.BlockClass;

	public int Number => throw new InvalidOperationException("Object is deleted or invalid.");

	public bool AutoNumber
	{
		get
		{
			throw new InvalidOperationException("Object is deleted or invalid.");
		}
		set
		{
			throw new InvalidOperationException("Object is deleted or invalid.");
		}
	}

	public IIECPLTimeStamps TimeStamps => throw new InvalidOperationException("Object is deleted or invalid.");

	public IIdentManagerExternal IdentManager => throw new InvalidOperationException("Object is deleted or invalid.");

	public string Name => CoreObject.GetName();

	public IBLBlockInterface BlockInterface => throw new InvalidOperationException("Object is deleted or invalid.");

	public IBaseLoadableBinary LoadableBinary => throw new InvalidOperationException("Object is deleted or invalid.");

	public string ControllerTargetFamily => throw new InvalidOperationException("Object is deleted or invalid.");

	public ICoreObject ControllerTarget => throw new InvalidOperationException("Object is deleted or invalid.");

	public bool IsSystem => throw new InvalidOperationException("Object is deleted or invalid.");

	public string MakeResponsibility
	{
		get
		{
			throw new InvalidOperationException("Object is deleted or invalid.");
		}
		set
		{
			throw new InvalidOperationException("Object is deleted or invalid.");
		}
	}

	public long CreationID => throw new InvalidOperationException("Object is deleted or invalid.");

	/// <summary>
	/// A constant value. It lets code recognise this object without triggering any of the
	/// exceptions thrown elsewhere.
	/// </summary>
	public BlockKind Kind => BlockKind.Null;

	public IBlockHeader Header => throw new InvalidOperationException("Object is deleted or invalid.");

	public IBuildInfo BuildInfo => throw new NotImplementedException();

	/// <summary>
	/// Reads and writes the Culture entry of the core object's attributes. Every other setter and
	/// setter-style method here throws, so this setter is the one member that changes state, and it
	/// changes the shared core object.
	/// </summary>
	public string CodePage
	{
		get
		{
			return CoreObject.GetCoreAttributes().Culture;
		}
		set
		{
			CoreObject.GetCoreAttributes().Culture = value;
		}
	}

	public VELVOTROInfo PLC => throw new InvalidOperationException("Object is deleted or invalid.");

	/// <summary>
	/// Private so that the null check in Create always runs before the wrapper is built.
	/// </summary>
	private NullIecplObject(ICoreObject coreObject)
	{
		m_Block = Ipi.Block.Factory.Create(coreObject, false);
	}

	/// <summary>
	/// Checks for null first and throws ArgumentNullException before any wrapper is built. As a
	/// result, every instance wraps a non-null core object.
	/// </summary>
	public static NullIecplObject Create(ICoreObject coreObject)
	{
		if (coreObject == null)
		{
			throw new ArgumentNullException("coreObject");
		}
		return new NullIecplObject(coreObject);
	}

	public void SetEntityName(string name)
	{
		throw new NotImplementedException();
	}

	public void SetNumber(int number)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Both GetLanguageService overloads throw instead of returning null. A service lookup on this
	/// object therefore fails with an exception and does not hand back an empty result.
	/// </summary>
	public object GetLanguageService(Type serviceType)
	{
		throw new InvalidOperationException("Object is deleted or invalid.");
	}

	public object GetLanguageService(string serviceName)
	{
		throw new InvalidOperationException("Object is deleted or invalid.");
	}

	public long GetWorkMemoryLength()
	{
		throw new InvalidOperationException("Object is deleted or invalid.");
	}

	public long GetLoadMemoryLength()
	{
		throw new InvalidOperationException("Object is deleted or invalid.");
	}

	/// <summary>
	/// Explicit interface implementations are reachable only through an IIECPLObject reference.
	/// They throw the same InvalidOperationException as the public members.
	/// </summary>
	long IIECPLObject.GetRetentiveMemoryLength()
	{
		throw new InvalidOperationException("Object is deleted or invalid.");
	}

	void IIECPLObject.RefreshLibraryTypeConformance()
	{
		throw new InvalidOperationException("Object is deleted or invalid.");
	}

	IDataBlock IIECPLObject.CreateInstanceDB(string name, bool symbolicAccessOnly, int number, ICoreObject creationFolder)
	{
		throw new InvalidOperationException("Object is deleted or invalid.");
	}

	/// <summary>
	/// Deletion through the interface also throws, so this object cannot be removed by calling
	/// Delete on it.
	/// </summary>
	void IIECPLObject.Delete()
	{
		throw new InvalidOperationException("Object is deleted or invalid.");
	}

	/// <summary>
	/// The four expando block attribute members (has, get, set and remove) all throw
	/// InvalidOperationException, so no attribute can be queried or changed on this object.
	/// </summary>
	public bool HasExpandoBlockAttribute(string expandoAttribute)
	{
		throw new InvalidOperationException("Object is deleted or invalid.");
	}

	public object GetExpandoBlockAttribute(string expandoAttribute)
	{
		throw new InvalidOperationException("Object is deleted or invalid.");
	}

	public bool SetExpandoBlockAttribute(string expandoAttribute, object newValue)
	{
		throw new InvalidOperationException("Object is deleted or invalid.");
	}

	public void RemoveExpandoBlockAttribute(string expandoAttribute)
	{
		throw new InvalidOperationException("Object is deleted or invalid.");
	}

	public void SetExpandoDataRaw(string expandoAttribute, object newValue)
	{
		throw new NotImplementedException();
	}

	public T GetExpandoDataRaw<T>(string expandoAttribute, T defaultValue = default(T))
	{
		throw new NotImplementedException();
	}
}
