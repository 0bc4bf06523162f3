/*
 * Exposes a CompileIdentFactory through six ident-factory interfaces by forwarding each create
 * request to that one wrapped factory. Every forwarding member that accepts a cross-reference
 * location first rejects a present location with TempIdentManagerXRefLocationNotSupportedException
 * and otherwise drops it, so the wrapped factory is only ever called with location-free arguments.
 * Members with no location parameter forward their arguments unchanged. A further set of members
 * throws TempIdentManagerNotSupportedException for any input instead of forwarding. The only state
 * is the wrapped factory, fixed at construction, so calls need no particular order and the proxy
 * adds no caching or bookkeeping of its own.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentManagerProxy
{
	/// <summary>
	/// Most members are explicit interface implementations, so they can be called only through a
	/// reference typed as the matching interface, not through a variable of this class. This is
	/// also what lets same-named members with differing signatures coexist, such as the
	/// CreateGlobalAccess overloads of IIdentFactory, IBaseIdentFactory and
	/// IBaseIdentFactoryInternal. The members declared public are reachable on the class itself as
	/// well.
	/// </summary>
	internal class CompileIdentFactoryProxy : Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.IIdentFactoryInternal, Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory, Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IBaseIdentFactory, Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.INativeIdentFactory, Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.IBaseIdentFactoryInternal, Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.INativeIdentFactoryInternal
	{
		/// <summary>
		/// Target of every forwarded call. It is readonly and assigned once in the constructor, so
		/// it cannot be swapped later and every result of one proxy instance comes from the same
		/// underlying factory.
		/// </summary>
		private readonly Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.CompileIdentFactory m_ForwardFactory;

		public CompileIdentFactoryProxy(Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.CompileIdentFactory factory)
		{
			// Failing here with ArgumentNullException, naming the factory parameter, makes a null
			// factory surface at construction rather than as a NullReferenceException on the first
			// forwarded create call.
			if (factory == null)
			{
				throw new System.ArgumentNullException("factory", "The passed parameter must not be null!");
			}
			m_ForwardFactory = factory;
		}

		/// <summary>
		/// Creates an ident from a plain name. Example: called with a null location, name "x", a
		/// scope and a slice, it returns whatever m_ForwardFactory.CreateIdent("x", scope, slice)
		/// returns. Called with any location value, it throws before the wrapped factory is
		/// reached, so nothing is created.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory.CreateIdent(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, string name, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope scope, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier slice)
		{
			// HasValue is the only test, so a location holding a default CrossRefLocation value
			// still counts as present and is rejected. The same rule applies to every other
			// nullable-location check in this class.
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateIdent(name, scope, slice);
		}

		/// <summary>
		/// Overload taking an existing IIdent instead of a name. Once the location check passes,
		/// the ident goes to the wrapped factory's single-argument CreateIdent.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory.CreateIdent(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
		{
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateIdent(ident);
		}

		/// <summary>
		/// Builds block interface info from the integer block reference id alone. This is distinct
		/// from the IBaseIdentFactory overload further down, which takes an instruction and
		/// parameter lists.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IBlockInterfaceInfo Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory.CreateBlockInterfaceInfo(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, int refIdBlock)
		{
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateBlockInterfaceInfo(refIdBlock);
		}

		/// <summary>
		/// Both CreateInstruction overloads end in the same wrapped call. This one passes the block
		/// object directly, while the next one first derives the block from a library element.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory.CreateInstruction(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, Siemens.Automation.ObjectFrame.ICoreObject block)
		{
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateInstruction(block);
		}

		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory.CreateInstruction(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, Siemens.Welrator.Lang.PlcLibrary.DOLExternal.VelvoTroLibInstruction libElement)
		{
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			// A null library element is detected with a reference comparison on object, which
			// bypasses any overloaded equality operator; it yields a null block that is still
			// forwarded. Otherwise the element is cast to IServiceProvider and asked for the
			// IECPLInstructionProxyData service, and the result is cast to ICoreObject. Either
			// cast throws InvalidCastException if the element is not a service provider or if a
			// non-null service is not a core object. A null service result passes through as a
			// null block.
			Siemens.Automation.ObjectFrame.ICoreObject block = (Siemens.Automation.ObjectFrame.ICoreObject)((object)libElement == null ? null : ((System.IServiceProvider)libElement).GetService(typeof(Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData)));
			return m_ForwardFactory.CreateInstruction(block);
		}

		/// <summary>
		/// Forwards the display text, constant value and format flags to the wrapped CreateConstant
		/// in the same order.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory.CreateConstant(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, string display, Siemens.Welrator.PlcLanguages.PLInterface.IInitInfo constValue, Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags formatFlags)
		{
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateConstant(display, constValue, formatFlags);
		}

		/// <summary>
		/// Creates an address ident from a storage reference id once the location check passes.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAddress Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory.CreateAddressIdent(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, int simaticStorageRefID)
		{
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateAddressIdent(simaticStorageRefID);
		}

		/// <summary>
		/// The location parameter here is non-nullable. The method throws the general not-supported
		/// exception for every input, so alarm idents cannot be created through this proxy. Note
		/// that this is the general exception, not the location-specific one used elsewhere.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAlarm Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory.CreateAlarmIdent(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation xrefLocation, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock dbIdent, string paramterName)
		{
			throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerNotSupportedException();
		}

		/// <summary>
		/// Creates a type operand from a block object. A second overload below builds one from a
		/// block class and number instead.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ITypeOperand Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory.CreateTypeOperand(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, Siemens.Automation.ObjectFrame.ICoreObject blockObj)
		{
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateTypeOperand(blockObj);
		}

		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory.CreateTypeOperand(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockType, int blockNumber, bool useClassicUploadStrategy)
		{
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateTypeOperand(blockType, blockNumber);
		}

		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IThisBlock Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory.CreateThisBlock(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation)
		{
			return null;
		}

		/// <summary>
		/// This explicit IIdentFactory overload forwards. The public CreateStorageFromStructurePath
		/// overload further down, which takes a SimpleAccessModifier in place of the scope, throws
		/// instead. Keep the two apart when changing callers.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory.CreateStorageFromStructurePath(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[] structurePath, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope scope, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier slice)
		{
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateStorageFromStructurePath(structurePath, scope, slice);
		}

		/// <summary>
		/// The three CreateSimpleAccess overloads describe the access differently. The first uses
		/// range, address and expected type class, with a flag forcing the type to match; the
		/// second uses range, address and operand width; the third uses a name. Each one forwards
		/// its remaining arguments in the same order.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory.CreateSimpleAccess(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange range, uint address, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass expectedType, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier modifier, bool forceMatchingType)
		{
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateSimpleAccess(range, address, expectedType, modifier, forceMatchingType);
		}

		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory.CreateSimpleAccess(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange range, uint address, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth width, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier modifier)
		{
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateSimpleAccess(range, address, width, modifier);
		}

		/// <summary>
		/// Name-based simple access. Both the simple-access modifier and the general access
		/// modifier reach the wrapped factory.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory.CreateSimpleAccess(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, string name, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier simpleAccessModifier, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier accessModifier)
		{
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateSimpleAccess(name, simpleAccessModifier, accessModifier);
		}

		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory.CreateInterfaceAccess(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, uint absOffset, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth width, Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea parameterArea)
		{
			return null;
		}

		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory.CreateInterfaceAccess(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, uint absOffset, uint bitSize, Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea parameterArea)
		{
			return null;
		}

		/// <summary>
		/// Because this overload's location is non-nullable, a location is always present, so the
		/// location-not-supported exception is thrown on every call. The wrapped factory is never
		/// reached, which matches the rule the nullable overloads apply.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory.CreateGlobalAccess(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation xrefLocation, int dbNumber, uint absOffset, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth width)
		{
			throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
		}

		/// <summary>
		/// Global access addressed by DB number and a structure path, with a slice modifier;
		/// forwarded when no location is given.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory.CreateGlobalAccess(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, int dbNumber, Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[] structurePath, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier slice)
		{
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateGlobalAccess(dbNumber, structurePath, slice);
		}

		/// <summary>
		/// Global access addressed by a data block object and one of its interface members;
		/// forwarded when no location is given.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IIdentFactory.CreateGlobalAccess(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, Siemens.Automation.ObjectFrame.ICoreObject dataBlock, Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member)
		{
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateGlobalAccess(dataBlock, member);
		}

		/// <summary>
		/// IBaseIdentFactory members carry no location parameter, so they forward without any
		/// check. This overload hands on the instruction, parameter names and types, operation
		/// names and types, and the compiler type string.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IBlockInterfaceInfo Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IBaseIdentFactory.CreateBlockInterfaceInfo(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction instruction, System.Collections.Generic.List<string> paramName, System.Collections.Generic.List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType> paramType, System.Collections.Generic.IList<string> operationName, System.Collections.Generic.IList<string> operationType, string typeOfCompiler)
		{
			return m_ForwardFactory.CreateBlockInterfaceInfo(instruction, paramName, paramType, operationName, operationType, typeOfCompiler);
		}

		/// <summary>
		/// Base overload addressing a global by DB number, absolute offset, width and parameter
		/// area.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IBaseIdentFactory.CreateGlobalAccess(int dbNumber, uint absOffset, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth width, Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea paramArea)
		{
			return m_ForwardFactory.CreateGlobalAccess(dbNumber, absOffset, width, paramArea);
		}

		/// <summary>
		/// The INativeIdentFactory members forward one-to-one, keeping the arguments in their
		/// original order, and none of them consult a location.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeRegister Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.INativeIdentFactory.CreateNativeRegister(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.RegisterName register, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandType)
		{
			return m_ForwardFactory.CreateNativeRegister(register, operandType);
		}

		/// <summary>
		/// The three CreateNativeIdent overloads take either a type class, a Location, or a
		/// Location plus a number, each combined with a scope.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.INativeIdentFactory.CreateNativeIdent(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandType, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope scope)
		{
			return m_ForwardFactory.CreateNativeIdent(operandType, scope);
		}

		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.INativeIdentFactory.CreateNativeIdent(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location location, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope scope)
		{
			return m_ForwardFactory.CreateNativeIdent(location, scope);
		}

		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.INativeIdentFactory.CreateNativeIdent(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location location, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope scope, int number)
		{
			return m_ForwardFactory.CreateNativeIdent(location, scope, number);
		}

		/// <summary>
		/// The four CreateNativeIndirect overloads differ in how they identify the pointer: by
		/// pointerRefID, or by pointer scope and number. They also differ in what follows: a
		/// pointer location and offset, or a slot location, scope and number. The granted, typeSafe
		/// and parentSpecificStatement arguments are passed through in every case.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIndirect Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.INativeIdentFactory.CreateNativeIndirect(int pointerRefID, uint pointerOffset, bool granted, bool typeSafe, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ParentSpecificStatement parentSpecificStatement)
		{
			return m_ForwardFactory.CreateNativeIndirect(pointerRefID, pointerOffset, granted, typeSafe, parentSpecificStatement);
		}

		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIndirect Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.INativeIdentFactory.CreateNativeIndirect(int pointerRefID, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location slotLocation, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope slotScope, int slotNumber, bool granted, bool typeSafe, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ParentSpecificStatement parentSpecificStatement)
		{
			return m_ForwardFactory.CreateNativeIndirect(pointerRefID, slotLocation, slotScope, slotNumber, granted, typeSafe, parentSpecificStatement);
		}

		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIndirect Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.INativeIdentFactory.CreateNativeIndirect(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope pointerScope, int pointerNumber, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location pointerLocation, uint pointerOffset, bool granted, bool typeSafe, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ParentSpecificStatement parentSpecificStatement)
		{
			return m_ForwardFactory.CreateNativeIndirect(pointerScope, pointerNumber, pointerLocation, pointerOffset, granted, typeSafe, parentSpecificStatement);
		}

		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIndirect Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.INativeIdentFactory.CreateNativeIndirect(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope pointerScope, int pointerNumber, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location slotLocation, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope slotScope, int slotNumber, bool granted, bool typeSafe, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ParentSpecificStatement parentSpecificStatement)
		{
			return m_ForwardFactory.CreateNativeIndirect(pointerScope, pointerNumber, slotLocation, slotScope, slotNumber, granted, typeSafe, parentSpecificStatement);
		}

		/// <summary>
		/// Public and location-free; the area, offset and length are forwarded unchanged.
		/// </summary>
		public Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.INativeAreaAccess CreateNativeAreaAccess(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Area area, uint offset, uint length)
		{
			return m_ForwardFactory.CreateNativeAreaAccess(area, offset, length);
		}

		/// <summary>
		/// Public member that applies the same location rule before building a storage ident from
		/// an interface member.
		/// </summary>
		public Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage CreateSimaticStorage(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member)
		{
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateSimaticStorage(member);
		}

		/// <summary>
		/// Public member that applies the location rule before building an ident from a tag.
		/// </summary>
		public Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent CreateTagIdent(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, Siemens.Automation.DomainServices.IBLTag tag)
		{
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateTagIdent(tag);
		}

		/// <summary>
		/// Internal CreateIdent variant built from a structure path rather than a name. This
		/// parameter is spelled xRefLocation, but the rule is the same.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.IIdentFactoryInternal.CreateIdent(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xRefLocation, Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[] structurePath, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope scope, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier slice)
		{
			if (xRefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateIdent(structurePath, scope, slice);
		}

		/// <summary>
		/// The expression is identified only by the BRIVOBEX_UID value, which is forwarded unchanged.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IExpression Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.IIdentFactoryInternal.CreateExpression(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, int BRIVOBEX_UID)
		{
			// A present location is rejected before the expression id is passed on.
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateExpression(BRIVOBEX_UID);
		}

		Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IIndirectDBAccess Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.IIdentFactoryInternal.CreateIndirectDBAccess(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[] namePath, uint absOffset, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth width)
		{
			// Throws the general not-supported exception for every input, even when no location is
			// given, so indirect DB accesses are never created here.
			throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerNotSupportedException();
		}

		/// <summary>
		/// Structure-path variant that lets the wrapped factory decide between a data-type block
		/// and an ident; only the path and scope are passed on.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.IIdentFactoryInternal.CreateDataTypeBlockOrIdent(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[] structurePath, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope scope)
		{
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateDataTypeBlockOrIdent(structurePath, scope);
		}

		/// <summary>
		/// Forwards the structure path and slice to the wrapped data-type access factory once the
		/// location check passes.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDataTypeAccess Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.IIdentFactoryInternal.CreateDataTypeAccess(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[] structurePath, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier slice)
		{
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateDataTypeAccess(structurePath, slice);
		}

		/// <summary>
		/// Forwards the structure path, scope and slice once the location check passes.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.IIdentFactoryInternal.CreateDataTypeAccessOrStorage(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[] structurePath, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope scope, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier slice)
		{
			if (xrefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			return m_ForwardFactory.CreateDataTypeAccessOrStorage(structurePath, scope, slice);
		}

		/// <summary>
		/// Both internal CreateInterfaceAccess overloads, this one and the member-based one below,
		/// throw the general not-supported exception regardless of the location.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.IIdentFactoryInternal.CreateInterfaceAccess(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessResult accessResult)
		{
			throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerNotSupportedException();
		}

		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.IIdentFactoryInternal.CreateInterfaceAccess(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member)
		{
			throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerNotSupportedException();
		}

		/// <summary>
		/// Throws for every input, unlike the IIdentFactory overload of the same name above, which
		/// forwards.
		/// </summary>
		public Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage CreateStorageFromStructurePath(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLocation, Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[] structurePath, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier simpleAccessModifier, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier slice)
		{
			throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerNotSupportedException();
		}

		/// <summary>
		/// Reference operands are never created through this proxy; every call throws the general
		/// not-supported exception.
		/// </summary>
		public Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IReferenceOperand CreateReferenceOperand(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xRefLocation, Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[] structurePath, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope scope)
		{
			throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerNotSupportedException();
		}

		public Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INamedValueIdent CreateNamedValueIdent(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xRefLocation, Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[] nvtStructurePath, string namedValue, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope scope)
		{
			if (xRefLocation.HasValue)
			{
				throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerXRefLocationNotSupportedException();
			}
			// This is the only member that does not call a method directly on m_ForwardFactory. It
			// goes through that factory's NamedValueIdentsSubsystem, whose find-or-create call can
			// return an ident that already exists instead of a new one.
			return m_ForwardFactory.NamedValueIdentsSubsystem.FindOrCreateNamedValueIdent(null, nvtStructurePath, namedValue, scope);
		}

		/// <summary>
		/// The internal base CreateGlobalAccess takes the most detailed description: bit size, DB
		/// area, accessed type class, modifier and byte-bool flag, all forwarded in order.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.IBaseIdentFactoryInternal.CreateGlobalAccess(int dbNumber, uint absOffset, uint bitSize, Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea dbArea, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass accessedType, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier modifier, bool isByteBoolAccess)
		{
			return m_ForwardFactory.CreateGlobalAccess(dbNumber, absOffset, bitSize, dbArea, accessedType, modifier, isByteBoolAccess);
		}

		/// <summary>
		/// Forwards the job number, offset and bit size unchanged.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.ITriggerGlobalBytes Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.IBaseIdentFactoryInternal.CreateTriggerGlobalBytes(uint tisJobNo, uint offset, uint bitSize)
		{
			return m_ForwardFactory.CreateTriggerGlobalBytes(tisJobNo, offset, bitSize);
		}

		/// <summary>
		/// Throws for every input. The CreateVirtualResource overloads below, which also take a
		/// LocalStackStorageType, forward instead.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.IBaseIdentFactoryInternal.CreateLStackAccess(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType swType, uint bitSize, uint widestMemberSize, Siemens.Welrator.PlcLanguages.PLInternal.LocalStackStorageType lStackType)
		{
			throw new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.TempIdentManagerNotSupportedException();
		}

		/// <summary>
		/// Forwards the instruction string to the wrapped factory without checking it.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.IBaseIdentFactory.CreateTempBuiltInInstruction(string instructionString)
		{
			return m_ForwardFactory.CreateTempBuiltInInstruction(instructionString);
		}

		/// <summary>
		/// The three CreateVirtualResource overloads take either just a type class, or a software
		/// type with a local-stack storage type and navigator item, with or without an explicit bit
		/// size.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IVirtualResource Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.INativeIdentFactoryInternal.CreateVirtualResource(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandType)
		{
			return m_ForwardFactory.CreateVirtualResource(operandType);
		}

		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IVirtualResource Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.INativeIdentFactoryInternal.CreateVirtualResource(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType operandSwType, uint bitSize, Siemens.Welrator.PlcLanguages.PLInternal.LocalStackStorageType lStackType, Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberContainer navigatorItem)
		{
			return m_ForwardFactory.CreateVirtualResource(operandSwType, bitSize, lStackType, navigatorItem);
		}

		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IVirtualResource Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.INativeIdentFactoryInternal.CreateVirtualResource(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType operandSwType, Siemens.Welrator.PlcLanguages.PLInternal.LocalStackStorageType lStackType, Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberContainer navigatorItem)
		{
			return m_ForwardFactory.CreateVirtualResource(operandSwType, lStackType, navigatorItem);
		}
	}
}
