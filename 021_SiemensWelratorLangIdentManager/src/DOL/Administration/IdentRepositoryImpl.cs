using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
	/// <summary>
	/// Class for Ident repository
	/// </summary>
	internal sealed class IdentRepositoryImpl : IIdentRepository, ISimpleTagAccessRepository
	{
		#region Fields
		/// <summary>
		/// Access to internal services
		/// </summary>
		private readonly IRequiredServicesForIdentAdministration m_RequiredServices;
		#endregion

		#region Properties
		/// <summary>
		/// Property for the SymbolKeyFactory
		/// </summary>
		private ISymbolKeyFactory SymbolKeyFactory => m_RequiredServices.SymbolKeyFactory;
		#endregion

		#region Construction and Destruction
		/// <summary>
		/// Constructor for the Repository
		/// </summary>
		/// <param name="requiredServices">Access to internal services</param>
		public IdentRepositoryImpl(IRequiredServicesForIdentAdministration requiredServices)
		{
			if (requiredServices == null)
				throw new ArgumentNullException(nameof(requiredServices));
			m_RequiredServices = requiredServices;
		}
		#endregion

		#region IIdentRepository Members
		/// <summary>
		/// Function to return a matching ident
		/// Deprecated. Better use appropriate typesafe function
		/// </summary>
		/// <param name="name">The name of the ident</param>
		/// <param name="modifier">The access modifier of the ident</param>
		/// <param name="scope">The scope of the ident</param>
		/// <param name="searchMode">Specifies whether the persistent or the volatile or both collection are to be searched</param>
		/// <returns>The ident or null if not found</returns>
		public Maybe<IIdentPrivate> Find(string name, OperandScope scope, AccessModifier modifier, IdentSearchMode searchMode)
		{
			// A combined search is rejected here because the symbolic lookup below accepts only
			// one collection, chosen from a flag.
			if (searchMode == IdentSearchMode.PersTemp)
				throw new InvalidOperationException("unsupported: IdentSearchMode.PersTemp");
			// Any mode other than Temp searches the persistent collection.
			IIdentPrivate result = GetIdentFromSymbolicDictionary(name, scope, modifier, searchMode == IdentSearchMode.Temp) as IIdentPrivate;

			//if nothing has been found so far,
			//try to find global or local constant without AccessModifier,
			//as long as only a AccessModifier.None was passed.
			//As of C1 2143 scope = None passed to find is done for inherited calls.
			if (result == null && scope == OperandScope.None)
				result =
					GetIdentFromSymbolicDictionary(name, OperandScope.LocalConstant, modifier, searchMode == IdentSearchMode.Temp) as IIdentPrivate
					?? GetIdentFromSymbolicDictionary(name, OperandScope.GlobalVar, modifier, searchMode == IdentSearchMode.Temp) as IIdentPrivate;
			return new Maybe<IIdentPrivate>(result);
		}

		/// <summary>
		/// Function to return a matching ident
		/// Deprecated. Better use appropriate typesafe function
		/// </summary>
		/// <param name="name">The name of the ident</param>
		/// <param name="isTemp">flag that indicates if a temporary (current file) tag is searched</param>
		/// <returns>The ident or null if not found</returns>
		public Maybe<ISimpleAccess> FindSimpleAccessByName(string name, bool isTemp)
		{
			ISymbolicDictionaryKey key = SymbolKeyFactory.Create(name, OperandScope.GlobalVar);
			IdentSearchMode searchMode = isTemp ? IdentSearchMode.Temp : IdentSearchMode.Pers;
			return new Maybe<ISimpleAccess>(m_RequiredServices.GetDictionaryFacadeFunc().GetFromSymbolicDictionary(key, searchMode) as ISimpleAccess);
		}

		/// <summary>
		/// Function to return a matching ident
		/// </summary>
		/// <param name="name">The name of the ident</param>
		/// <param name="isTemp">flag that indicates if a temporary (current file) tag is searched</param>
		/// <param name="simpleAccessModifier">Indicates if a Name is prefixed by 'L#' or #</param>
		/// <param name="accessModifier">Scope of the has a value</param>
		/// <param name="quotes">if the name is quoted or not</param>
		/// <returns>The ident or null if not found</returns>
		public Maybe<ISimpleAccess> FindSimpleAccessByName(string name, bool isTemp, SimpleAccessModifier simpleAccessModifier, AccessModifier accessModifier, bool quotes)
		{
			ISymbolicDictionaryKey key = SymbolKeyFactory.CreateFromRealObjectName(name, OperandScope.GlobalVar, accessModifier, simpleAccessModifier);
			IdentSearchMode searchMode = isTemp ? IdentSearchMode.Temp : IdentSearchMode.Pers;
			return new Maybe<ISimpleAccess>(m_RequiredServices.GetDictionaryFacadeFunc().GetFromSymbolicDictionary(key, searchMode) as ISimpleAccess);
		}

		/// <summary>
		/// Function to return an ident referred to by a supplied RefId
		/// </summary>
		/// <param name="id">The id to be queried for</param>
		/// <returns>The ident</returns>
		public Maybe<IIdentPrivate> ByRefId(RefId id)
		{
			return new Maybe<IIdentPrivate>(m_RequiredServices.GetIdentFunc(id));
		}

		/// <summary>
		/// Function to find matching literal constants
		/// </summary>
		/// <param name="constantString">The String to look for</param>
		/// <param name="constValue">The literal constant to look for</param>
		/// <param name="searchMode">Specifies whether the persistent or the volatile collection are to be searched</param>
		/// <returns>The constant or null if not found</returns>
		public IConstant FindLiteralConstant(string constantString, IInitInfo constValue, IdentSearchMode searchMode)
		{
			ISymbolicDictionaryKey key = SymbolKeyFactory.CreateFromLiteralConstData(constantString, constValue.DataType, constValue.Value64, constValue.ConstantFormat, constValue.ConstantFormatFlags);
			return m_RequiredServices.GetDictionaryFacadeFunc().GetFromSymbolicDictionary(key, searchMode) as IConstant;
		}

		/// <summary>
		/// Finds a global access with specified attributes
		/// </summary>
		/// <param name="mode">Specifies whether the persistent or the volatile collection are to be searched</param>
		/// <param name="dbNumber">The data block number</param>
		/// <param name="structurePath">The path to the element</param>
		/// <param name="modifier">Specifies whether user scope (None) or optimized (Absolute)</param>
		/// <returns>The matching global access or null if not possible</returns>
		public IGlobalAccess FindGlobalAccess(IdentSearchMode mode, int dbNumber, PathElement[] structurePath, AccessModifier modifier)
		{
			// A null or empty path never matches, because every stored access has at least its
			// root element.
			if (structurePath == null || structurePath.Length == 0)
				return null;
			IEnumerable<IGlobalAccess> globalAccesses;
			if (mode == IdentSearchMode.Pers)
				globalAccesses = m_RequiredServices.GetDictionaryFacadeFunc().GetEnumeratorForPersistentIdents(typeof(IGlobalAccess), false).Cast<IGlobalAccess>();
			else
				globalAccesses = m_RequiredServices.GetDictionaryFacadeFunc().GetEnumeratorForTemporaryIdents(typeof(IGlobalAccess), false).Cast<IGlobalAccess>();

			foreach (IGlobalAccess globAcc in globalAccesses)
			{
				Maybe<IIdentPrivate> dbMayBe = ByRefId(globAcc.DBRefID);
				IDBBlock db = dbMayBe.Instance as IDBBlock;
				//find element that matches DB, offset, bit size, AccessModifier
				if (db == null || db.Number != dbNumber || globAcc.AccessModifier != modifier)
				{
					continue;
				}

				IBaseAccessObject[] accObjs = globAcc.AccessObjects;
				PathElement[] path = IdentManagerStaticHelper.AccessObjects2PathElements(accObjs);
				//identifier is plus one because of the root element (e.g. TEST.AA)
				if (path == null || path.Length - 1 != structurePath.Length)
					continue;
				bool foundDifferences = false;

				for (int i = 0; i < structurePath.Length && !foundDifferences; i++)
				{
					// Element names are compared without regard to case; the indices must also
					// match.
					if (string.Compare(path[i + 1].Element, structurePath[i].Element, true, CultureInfo.InvariantCulture) != 0)
						foundDifferences = true;

					if (!IdentManagerStaticHelper.CompareArrayMembers(path[i + 1].Indices, structurePath[i].Indices))
						foundDifferences = true;
				}
				if (foundDifferences)
					continue;
				return globAcc;
			}
			return null;
		}

		/// <summary>
		/// Finds a global access with specified attributes
		/// Does not take IBaseAccessObject.RefIdIndices into account
		/// </summary>
		/// <param name="mode">Specifies whether the persistent or the volatile collection are to be searched</param>
		/// <param name="dbNumber">The data block number</param>
		/// <param name="absOffset">The byte offset into the data block</param>
		/// <param name="bitSize">The bit size of the member</param>
		/// <param name="type">The type of the element</param>
		/// <param name="parameterArea">If the result should be the type of the matching bit</param>
		/// <param name="modifier">Specifies whether user scope (None) or optimized (Absolute)</param>
		/// <param name="checkType">Specifies whether user scope (None) or optimized (Absolute), Flag to perform further checks with the data-type depending on the simple tag address, flag is true if the test should be performed,especially if it is a 'Bit' access it should be checked in .NET</param>
		/// <returns>The list of global access or null if not possible</returns>
		public IEnumerable<IGlobalAccess> FindGlobalAccess(IdentSearchMode mode, int dbNumber, uint absOffset, uint bitSize, TypeClass type, ParameterArea parameterArea, AccessModifier modifier, bool checkType)
		{
			IEnumerable<IIdent> globalAccesses;
			if (mode == IdentSearchMode.Pers)
                globalAccesses = m_RequiredServices.GetDictionaryFacadeFunc().GetEnumeratorForPersistentIdents(typeof(IGlobalAccess), false);
			else
                globalAccesses = m_RequiredServices.GetDictionaryFacadeFunc().GetEnumeratorForTemporaryIdents(typeof(IGlobalAccess), false);

			var result = new List<IGlobalAccess>();
			foreach (IIdent ident in globalAccesses)
			{
				IGlobalAccess globAcc = ident as IGlobalAccess;
				Maybe<IIdentPrivate> dbMayBe = ByRefId(globAcc.DBRefID);
				IDBBlock db = dbMayBe.Instance as IDBBlock;
				//find element that matches DB, offset, bit size, data type and Data block
				if (db == null || db.Number != dbNumber)
                    continue;

                // Entries marked TempOnly are left out even when the temporary collection is
                // searched.
                if ((globAcc.IdentState & IdentStates.TempOnly) != 0
                    || globAcc.AbsOffset != absOffset || globAcc.BitSize != bitSize)
                    continue;

                if (checkType)
                {
                    bool isTypeOk;
                    // DInt and DWord have the same bit size, so for these the type class itself
                    // has to match; other types are matched by bit size alone.
                    switch (type)
                    {
                        case TypeClass.DInt:
                        case TypeClass.DWord:
                            isTypeOk = (globAcc.Type.TypeClass == type);
                            break;
                        default:
                            isTypeOk = (globAcc.Type.TypeClass.TypeToBitsize() == bitSize);
                            break;
                    }

                    if (!isTypeOk)
                        continue;
                }
					

                //3. - 5. check of memory area, access modifier and index usage
                if (globAcc.AccessedArea == parameterArea && globAcc.AccessModifier == modifier && globAcc.HasIndex != HasIndex.OptimizedUnindexed)
					result.Add(globAcc);
			}

			return result;
		}

		/// <summary>
		/// Finds a global access with specified attributes
		/// Does not take IBaseAccessObject.RefIdIndices into account
		/// </summary>
		/// <param name="dbNumber">The data block number</param>
		/// <param name="absOffset">The byte offset into the data block</param>
		/// <param name="width">The width of the member</param>
		/// <param name="modifier">Specifies whether user scope (None) or optimized (Absolute)</param>
		/// <param name="searchMode">Specifies whether the persistent or the volatile or both collection are to be searched</param>
		/// <returns>The matching global acess or null if not possible</returns>
		public List<IGlobalAccess> FindGlobalAccess(int dbNumber, uint absOffset, OperandWidth width, AccessModifier modifier, IdentSearchMode searchMode)
		{
			var result = new List<IGlobalAccess>();
			foreach (IGlobalAccess globAcc in GetIdentsByType<IGlobalAccess>(false, searchMode))
			{
				Maybe<IIdentPrivate> dbMayBe = ByRefId(globAcc.DBRefID);
				IDBBlock db = dbMayBe.Instance as IDBBlock;
				//find element that matches DB, offset, bit size, AccessModifier
				if (db != null 
					&& db.Number == dbNumber 
					&& (globAcc.IdentState & IdentStates.TempOnly) == 0 
					&& globAcc.AbsOffset == absOffset 
					&& globAcc.BitSize == width.WidthToBitsize() 
					&& globAcc.AccessModifier == modifier 
					&& globAcc.HasIndex != HasIndex.OptimizedUnindexed)
				{
					IMember member = globAcc.GetMember();
					//also take global accesses pointing to a simple member
					if (member == null || IdentManagerInternalHelper.IsSimpleMemberNavigator(member))
						result.Add(globAcc);
				}
			}
			return result;
		}

		/// <summary>
		/// Finds an ident by it's name
		/// </summary>
		/// <param name="identName">The name to look for</param>
		/// <param name="scope">The scope to restrict the search to</param>
		/// <param name="searchMode">Specifies whether the persistent or the volatile or both collection are to be searched</param>
		/// <returns>The RefId for the ident. 0 if not found</returns>
		public int FindIdentByName(string identName, OperandScope scope, IdentSearchMode searchMode)
		{
			return FindIdentByName(identName, scope, true, searchMode);
		}

		/// <summary>
		/// Finds an ident by it's name
		/// </summary>
		/// <param name="identName">The name to look for</param>
		/// <param name="scope">The scope to restrict the search to</param>
		/// <param name="searchMode">Specifies whether the persistent or the volatile or both collection are to be searched</param>
		/// <returns>The RefId for the ident. 0 if not found</returns>
		public int FindIdentByName(string identName, OperandScope scope, bool decorateName, IdentSearchMode searchMode)
		{
			// A null or empty name returns 0, the same value used for "not found".
			if (string.IsNullOrEmpty(identName))
				return 0;

			IIdentAdministrationFacade dictionary = m_RequiredServices.GetDictionaryFacadeFunc();
			IIdent result = null;

			//looking for non-instructions
			if (scope != OperandScope.Instruction)
			{
				ISymbolicDictionaryKey key = decorateName ? SymbolKeyFactory.CreateFromRealObjectName(identName, scope, AccessModifier.None) : SymbolKeyFactory.Create(identName, scope);
				switch (searchMode)
				{
					//Specifies that the persistent collection should be searched
					case IdentSearchMode.Pers:
						result = dictionary.GetFromSymbolicDictionary(key, IdentSearchMode.Pers);
						break;

					//Specifies that the volatile collection should be searched
					case IdentSearchMode.Temp:
						result = dictionary.GetFromSymbolicDictionary(key, IdentSearchMode.Temp);
						break;

					//Specifies that either the persistent or the volatile collection should be searched
					//Provided for namespaces as they don't want to care about whether the namespace is located in the
					//persistent or the volatile collection
					default:
						IIdent tempId = dictionary.GetFromSymbolicDictionary(key, IdentSearchMode.Temp);
						IIdent persId = dictionary.GetFromSymbolicDictionary(key, IdentSearchMode.Pers);
                        // Both collections are searched, and a name found in both is treated as an
                        // error instead of picking one.
                        if((persId != null) && (tempId != null))
                        {
                            throw new IdentDictionaryFacadeException("A temporary and a persistent ident for the same name and scope must not exist at the same time");
                        }
                        IIdent tmpResult = persId;
                        // With only one match, the persistent hit is preferred and the temporary
                        // one is the fallback.
                        result = tmpResult ?? tempId;
                        break;
				}
			}

			if (result == null)
			{
				/*
				Permit to look by name for programs inside the instructions if the ident is not for example a addon function and 
				the instruction must be not a native function (FBD)

				We need to do this because the name of the programs can be the same as the instructions if the programs atribute SPL=true
				and the instructions don't have the atribute SPL or some command call can be ambiguos with a program call.
				(this was implemented for the SPL programs, CPUMW-12912)

				We don't permit to look by name for the other instructions because some libraries can provide instructions
				with the same name and finding a ident by name the results can be not correct.
				*/
				if (scope == OperandScope.Instruction || scope == OperandScope.GlobalVar)
				{
					//search in all idents will be less efficient but needed (versioning problem)....
					IEnumerable<IIdent> tempIdents;
					switch (searchMode)
					{
						case IdentSearchMode.Pers:
                            tempIdents = dictionary.GetEnumeratorForPersistentIdents(typeof(IInstruction), false);
                            break;

						case IdentSearchMode.Temp:
							tempIdents = dictionary.GetEnumeratorForTemporaryIdents(typeof(IInstruction), false);
							break;

						default:
						case IdentSearchMode.PersTemp:
							//Specifies that either the persistent or the volatile collection should be searched
							//non ambiguity must be checked at a higher level (currently SPL parses or library request parser retrieve the ident)
							tempIdents = dictionary.GetEnumeratorForAllIdents(typeof(IInstruction), false);
							break;
					}

					foreach (Instruction ident in tempIdents)
					{
						if (ident.Name.Equals(identName, StringComparison.InvariantCultureIgnoreCase))
						{
							result = ident;
							break;
						}
					}
				}
			}

            if (result == null)
			    return 0;

            return result.RefId;
		}
        /// <summary>
        /// Finds an instruction by it's guids
        /// </summary>
        /// <param name="libraryObjectGuid">The Library Object Guid to look for</param>
        /// <param name="versionGuid">The Version Guid to look for</param>
        /// <param name="searchmode">Specifies whether the persistent or the volatile or both collection are to be searched</param>
        /// <returns>The matching instruction or null if not found</returns>
        public IInstruction FindInstructionByGuids(Guid libraryObjectGuid, Guid versionGuid, IdentSearchMode searchmode)
        {
            // Both GUIDs must match; the search is polymorphic, so derived instruction idents are
            // included.
            foreach (var ident in this.GetIdentsByType<IInstruction>(true, searchmode))
            {
                    if ((Guid)ident.VersionId == versionGuid && (Guid)ident.LibraryObjectId == libraryObjectGuid)
                    {
                    return ident;
                    }
            }
            return null;
        }

		/// <summary>
		/// Function to find local constants
		/// </summary>
		/// <param name="constantName">The name of the constant to retrieve</param>
		/// <param name="mode">Specifies whether the persistent or the volatile or both collection are to be searched</param>
		/// <returns>The constant or null if not found</returns>
		public DOL.IdentBl.LocalConstant FindLocalConstant(string constantName, IdentSearchMode mode)
		{
			int searchResult = FindIdentByName(constantName, OperandScope.LocalConstant, mode);
			if (searchResult != 0)
				return m_RequiredServices.GetIdentFunc(searchResult) as DOL.IdentBl.LocalConstant;
			return null;
		}

		/// <summary>
		/// Looks for the persistent ident given by the temporary ident
		/// </summary>
		/// <param name="temporaryRefId">The RefId of the temporary ident</param>
		/// <returns>The RefId of the persistent ident</returns>
		public int FindPersistentIdentByTemporaryIdent(int temporaryRefId)
		{
			// Temporary idents are identified by negative RefIds, so zero or a positive value is
			// rejected before any lookup is made.
			if (temporaryRefId >= 0)
				throw new ArgumentException($"The provided ref id must be below zero, but was {temporaryRefId}.", "temporaryRefId");
			IIdentPrivate tempIdent = m_RequiredServices.GetIdentFunc(temporaryRefId);
			if (tempIdent != null)
			{
				IIdent persIdent = FindPersistentIdentByTemporaryIdent(tempIdent);
                if(persIdent != null)
				return persIdent.RefId;
                return 0;
			}
			return 0;
		}

		/// <summary>
		/// Looks for the persistent ident given by the temporary ident
		/// </summary>
		/// <param name="tempIdent">The Ident to look for it's partner</param>
		/// <returns>The RefId of the persistent ident</returns>
		private IIdent FindPersistentIdentByTemporaryIdent(IIdentPrivate tempIdent)
		{
			ISymbolicDictionaryKey key;
			// Only indexed storage carries RefIds inside its access objects; without indices the
			// temporary key already serves as the persistent key.
			if (tempIdent is ISimaticStorage && ((ISimaticStorage)tempIdent).HasIndex != HasIndex.NotUsed)
			{
				IWelratorStoragePrivate tempSimTagAcc = (IWelratorStoragePrivate)tempIdent;
				//transform the access objects from temporary idents to persistent ones
				IAccessObject[] oldPersAccObjs = tempSimTagAcc.AccessObjects;
				// The temporary ident is changed for a moment so that its own key builder produces
				// the persistent key; the original access objects must be put back afterwards, or
				// the temporary ident would be left pointing at persistent index idents.
				tempSimTagAcc.AccessObjects = TransformAccessObjectsOfTempIdentToPersIdent(oldPersAccObjs);
				//crate lookup key for persistent symbol dictionary
				key = ((IIdentPrivate)tempSimTagAcc).GetSymbolicDictionaryKeyPrivate();
				//restore modified (temporary) access objects
				tempSimTagAcc.AccessObjects = oldPersAccObjs;
			}
			else
			{
				key = tempIdent.SymbolicDictionaryKey;
			}

			return m_RequiredServices.GetDictionaryFacadeFunc().GetFromSymbolicDictionary(key, IdentSearchMode.Pers);
		}

		/// <summary>
		/// Transforms access objects from temporary idents into persistent ones
		/// </summary>
		/// <param name="accObjsOfTempIdent">The original array of access objects (part of a temporary ident)</param>
		/// <returns>An array of access objects whereas non-positive refids are replaced by the matching persistent ones if found</returns>
		private IAccessObject[] TransformAccessObjectsOfTempIdentToPersIdent(IBaseAccessObject[] accObjsOfTempIdent)
		{
			AccessObject[] transformedAccObjs = new AccessObject[accObjsOfTempIdent.Length];

			for (int i = 0; i < accObjsOfTempIdent.Length; i++)
			{
				IBaseAccessObject accObjOfTempIdent = accObjsOfTempIdent[i];
				// An access object without index RefIds is reused as it is, which needs the
				// concrete type to be AccessObject, or the cast throws.
				if (accObjOfTempIdent.RefIdIndices == null || accObjOfTempIdent.RefIdIndices.Length == 0)
				{
					//no indices: take original access object
					transformedAccObjs[i] = (AccessObject)accObjOfTempIdent;
				}
				else
				{
					//take original access object, but replace non-positive refids
					int[] newPersRefIdIndices = new int[accObjOfTempIdent.RefIdIndices.Length];
					for (int j = 0; j < accObjOfTempIdent.RefIdIndices.Length; j++)
					{
						int tempRefId = accObjOfTempIdent.RefIdIndices[j];

						//keep indices > 0 (constants)
						if (tempRefId > 0)
						{
							newPersRefIdIndices[j] = tempRefId;
							continue;
						}

						//replace the index by the according persistent ident (keep it if not found)
						int persRefId = FindPersistentIdentByTemporaryIdent(tempRefId);
						// When no persistent partner exists, the temporary RefId stays in the key,
						// so the later persistent lookup will most likely find nothing.
						if (persRefId == 0)
						{
							newPersRefIdIndices[j] = tempRefId;
							continue;
						}
						newPersRefIdIndices[j] = persRefId;
					}
					AccessObject newPersAccObj = new AccessObject(accObjOfTempIdent.Name, newPersRefIdIndices, accObjOfTempIdent.DerefFlagsValue);
					transformedAccObjs[i] = newPersAccObj;
				}
			}
			return transformedAccObjs;
		}

		public List<ISimpleAccess> FindSimpleAccess(uint bitAddress, OperandWidth width, OperandRange range, IdentSearchMode searchMode)
		{
			List<ISimpleAccess> result = new List<ISimpleAccess>();
			foreach (ISimpleAccess elem in GetIdentsByType<ISimpleAccess>(false, searchMode))
			{
				// All three of offset, width and range must be equal; every match is returned, not
				// only the first.
				if (elem.AbsOffset == bitAddress && elem.Width == width && elem.Range == range)
					result.Add(elem);
			}
			return result;
		}

		/// <summary>
		/// Method to provide enumerators over special idents
		/// </summary>
		/// <param name="identType">The Ident type to query for</param>
		/// <param name="deep">If this is set to true idents will be queried polymorphically</param>
		/// <param name="searchMode">Specifies whether the persistent or the volatile or both collection are to be searched</param>
		/// <returns>An enumerator over idents of the provided type</returns>
		public IEnumerable<IIdent> GetIdentsByType(Type identType, bool deep, IdentSearchMode searchMode)
		{
			IIdentAdministrationFacade dictionary = m_RequiredServices.GetDictionaryFacadeFunc();
			switch (searchMode)
			{
				
				case IdentSearchMode.Temp:
					return dictionary.GetEnumeratorForTemporaryIdents(identType, deep);

				case IdentSearchMode.PersTemp:
					return dictionary.GetEnumeratorForAllIdents(identType, deep);
				
				default:
					// IdentSearchMode.Pers:
					return dictionary.GetEnumeratorForPersistentIdents(identType, deep);
			}
		}

		/// <summary>
		/// Method to provide enumerators over special idents
		/// </summary>
		/// <param name="deep">If this is set to true idents will be queried polymorphically</param>
		/// <typeparam name="T">The Ident type to query for</typeparam>
		/// <param name="searchMode">Specifies whether the persistent or the volatile or both collection are to be searched</param>
		/// <returns>An enumerator over idents of the provided type</returns>
		public IEnumerable<T> GetIdentsByType<T>(bool deep, IdentSearchMode searchMode) where T : IIdent
		{
			IIdentAdministrationFacade dictionary = m_RequiredServices.GetDictionaryFacadeFunc();
			switch (searchMode)
			{
				case IdentSearchMode.Temp:
					return dictionary.GetEnumeratorForTemporaryIdents(typeof(T), deep).Cast<T>();

				case IdentSearchMode.PersTemp:
					return dictionary.GetEnumeratorForAllIdents(typeof(T), deep).Cast<T>();

				default:
					// IdentSearchMode.Pers:
					return dictionary.GetEnumeratorForPersistentIdents(typeof(T), deep).Cast<T>();
			}
		}

		/// <summary>
		/// Queries for a DepDB
		/// </summary>
		/// <param name="blockName">The name of the DepDB to look for</param>
		/// <param name="searchForTemp">Determines if temp or sys idents are to be looked for. False means pers idents are being looked for</param>
		/// <returns>The matching DepDB</returns>
		public DepDBBlock LookForDepDbByName(string blockName, bool searchForTemp)
		{
			IIdentAdministrationFacade dictionary = m_RequiredServices.GetDictionaryFacadeFunc();
			IEnumerable<IIdent> idents = searchForTemp
					? dictionary.GetEnumeratorForTemporaryIdents(typeof(IDepDBBlock), false)
					: dictionary.GetEnumeratorForPersistentIdents(typeof(IDepDBBlock), false);

            foreach (DepDBBlock ident in idents)
			{
                // Entries with no name are skipped so that the name comparison cannot throw.
                if (ident == null || string.IsNullOrEmpty(ident.Name))
                    continue;

				if (ident.Name.Equals(blockName, StringComparison.InvariantCultureIgnoreCase))
				{
					return ident;
				}
			}
			return null;
		}

		/// <summary>
		/// Looks for a MFB or UDT that matches the name
		/// </summary>
		/// <param name="name">The name to query for</param>
		/// <param name="versionGuid"> Guid of any version</param>
		/// <param name="identType">The type of ident to query for. Either MFB or UDT</param>
		/// <param name="searchForTemp">Searches temp idents. Pers otherwise</param>
		/// <returns>The MFB or UDT ident. Null if not fouond</returns>
		public IIdent LookForMfbUdtDataTypeBlock(string name, Guid versionGuid, Type identType, bool searchForTemp)
		{
			IIdentAdministrationFacade dictionary = m_RequiredServices.GetDictionaryFacadeFunc();
			IEnumerable<IIdent> idents = searchForTemp
					? dictionary.GetEnumeratorForTemporaryIdents(identType, false)
					: dictionary.GetEnumeratorForPersistentIdents(identType, false);

			bool shouldVersionGuidBeChecked = versionGuid != Guid.Empty;
			bool shouldNameBeChecked = !string.IsNullOrEmpty(name);

			foreach (TypeOperand ident in idents)
			{
				// The version GUID and the name are alternative tests: the first ident that
				// matches either one is returned. An empty GUID and an empty name turn their test
				// off, and with both off nothing is found.
				if (shouldVersionGuidBeChecked && ident.VersionGUID == versionGuid)
					return ident;
				if (shouldNameBeChecked && ident.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
					return ident;
			}
			return null;
		}

		/// <summary>
		/// Finds an alarm by number
		/// </summary>
		/// <param name="alarmNumber">The number of the alarm to look for</param>
		/// <returns>The matching alarm or null if not found</returns>
		public IAlarm FindAlarmByAlarmNumber(uint alarmNumber)
		{
            //searching only persistent alarms, process alarms are not endanged,
            //as they are a) either already defined and thereby found
            //or b) as become alarm for all there dependent blocks as defined by the modcodes configuration
            return GetIdentsByType<IAlarm>(false, IdentSearchMode.Pers).SingleOrDefault(
							alarm => alarmNumber == ((IConstant)alarm).ConstantValue.UDintVal);
		}

        /// <summary>
        /// Find simple access.
        /// </summary>
        /// <param name="xrefLocation">CrossRefLocation.</param>
        /// <param name="tagAddress">Simple tag address</param>
        /// <param name="simpleAccessModifier">Access modifier</param>
        /// <param name="modifier">Scope of the has a value</param>
        /// <param name="expectedType">Expected type</param>
        /// <param name="expectedTypeMustMatch">Flag to perform further checks with the datatype depending on the simple tag address, flag is true if the test should be performed,especially if it is a 'Bit' access it should be checked in .NET</param>
        /// <returns>The found ISimpleAccess</returns>
        public Maybe<ISimpleAccess> FindSimpleAccess(CrossRefLocation? xrefLocation, IecplTagAddress tagAddress, SimpleAccessModifier simpleAccessModifier, AccessModifier modifier, TypeClass expectedType, bool expectedTypeMustMatch)
        {
            return new Maybe<ISimpleAccess>(FindSimpleAccess2(xrefLocation, tagAddress, simpleAccessModifier, modifier, expectedType, expectedTypeMustMatch));
        }
			
		/// <summary>
		/// Finds simple accesses according to parameters without setting references
		/// </summary>
		/// <param name="idents">The idents to search</param>
		/// <param name="tagAddress">Simple tag address</param>
		/// <param name="simpleAccessModifier">Access modifier</param>
		/// <param name="accessModifier">Scope of the has a value</param>
		/// <returns>The list of found idents</returns>
		private static List<ISimpleAccess> FindSimpleAccess(IEnumerable<IIdent> idents, IecplTagAddress tagAddress, SimpleAccessModifier simpleAccessModifier, AccessModifier accessModifier)
		{
			var result = new List<ISimpleAccess>();
			foreach (IIdent identToCheck in idents)
			{
				if ((identToCheck) is ISimpleAccess)
				{
					// skip idents that are not yet cleaned up and right now handled by Manager
					//no need to search in those which are not able to return us a valid ITagBL (CPUMW-18122)
	                if (!((BaseIdentManager)identToCheck.IdentManager).MunichMode
	                    || ((identToCheck.IdentState & IdentStates.DeletingTemp) == 0 && (identToCheck.IdentState & IdentStates.Recycled) == 0 && !((identToCheck is IStructuredTagAccess) && ((identToCheck.IdentState & IdentStates.TagBLExists) != 0))))
					{
						ISimpleAccess simpleAccess = identToCheck as ISimpleAccess;
						// An ident with the DeletingTemp flag matches on any width; only the
						// offset and the remaining attributes have to agree.
						bool identStateIsTemp = ((identToCheck.IdentState & IdentStates.DeletingTemp) == IdentStates.DeletingTemp);
						//1. check of the date block byte access (-1 if NoSymbolDB)

						if (simpleAccess.AbsOffset == tagAddress.AbsoluteBitAddressOrIndex)
						{
							//2. check of the access type and bit
							if (identStateIsTemp || simpleAccess.Width == tagAddress.Width)
							{
								//3. - 5. check of memory area, access modifier and index usage
								if (simpleAccess.Range == tagAddress.Range 
									&& simpleAccess.SimAccModifier == simpleAccessModifier 
									&& simpleAccess.AccessModifier == accessModifier 
									&& (identToCheck.IdentState & IdentStates.UnknownTag) == IdentStates.None 
									&& simpleAccess.HasIndex != HasIndex.OptimizedUnindexed)
									result.Add(simpleAccess);
							}
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Function to return a matching ISimpleAccess
		/// </summary>
		/// <param name="xrefLocation">CrossRefLocation.</param>
		/// <param name="tagAddress">Simple tag address</param>
		/// <param name="simpleAccessModifier">Access modifier</param>
		/// <param name="modifier">Scope of the has a value</param>
		/// <param name="expectedType">Expected type</param>
		/// <param name="expectedTypeMustMatch">Flag to perform further checks with the datatype depending on the simple tag address, flag is true if the test should be performed,especially if it is a 'Bit' access it should be checked in .NET</param>
		/// <returns>The found ISimpleAccess</returns>
		private ISimpleAccess FindSimpleAccess2(CrossRefLocation? xrefLocation, IecplTagAddress tagAddress, SimpleAccessModifier simpleAccessModifier, AccessModifier modifier, TypeClass expectedType, bool expectedTypeMustMatch)
		{
			IIdentAdministrationFacade dictionary = m_RequiredServices.GetDictionaryFacadeFunc();
			IEnumerable<IIdent> idents;
			// Giving a cross-reference location selects the persistent collection; without one,
			// the temporary collection is searched.
			if (xrefLocation.HasValue)
				idents = dictionary.GetEnumeratorForPersistentIdents(typeof(ISimpleAccess), false).Concat(dictionary.GetEnumeratorForPersistentIdents(typeof(IStructuredTagAccess), false));
			else
				idents = dictionary.GetEnumeratorForTemporaryIdents(typeof(ISimpleAccess), false).Concat(dictionary.GetEnumeratorForTemporaryIdents(typeof(IStructuredTagAccess), false));

			List<ISimpleAccess> lookUpList = FindSimpleAccess(idents, tagAddress, simpleAccessModifier, modifier);
			return GetSimpleAccessFromLookUpList(xrefLocation, expectedType, expectedTypeMustMatch, lookUpList);
		}

       
        private static ISimpleAccess GetSimpleAccessFromLookUpList(CrossRefLocation? xrefLocation, TypeClass expectedType, bool expectedTypeMustMatch, List<ISimpleAccess> simpleAccessList)
        {
            if (simpleAccessList == null || simpleAccessList.Count == 0)
                return null;

            // With a type check, the first candidate of the expected type class is taken; without
            // it, the first candidate found is taken.
            ISimpleAccess tagToBeReturned = expectedTypeMustMatch
                ? simpleAccessList.FirstOrDefault(simpleAccess1 => simpleAccess1.Type.TypeClass == expectedType)
                : simpleAccessList[0];

            if (tagToBeReturned == null)
                return null;

            // The returned tag is always recorded: as a cross-reference location when one was
            // given, otherwise as one more reference count.
            if (xrefLocation.HasValue)
                tagToBeReturned.AddLocation(xrefLocation.Value);
            else
                ((Ident)tagToBeReturned).AddReference();

            return tagToBeReturned;
        }

        /// <summary>
        /// Find the tag with
        /// </summary>
        /// <param name="linkedTag">The previous assignment of </param>
        /// <param name="accessModifier">Scope of the has a value</param>
        /// <param name="simpleAccessModifier">Access modifier</param>
        /// <returns>The found ISimpleAccess</returns>
        public Maybe<ISimpleAccess> FindSimpleAccessByLinkedTag(IImTag linkedTag, AccessModifier accessModifier, SimpleAccessModifier simpleAccessModifier)
        {
            IEnumerable<ISimpleAccess> idents = m_RequiredServices.GetDictionaryFacadeFunc().GetEnumeratorForPersistentIdents(typeof(ISimpleAccess), false).Cast<ISimpleAccess>();

            //There can only be one persistent identifier linked to the TagBL
            ICoreObject coreObject = linkedTag.StorageObject;

            foreach (ISimpleAccess ident in idents)
            {
                ICoreObject linkedToCoreObject = ident.TagBL?.GetCoreObject();

                // Match on the same storage object, access modifier and simple access modifier;
                // the first persistent ident that passes is returned and the rest are not checked.
                if (linkedToCoreObject != null && linkedToCoreObject.Equals(coreObject) && accessModifier == ident.AccessModifier && simpleAccessModifier == ident.SimAccModifier)
                {
                    return new Maybe<ISimpleAccess>(ident);
                }
            }

            return new Maybe<ISimpleAccess>(null);
        }
		#endregion

		#region Private Utilities
		/// <summary>
		/// Function to return a ident from the dictionary matching a set of attributes
		/// </summary>
		/// <param name="name">The name of the ident</param>
		/// <param name="scope">The scope to restrict the search to</param>
		/// <param name="modifier">The access modifier to restrict the search to</param>
		/// <param name="searchForTemp">Decides whether we should look in the Temp or the Pers Collection</param>
		/// <returns>The requested ident or null</returns>
		private IIdent GetIdentFromSymbolicDictionary(string name, OperandScope scope, AccessModifier modifier, bool searchForTemp)
		{
			IIdentAdministrationFacade dictionary = m_RequiredServices.GetDictionaryFacadeFunc();
            IdentSearchMode searchMode = searchForTemp ? IdentSearchMode.Temp : IdentSearchMode.Pers;
			// The first key is always built with AccessModifier.None; the given modifier is used
			// only by the fallback keys.
			ISymbolicDictionaryKey key = SymbolKeyFactory.CreateFromRealObjectName(name, scope, AccessModifier.None);
			IIdent result = dictionary.GetFromSymbolicDictionary(key, searchMode);
			// it's important to do this mechanism only when scope Not found
			if (result == null && scope == OperandScope.None)
			{
				//then look for local constants with parsed access modifier
				key = SymbolKeyFactory.CreateFromRealObjectName(name, OperandScope.LocalConstant, modifier);
				result = dictionary.GetFromSymbolicDictionary(key, searchMode);
				if (result == null)
				{
					//then look for const with parsed access modifier
					//optimized constant or absolute
					if (modifier == AccessModifier.None)
						key = SymbolKeyFactory.Create(name, OperandScope.GlobalVar);
					else
						key = SymbolKeyFactory.CreateFromRealObjectName(name, OperandScope.GlobalVar, modifier);
					result = dictionary.GetFromSymbolicDictionary(key, searchMode);
				}
			}
			return result;
		}

		public Maybe<IIdentPrivate> FindIdentByStructurePath(PathElement[] structurePath, OperandScope scope, AccessModifier modifier, bool searchForTemp, SimpleAccessModifier simpleAccessModifier = SimpleAccessModifier.None)
		{
			//search without Slice access...
			IIdentPrivate result = FindIdentByStructurePathInternal(structurePath, scope, modifier, searchForTemp, simpleAccessModifier);
			//if not found and Index 1 uses absolute access (slice access)
			// => poss. Pn = Reference -> also certain for a Reference -> 1st Index handled as absolute access,
			// => lookup for direction indifferent variable is needed
			//=> search without Absolute slice access (modifier None instead of Absolute), but specified abs access should be kept outside
			if (result != null || modifier != AccessModifier.None)
				return new Maybe<IIdentPrivate>(result);

			// A single-element path has no inner element that could hold a slice access, so
			// nothing is left to retry.
			if (structurePath.Length <= 1)
				return new Maybe<IIdentPrivate>();

			//for searching without absolute slice access, the first absolute access must be resolved
			Tuple<ModifierCheck, StructuredPath, AccessModifier> resultOfResolvedInside = new IdentBl.StructuredPath(structurePath).ResolveSliceAccess_InsidePath(modifier);

			// If resolving the slice gives a modifier that is not allowed, the path cannot be
			// valid and no second lookup is made.
			if (resultOfResolvedInside.Item1 != ModifierCheck.Correct)
			{
				//if a new AccessModifier should be assigned and it is not allowed
				//=> structured path can not be valid
				return new Maybe<IIdentPrivate>();
			}

			//not found so far without Absolute => referring to absolute slice access element as reference or local buffer
			return new Maybe<IIdentPrivate>(FindIdentByStructurePathInternal(resultOfResolvedInside.Item2.Elements, scope, resultOfResolvedInside.Item3, searchForTemp, simpleAccessModifier));
		}

        private IIdentPrivate FindIdentByStructurePathInternal(PathElement[] structurePath, OperandScope scope, AccessModifier modifier, bool searchForTemp, SimpleAccessModifier simpleAccessModifier = SimpleAccessModifier.None)
		{
			IIdentAdministrationFacade dictionary = m_RequiredServices.GetDictionaryFacadeFunc();
            IdentSearchMode searchMode = searchForTemp ? IdentSearchMode.Temp : IdentSearchMode.Pers;
			ISymbolicDictionaryKey key;
			
			string[] symbols;
			int[][] arrayIndices;
			DerefFlags[] derefFlags;
			// The path is split into parallel arrays of names, indices and dereference flags, one
			// entry for each element.
			IdentManagerInternalHelper.FractionizeStructurePath(structurePath, out symbols, out arrayIndices, out derefFlags);
            // Whether any element carries array indices decides how the key string is built.
            IdentStringConfiguration stringConfiguration = new IdentStringConfiguration(false, SimaticStorage.HasIndices(arrayIndices));

			// With an explicit scope only that scope is tried. With scope None the order is
			// LocalConstant, then GlobalVar, then None, and the first hit wins.
			if (scope != OperandScope.None)
			{
				key = SymbolKeyFactory.CreateFromComplexIdentName(scope, symbols, arrayIndices, derefFlags, id => m_RequiredServices.GetIdentFunc(id), modifier, m_RequiredServices.ExtractionInterface.MNemonicConstants, stringConfiguration, simpleAccessModifier);
				return dictionary.GetFromSymbolicDictionary(key, searchMode) as IIdentPrivate;
			}
			
			key = SymbolKeyFactory.CreateFromComplexIdentName(OperandScope.LocalConstant, symbols, arrayIndices, derefFlags, id => m_RequiredServices.GetIdentFunc(id), modifier, m_RequiredServices.ExtractionInterface.MNemonicConstants, stringConfiguration, simpleAccessModifier);
			IIdentPrivate result = dictionary.GetFromSymbolicDictionary(key, searchMode) as IIdentPrivate;

			if (result == null)
			{
				key = SymbolKeyFactory.CreateFromComplexIdentName(OperandScope.GlobalVar, symbols, arrayIndices, derefFlags, id => m_RequiredServices.GetIdentFunc(id), modifier, m_RequiredServices.ExtractionInterface.MNemonicConstants, stringConfiguration, simpleAccessModifier);
				result = dictionary.GetFromSymbolicDictionary(key, searchMode) as IIdentPrivate;
			}

			if (result == null)
			{
				key = SymbolKeyFactory.CreateFromComplexIdentName(OperandScope.None, symbols, arrayIndices, derefFlags, id => m_RequiredServices.GetIdentFunc(id), modifier, m_RequiredServices.ExtractionInterface.MNemonicConstants, stringConfiguration, simpleAccessModifier);
				result = dictionary.GetFromSymbolicDictionary(key, searchMode) as IIdentPrivate;
			}
			return result;
		}
		#endregion
	}
}
