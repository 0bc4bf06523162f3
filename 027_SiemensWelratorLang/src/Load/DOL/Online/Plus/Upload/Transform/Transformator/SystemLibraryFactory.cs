using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Automation.OMSPlus.Utilities;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator
{
	/// <summary>
	/// Brings system library blocks read from the controller into the offline project, together
	/// with the library parts they depend on.
	/// </summary>
	internal static class SystemLibraryFactory
	{



		/// <summary>
		/// Only FC, FB and UDT are handled; any other block class returns a succeeded error with
		/// esObject left null. A null argument yields InvalidArgument.
		/// </summary>
		public static Error CreateSystemLibraryElement(IPlusTransformatorPrivate transformator,
				IAsDataMapper splAsObject,
				bool undertakeVersion, out ICoreObject esObject)
		{
			Error error = new Error();
			esObject = null;
			if (splAsObject == null || transformator == null)
			{
				error.CompleteCode = (long)ErrorCode.InvalidArgument;
				return error;
			}

			IDataAccessResult dac;


			BlockClass type = transformator.GetBlockType(splAsObject);
			switch (type)
			{
				case BlockClass.FC:
				case BlockClass.FB:
					break;

				default:
					// Block classes other than FC, FB and UDT are not library candidates, so they
					// return without error and without an object.
					if (type != BlockClass.UDT)
					{
						return error;
					}
					break;
			}

			// then get version ID and initiliazers
			Guid versionId;
			PEDictionary<Type, PEDictionary<string, object>> initializer;
			error = GetVersionInfo(transformator, splAsObject, out versionId, out initializer);

			if (error.Failed)
			{
				return error;
			}

			// in case of MC7 type (not exposing Guids => not modifiable) Guid.empty, types are already created
			if (versionId == Guid.Empty)
			{
				return error;
			}

			// The library service is required to find and copy library types; without it the
			// method reports ESAccessFailed.
			VELVOTROLibraryServiceInternal svcLib = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<VELVOTROLibraryServiceInternal>
				(transformator.LoadContext.WorkingContext);

			if (svcLib == null)
			{
				error.CompleteCode = (long)ErrorCode.ESAccessFailed;
				return error;
			}

			// Library types are looked up by version id with a "VGUID:" prefix in the identifier
			// namespace of the offline target.
			ICoreObject buildInLibElement = svcLib.FindAndCopyLibraryType("VGUID:" + versionId.ToString(), transformator.LoadContext.LoadConnection.OfflineTarget,
				LibraryElementNamespace.Identifer, undertakeVersion);

			if (buildInLibElement != null)
			{
				// A null result means the library element was neither a block or type nor an
				// instruction proxy, so nothing is adjusted.
				esObject = GetESObject(transformator, splAsObject, undertakeVersion, initializer, svcLib, buildInLibElement);
				if (esObject == null)
				{
					return error;
				}

				IIECPLObject esIECPLObject = esObject.GetIECPLObject();

				// Name and number must match the controller before timestamps are set, otherwise
				// the project block would differ from the online one.
				error = HandleRenumberRenaming(splAsObject, esIECPLObject);

				if (error.Succeeded)
				{
					// No need for TimestampChanger if outer TSC exists, so set loadrelevant data bloc size and modified info direct
					using (esIECPLObject.TimeStamps.LockoutChanges())
					{
						uint loadmemorysize;

						(dac, loadmemorysize) = splAsObject.TryGetData<uint>((uint)SPLAttributes.A_LoadMemorySize);
						// A missing load memory size aborts the whole element even though the copy
						// already exists in the project.
						if (dac.Failed)
						{
							return dac.ToOmspError();
						}

						IGenericAttributeSet expandoIF = esObject.GetIECPLExpandoData();
						expandoIF.SetAttribute("LoadMemorySize", loadmemorysize);
					}

					DateTime dt;
					(dac, dt) = splAsObject.TryGetData<DateTime>((uint)SPLAttributes.A_Modified);
					if (dac.Failed)
					{
						return dac.ToOmspError();
					}

					// are transformators instantiated with keepdacsorders? -> does not set Modified on GV (no crc for blocks being written online)
					if (dac.ToOmspError().Code != ErrorCode.InvalidOperation)
					{
						ITimestampData attributeSet = esObject.GetAttributeSet<ITimestampData>();
						attributeSet.Modified = dt;
						attributeSet.LoadRelevantModified = dt;
					}
				}

				return error;
			}

			return error;
		}

		/// <summary>
		/// Returns the library element itself when it is already a block or type; an instruction
		/// proxy is resolved to its real part and copied after its dependencies. Any other element
		/// gives null.
		/// </summary>
		private static ICoreObject GetESObject(
			IPlusTransformatorPrivate transformator,
			IAsDataMapper splAsObject,
			bool undertakeVersion,
			PEDictionary<Type, PEDictionary<string, object>> initializer,
			VELVOTROLibraryServiceInternal plcLibraryService,
			ICoreObject libraryElement)
		{
			ICoreObject esObject = null;

			if (libraryElement.GetObjectType().IsTypeOf(CodeBlockData.FullName) ||
				libraryElement.GetObjectType().IsTypeOf(UserTypeData.FullName) ||
				libraryElement.GetObjectType().IsTypeOf(SystemDatatypeData.FullName) ||
				libraryElement.GetObjectType().IsTypeOf(FunctionBlockTemplateData.FullName))
			{
				esObject = libraryElement;
			}
			else if (libraryElement.IsTypeOf(IECPLInstructionProxyData.FullName))
			{
				// call from IECPLInstruction to the real part
				ICoreObject iecInstr = libraryElement.GetLinkedObject(IECPLInstructionProxyData.IsDerivedFrom);
				if (iecInstr != null)
				{
					var enclosingTypeName = (string)null;
					// The enclosing part name comes from the ident initializer; the block name
					// from the controller is used when it is absent or empty.
					var initializerForGeneralBlockSourceData = initializer[typeof(IGeneralBlockSourceData)];
					if (initializerForGeneralBlockSourceData.TryGetValue("OriginalPartName", out var enclosingObj))
						enclosingTypeName = (string)enclosingObj;
					if (String.IsNullOrEmpty(enclosingTypeName)) enclosingTypeName = splAsObject.Name;

					ICoreObject esPart = plcLibraryService.GetPartFromIECPLInstruction(iecInstr,
						enclosingTypeName, transformator.LoadContext.LoadConnection.OfflineTarget);

					// Copy all dependent parts first
					foreach (ICoreObject dependencyPart in GetLibraryPartDependenciesFlat(esPart, plcLibraryService, transformator))
					{
						Guid dependencyVersionId = dependencyPart.GetAttributeSet<ICoreTypeObjectAttributes>().VersionId;
						ICoreObject dependencyLibElement = plcLibraryService.FindAndCopyLibraryType("VGUID:" + dependencyVersionId.ToString(),
							transformator.LoadContext.LoadConnection.OfflineTarget, LibraryElementNamespace.Identifer, undertakeVersion);
						if (dependencyLibElement != null)
						{
							plcLibraryService.CopyLibraryPartToProject(dependencyPart, dependencyLibElement,
								transformator.LoadContext.LoadConnection.OfflineTarget, undertakeVersion);
						}
					}

					esObject = plcLibraryService.CopyLibraryPartToProject(esPart, libraryElement,
						transformator.LoadContext.LoadConnection.OfflineTarget, undertakeVersion);
				}
			}
			return esObject;
		}

		/// <summary>
		/// Collects all dependencies of a library part, each one after its own dependencies, without the root part.
		/// </summary>
		/// <param name="rootLibraryPart">The library part to start from</param>
		/// <param name="plcLibraryService">The library service to use for lookups</param>
		/// <param name="transformator">The transformator instance</param>
		/// <returns>List of dependencies in copy order</returns>
		private static List<ICoreObject> GetLibraryPartDependenciesFlat(
			ICoreObject rootLibraryPart,
			VELVOTROLibraryServiceInternal plcLibraryService,
			IPlusTransformatorPrivate transformator)
		{
			var result = new List<ICoreObject>();

			var visitedNodes = new HashSet<ICoreObject>();
			var stack = new Stack<ICoreObject>();
			var dependencies = new Dictionary<ICoreObject, List<ICoreObject>>();

			stack.Push(rootLibraryPart);

			// Loop until there's nothing in the stack
			while (stack.Count > 0)
			{
				// Get the node from the top of the stack
				var currentNode = stack.Peek();

				// Check if the node is already visited
				if (visitedNodes.Contains(currentNode))
				{
					// If it is, pop it from the stack and continue
					stack.Pop();
					continue;
				}

				// Check if we've already found the direct dependencies for this node
				if (!dependencies.TryGetValue(currentNode, out var directDependencies))
				{
					// If not, find them and cache the result
					directDependencies = GetDirectLibraryPartDependencies(currentNode, plcLibraryService, transformator);
					dependencies[currentNode] = directDependencies;
				}

				// Push all the unvisited dependencies to the stack
				bool canProcess = true;
				foreach (var dependency in directDependencies)
				{
					// The stack check keeps a node waiting on its caller from being pushed twice;
					// in a cycle such a node is skipped and the caller is emitted first.
					if (!visitedNodes.Contains(dependency) && !stack.Contains(dependency))
					{
						stack.Push(dependency);
						canProcess = false;
					}
				}

				// If all the dependencies are visited, add them to the result and mark the node as visited
				if (canProcess)
				{
					visitedNodes.Add(currentNode);
					result.Add(currentNode);
					stack.Pop();
				}
			}

			result.Remove(rootLibraryPart); // Root has been already copied, and alterations should not be discarded.

			return result;
		}

		/// <summary>
		/// Find all callee dependencies of a given library part
		/// </summary>
		/// <param name="libraryPart">The library part to find dependencies for</param>
		/// <param name="plcLibraryService">The library service to use for lookups</param>
		/// <param name="transformator">The transformator instance</param>
		/// <returns>List of direct callee dependencies</returns>
		private static List<ICoreObject> GetDirectLibraryPartDependencies(
			ICoreObject libraryPart,
			VELVOTROLibraryServiceInternal plcLibraryService,
			IPlusTransformatorPrivate transformator)
		{
			var libPartCalleeDeps = new List<ICoreObject>();

			// collect all referenced callees
			var expando = (IGenericAttributeSet)libraryPart.GetAttributeSet(typeof(IExpandoInformationData));

			int countRefCallees = 0;
			if (expando.GetAttribute("CalleeRef_0") is string)
			{
				// This cast throws when NumberOfReferencedCallees is missing or is not a boxed
				// int.
				countRefCallees = (int)expando.GetAttribute("NumberOfReferencedCallees");
			}
			for (int n = 0; n < countRefCallees; n++)
			{
				string nCalleeName = expando.GetAttribute("CalleeName_" + n.ToString()) as string;

				// find the callee
				ICoreObject parent = libraryPart.GetLinkedObject(CoreObject.Parent);
				// Each callee is resolved through the parent of the library part, which holds the
				// system library instruction dependencies.
				ICoreObject sysLibInstrDeps = plcLibraryService.GetSystemLibraryInstructionDependencies(parent, nCalleeName);
				ICoreObject esCallee = plcLibraryService.GetPartFromIECPLInstruction(sysLibInstrDeps,
					nCalleeName, transformator.LoadContext.LoadConnection.OfflineTarget);
				var libPartCallee = esCallee as ICoreObject;
				libPartCalleeDeps.Add(libPartCallee);
			}

			return libPartCalleeDeps;
		}


		/// <summary>
		/// versionId stays Guid.Empty when the ident data has no VersionId; callers take that to
		/// mean there is no modifiable library type.
		/// </summary>
		private static Error GetVersionInfo(IPlusTransformatorPrivate transformator, IAsDataMapper splAsObject,
			   out Guid versionId, out PEDictionary<Type, PEDictionary<string, object>> initializer)
		{
			versionId = new Guid();
			IDataAccessResult dac;

			// get IdentESCompressed as byte array
			byte[] identComprBuffer;
			(dac, identComprBuffer) = splAsObject.TryGetData<byte[]>((uint)SPLAttributes.A_IdentESCompressed);
			if (dac.Failed)
			{
				initializer = null;
				return dac.ToOmspError();
			}

			// decompress Ident IF
			byte[] identBuffer = transformator.IfrManagerOnline.UncompressByteArray(DictTypes.dtIdentPart,
				identComprBuffer);

			// get objects identifications -> is it exact building instruction (vguid needed and/or FC301,...)?
			// initializer dictionary for referenced library objects (eg call of TON in a FB)
			((IPlusAbstractTransformatorPrivate)transformator).GetIdentESFromBuffer(identBuffer, out initializer);
			PEDictionary<string, object> initializerForICoreTypeObjectAttributes = initializer.TryGetValue(typeof(ICoreTypeObjectAttributes));
			if (initializerForICoreTypeObjectAttributes != null)
			{
				if (initializerForICoreTypeObjectAttributes.TryGetValue("VersionId", out var val))
				{
					versionId = (Guid)val;
				}
			}

			return dac.ToOmspError();
		}

		/// <summary>
		/// Renames and renumbers the project object to match the controller while timestamp changes
		/// are locked out, so these edits do not mark the block as modified.
		/// </summary>
		private static Error HandleRenumberRenaming(IAsDataMapper splAsObject, IIECPLObject iecplObject)
		{
			Error error = new Error();
			IIECPLTimeStamps tsChanger = iecplObject?.TimeStamps;
			if (tsChanger == null)
				throw new BlockLogicException("Couldn't load iecpl timestamp logic for uploaded block");

			using (tsChanger.LockoutChanges())
			{
				if (!iecplObject.Name.Equals(splAsObject.Name))
				{
					iecplObject.CoreObject.SetName(splAsObject.Name);
				}

				int esNumber = iecplObject.Number;
				int onlNumber;
				error = GetOnlineBlockNumber(splAsObject, out onlNumber);
				if (error.Failed)
				{
					return error;
				}
				if (onlNumber != esNumber)
				{
					// The number is written without a command and only for code blocks and user
					// data types.
					if (iecplObject is ICodeBlock || iecplObject is IUserDataType)
					{
						(iecplObject as IPropertyDirectAccess).SetValueWithoutCommand("Number", onlNumber);
					}
				}
			}

			return error;
		}

		/// <summary>
		/// Returns int.MinValue for classes that are neither IEC call nor DB; that value never
		/// equals a real block number, so the caller then tries to renumber.
		/// </summary>
		private static Error GetOnlineBlockNumber(IAsDataMapper splAsObject, out int onlineBlockNumber)
		{
			onlineBlockNumber = int.MinValue;
			Error error = new Error();

			if (splAsObject.IsClass((uint)ESClasses.ES_CLASS_IEC_CALL))
			{
				IDataAccessResult dac;
				ushort number;
				(dac, number) = splAsObject.TryGetData<ushort>((uint)SPLAttributes.A_LogBlockNumber);
				if (dac.Failed)
				{
					// A failed read gives ushort.MaxValue, 65535, and the block is not left
					// unnumbered.
					number = ushort.MaxValue;
				}
				onlineBlockNumber = number;
			}
			else if (splAsObject.IsClass((uint)ESClasses.ES_CLASS_DB))
			{
				// A DB's number is the low 16 bits of its RID; for example RID 0x000A0005 gives 5.
				onlineBlockNumber = (int)(splAsObject.RID.RID & 0xFFFF);
			}

			return error;
		}
	}
}
