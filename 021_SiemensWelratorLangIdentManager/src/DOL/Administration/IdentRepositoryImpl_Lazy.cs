using System;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    /// <summary>
    /// class IdentRepositoryImpl_Lazy - implementation of IdentRepository with lazy initialization.
    /// </summary>
    /// <seealso cref="Siemens.Simatic.Lang.IdentManager.DOL.Administration.Interfaces.IIdentRepository" />
    /// <seealso cref="Siemens.Simatic.Lang.IdentManager.DOL.Administration.Interfaces.ISimpleTagAccessRepository" />
    internal sealed class IdentRepositoryImpl_Lazy : Interfaces.IIdentRepository, Interfaces.ISimpleTagAccessRepository
    {
        /// <summary>
        /// The get required services function.
        /// </summary>
        private readonly Func<Interfaces.IRequiredServicesForIdentAdministration> m_GetRequiredServicesFunc;

        /// <summary>
        /// Gets the wrapped repository.
        /// </summary>
        /// <value>The wrapped repository.</value>
        private Interfaces.IIdentRepository WrappedRepository
        {
            // The wrapped repository is built on the first access, not in the constructor, so the
            // required services are fetched only when a lookup is first made. Later calls reuse
            // the same instance, and the services function is never called again after that.
            get { return m_WrappedRepository ?? (m_WrappedRepository = new IdentRepositoryImpl(m_GetRequiredServicesFunc())); }
        }

        /// <summary>
        /// The wrapped repository.
        /// </summary>
        private Interfaces.IIdentRepository m_WrappedRepository;

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentRepositoryImpl_Lazy"/> class.
        /// </summary>
        /// <param name="getRequiredServicesFunc">The get required services function.</param>
        /// <exception cref="System.ArgumentNullException">getRequiredServicesFunc</exception>
        public IdentRepositoryImpl_Lazy(Func<Interfaces.IRequiredServicesForIdentAdministration> getRequiredServicesFunc)
        {
            // The services function is only invoked lazily, so a null function would surface on
            // some later lookup, far from where it was passed in. Rejecting it here makes the
            // failure show up at construction.
            if (getRequiredServicesFunc == null)
            {
                throw new ArgumentNullException("getRequiredServicesFunc");
            }
            m_GetRequiredServicesFunc = getRequiredServicesFunc;
        }

        /// <summary>
        /// Finds the simple access.
        /// </summary>
        /// <param name="xrefLocation">The cross reference location.</param>
        /// <param name="address">The address.</param>
        /// <param name="simpleAccessModifier">The simple access modifier.</param>
        /// <param name="modifier">The modifier.</param>
        /// <param name="expectedType">The expected type.</param>
        /// <param name="expectedTypeMustMatch">if set to <c>true</c> [expected type must match].</param>
        /// <returns> Dependent tag in dependent location or null.</returns>
        public Utilities.Maybe<DOLExternal.Ident.ISimpleAccess> FindSimpleAccess(CrossReference.DOLExternal.CrossRefLocation? xrefLocation, DependencyAbstraction.Tag.IecplTagAddress address, DOLExternal.Ident.SimpleAccessModifier simpleAccessModifier, DOLExternal.Ident.AccessModifier modifier, Types.DOLExternal.TypeSystem.TypeClass expectedType, bool expectedTypeMustMatch)
        {
            // The cast is needed because this overload is only reachable through
            // ISimpleTagAccessRepository. If the wrapped repository did not implement that
            // interface, the cast would throw InvalidCastException.
            return ((Interfaces.ISimpleTagAccessRepository)WrappedRepository).FindSimpleAccess(xrefLocation, address, simpleAccessModifier, modifier, expectedType, expectedTypeMustMatch);
        }

        /// <summary>
        /// Finds the simple access by name.
        /// </summary>
        /// <param name="name">The name of simple access.</param>
        /// <param name="isTemp">if set to <c>true</c> = temporary , in other case persistent.</param>
        /// <returns>
        /// Simple access with name  or null.
        /// </returns>
        public Utilities.Maybe<DOLExternal.Ident.ISimpleAccess> FindSimpleAccessByName(string name, bool isTemp)
        {
            // This overload is also reached through ISimpleTagAccessRepository, so it has the same
            // cast requirement as the call above.
            return ((Interfaces.ISimpleTagAccessRepository)WrappedRepository).FindSimpleAccessByName(name, isTemp);
        }

        /// <summary>
        /// Finds the simple access by name.
        /// </summary>
        /// <param name="name">The name of simple access.</param>
        /// <param name="isTemp">if set to <c>true</c> [is temporary].</param>
        /// <param name="simpleAccessModifier">The simple access modifier.</param>
        /// <param name="accessModifier">The access modifier.</param>
        /// <param name="quotes">if set to <c>true</c> [quotes].</param>
        /// <returns>Simple access with name  or null. </returns>
        public Utilities.Maybe<DOLExternal.Ident.ISimpleAccess> FindSimpleAccessByName(string name, bool isTemp, DOLExternal.Ident.SimpleAccessModifier simpleAccessModifier, DOLExternal.Ident.AccessModifier accessModifier, bool quotes)
        {
            // This is the same interface cast again; the extra modifier and quotes arguments are
            // passed through unchanged.
            return ((Interfaces.ISimpleTagAccessRepository)WrappedRepository).FindSimpleAccessByName(name, isTemp, simpleAccessModifier, accessModifier, quotes);
        }

        /// <summary>
        /// Finds the simple access by linked tag.
        /// </summary>
        /// <param name="linkedTag">The linked tag.</param>
        /// <param name="accessModifier">The access modifier.</param>
        /// <param name="simpleAccessModifier">The simple access modifier.</param>
        /// <returns>
        /// tag access or, in case not present, null
        /// </returns>
        public Utilities.Maybe<DOLExternal.Ident.ISimpleAccess> FindSimpleAccessByLinkedTag(DependencyAbstraction.Tag.Interfaces.IImTag linkedTag, DOLExternal.Ident.AccessModifier accessModifier, DOLExternal.Ident.SimpleAccessModifier simpleAccessModifier)
        {
            // This and every other lookup below forward their arguments unchanged. The first of
            // them to run triggers creation of the wrapped repository.
            return WrappedRepository.FindSimpleAccessByLinkedTag(linkedTag, accessModifier, simpleAccessModifier);
        }

        /// <summary>
        /// Finds the specified Value in the Administration with the given name in the given scope.
        /// </summary>
        /// <param name="name">Name of Value, case-insensitive.</param>
        /// <param name="scope">Scope of Value.</param>
        /// <param name="modifier">Modifier of Value.</param>
        /// <param name="searchMode">Return default if Value is temporary.</param>
        /// <returns>
        /// Value with given name and scope.
        /// </returns>
        public Utilities.Maybe<IdentBl.Interfaces.IIdentPrivate> Find(string name, DOLExternal.Ident.OperandScope scope, DOLExternal.Ident.AccessModifier modifier, DOLExternal.Ident.IdentSearchMode searchMode)
        {
            return WrappedRepository.Find(name, scope, modifier, searchMode);
        }

        /// <summary>
        /// Finds the ident by structure path.
        /// </summary>
        /// <param name="structurePath">The structure path.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="modifier">The modifier.</param>
        /// <param name="searchForTemp">if set to <c>true</c> [search for temporaries].</param>
        /// <param name="simpleAccessModifier">The simple access modifier</param>
        /// <returns>
        /// Identity
        /// </returns>
        public Utilities.Maybe<IdentBl.Interfaces.IIdentPrivate> FindIdentByStructurePath(DOLExternal.Factory.PathElement[] structurePath, DOLExternal.Ident.OperandScope scope, DOLExternal.Ident.AccessModifier modifier, bool searchForTemp, DOLExternal.Ident.SimpleAccessModifier simpleAccessModifier)
        {
            return WrappedRepository.FindIdentByStructurePath(structurePath, scope, modifier, searchForTemp, simpleAccessModifier);
        }

        /// <summary>
        /// Finds the Value with the given refId.
        /// </summary>
        /// <param name="id">Id of Value.</param>
        /// <returns>
        /// Value with given refId.
        /// </returns>
        public Utilities.Maybe<IdentBl.Interfaces.IIdentPrivate> ByRefId(DACPrivate.DataAbstraction.RefId id)
        {
            return WrappedRepository.ByRefId(id);
        }

        /// <summary>
        /// Finds the literal constant.
        /// </summary>
        /// <param name="constantString">The constant string.</param>
        /// <param name="constValue">The const value.</param>
        /// <param name="searchMode">The search mode.</param>
        /// <returns>
        /// literal constant ident
        /// </returns>
        public DOLExternal.Ident.IConstant FindLiteralConstant(string constantString, Siemens.Welrator.PlcLanguages.PLInterface.IInitInfo constValue, DOLExternal.Ident.IdentSearchMode searchMode)
        {
            return WrappedRepository.FindLiteralConstant(constantString, constValue, searchMode);
        }

        /// <summary>
        /// Finds the global access.
        /// </summary>
        /// <param name="mode">The ident search mode.</param>
        /// <param name="dbNumber">Number of the db.</param>
        /// <param name="structurePath">The structure path.</param>
        /// <param name="modifier">The access modifier.</param>
        /// <returns>
        /// Global access
        /// </returns>
        public DOLExternal.Ident.IGlobalAccess FindGlobalAccess(DOLExternal.Ident.IdentSearchMode mode, int dbNumber, DOLExternal.Factory.PathElement[] structurePath, DOLExternal.Ident.AccessModifier modifier)
        {
            return WrappedRepository.FindGlobalAccess(mode, dbNumber, structurePath, modifier);
        }

        /// <summary>
        /// Finds global accesses. It is possible, that more than one access is found, so
        /// the return value is an array.
        /// </summary>
        /// <param name="mode">The ident search mode</param>
        /// <param name="dbNumber">Number of the db, in which the global operand is stored. If the operand is no db operand, then it has to be 0.</param>
        /// <param name="absOffset">The absolute offset in global area (either in <code>dbNumber</code> or in any of the CPU's byte areas)</param>
        /// <param name="bitSize">bit size of access</param>
        /// <param name="type">Type of the Value</param>
        /// <param name="parameterArea">Parameter Area of Value</param>
        /// <param name="modifier">The Operand Access Modifier.</param>
        /// <param name="checkType">if set to <c>true</c> [check type].</param>
        /// <returns>
        /// Global access
        /// </returns>
        public System.Collections.Generic.IEnumerable<DOLExternal.Ident.IGlobalAccess> FindGlobalAccess(DOLExternal.Ident.IdentSearchMode mode, int dbNumber, uint absOffset, uint bitSize, Types.DOLExternal.TypeSystem.TypeClass type, BlockInterface.DOLExternal.ParameterArea parameterArea, DOLExternal.Ident.AccessModifier modifier, bool checkType)
        {
            return WrappedRepository.FindGlobalAccess(mode, dbNumber, absOffset, bitSize, type, parameterArea, modifier, checkType);
        }

        /// <summary>
        /// Finds all global accesses.
        /// </summary>
        /// <param name="dbNumber">Number of the db, in which the global operand is stored. If the operand is no db operand, then it has to be 0.</param>
        /// <param name="absOffset">The absolute offset in global area (either in <code>dbNumber</code> or in any of the CPU's byte areas)</param>
        /// <param name="width">Width of the access to search</param>
        /// <param name="modifier">Access modifier of the searched access</param>
        /// <param name="searchMode">The Ident Search Mode.</param>
        /// <returns>
        /// Global accesses
        /// </returns>
        public System.Collections.Generic.List<DOLExternal.Ident.IGlobalAccess> FindGlobalAccess(int dbNumber, uint absOffset, DOLExternal.Ident.OperandWidth width, DOLExternal.Ident.AccessModifier modifier, DOLExternal.Ident.IdentSearchMode searchMode)
        {
            return WrappedRepository.FindGlobalAccess(dbNumber, absOffset, width, modifier, searchMode);
        }

        /// <summary>
        /// Finds the index of the ident by.
        /// </summary>
        /// <param name="identName">Name of the ident.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="searchMode">The search mode.</param>
        /// <returns>
        /// index of the ident
        /// </returns>
        public int FindIdentByName(string identName, DOLExternal.Ident.OperandScope scope, DOLExternal.Ident.IdentSearchMode searchMode)
        {
            return WrappedRepository.FindIdentByName(identName, scope, searchMode);
        }

        /// <summary>
        /// Finds the index of the ident by.
        /// </summary>
        /// <param name="identName">Name of the ident.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="decorateName">reference to decorateName</param>
        /// <param name="searchMode">The search mode.</param>
        /// <returns>
        /// index of the ident
        /// </returns>
        public int FindIdentByName(string identName, DOLExternal.Ident.OperandScope scope, bool decorateName, DOLExternal.Ident.IdentSearchMode searchMode)
        {
            return WrappedRepository.FindIdentByName(identName, scope, decorateName, searchMode);
        }

        /// <summary>
        /// Finds the instruction by guids.
        /// </summary>
        /// <param name="libraryObjectGuid">The library object unique identifier.</param>
        /// <param name="versionGuid">The version unique identifier.</param>
        /// <param name="searchmode">The search mode.</param>
        /// <returns>
        /// default instruction ident or null
        /// </returns>
        public DOLExternal.Ident.IInstruction FindInstructionByGuids(Guid libraryObjectGuid, Guid versionGuid, DOLExternal.Ident.IdentSearchMode searchmode)
        {
            return WrappedRepository.FindInstructionByGuids(libraryObjectGuid, versionGuid, searchmode);
        }

        /// <summary>
        /// Finds the local constant.
        /// </summary>
        /// <param name="constantName">Name of the constant.</param>
        /// <param name="mode">The ident search mode.</param>
        /// <returns>
        /// local constant ident
        /// </returns>
        public IdentBl.LocalConstant FindLocalConstant(string constantName, DOLExternal.Ident.IdentSearchMode mode)
        {
            return WrappedRepository.FindLocalConstant(constantName, mode);
        }

        /// <summary>
        /// Finds the persistent ident by temporary ident.
        /// </summary>
        /// <param name="temporaryRefId">The temporary reference identifier.</param>
        /// <returns>
        /// The identifier of persistant ident.
        /// </returns>
        public int FindPersistentIdentByTemporaryIdent(int temporaryRefId)
        {
            // The int that comes back is whatever the wrapped repository decides; this layer does
            // not map or check it.
            return WrappedRepository.FindPersistentIdentByTemporaryIdent(temporaryRefId);
        }

        /// <summary>
        /// Finds the simple access.
        /// </summary>
        /// <param name="bitAddress">The bit address of the access to search .</param>
        /// <param name="width">Width (max) of the access to search</param>
        /// <param name="range">Which ranges to search</param>
        /// <param name="searchMode">The Ident Search Mode.</param>
        /// <returns>
        /// Simple accesses
        /// </returns>
        public System.Collections.Generic.List<DOLExternal.Ident.ISimpleAccess> FindSimpleAccess(uint bitAddress, DOLExternal.Ident.OperandWidth width, DOLExternal.Ident.OperandRange range, DOLExternal.Ident.IdentSearchMode searchMode)
        {
            return WrappedRepository.FindSimpleAccess(bitAddress, width, range, searchMode);
        }

        /// <summary>
        /// Gets the idents by type.
        /// </summary>
        /// <param name="identType">Type of the ident.</param>
        /// <param name="deep">if set to <c>true</c> [deep].  Used to retrieve all child objects too.</param>
        /// <param name="searchMode">The search mode.</param>
        /// <returns>
        /// idents of given type
        /// </returns>
        public System.Collections.Generic.IEnumerable<DOLExternal.Ident.IIdent> GetIdentsByType(Type identType, bool deep, DOLExternal.Ident.IdentSearchMode searchMode)
        {
            return WrappedRepository.GetIdentsByType(identType, deep, searchMode);
        }

        /// <summary>
        /// Gets the idents by type.
        /// </summary>
        /// <typeparam name="T">generic Type parameter (needs to be IIdent)</typeparam>
        /// <param name="deep">if set to <c>true</c> [deep]. Used to retrieve all child objects too.</param>
        /// <param name="searchMode">The search mode.</param>
        /// <returns>
        /// idents of given type
        /// </returns>
        public System.Collections.Generic.IEnumerable<T> GetIdentsByType<T>(bool deep, DOLExternal.Ident.IdentSearchMode searchMode) where T : DOLExternal.Ident.IIdent
        {
            return WrappedRepository.GetIdentsByType<T>(deep, searchMode);
        }

        /// <summary>
        /// Looks up a DepDB by its name.
        /// </summary>
        /// <param name="blockName">Name of the block.</param>
        /// <param name="searchForTemp">if set to <c>true</c> [search for temporary].</param>
        /// <returns>
        /// The depended Block which was found.
        /// </returns>
        public IdentBl.DepDBBlock LookForDepDbByName(string blockName, bool searchForTemp)
        {
            return WrappedRepository.LookForDepDbByName(blockName, searchForTemp);
        }

        /// <summary>
        /// looks up the block for Mfb or Udt data type by its name, unique ID name and block type.
        /// </summary>
        /// <param name="name">Name of the block.</param>
        /// <param name="versionGuid">guid res. UUID of block</param>
        /// <param name="identType">expected type of block,only AldeDorFB or AldeDorDtb allowed</param>
        /// <param name="searchForTemp">true = temporary blocks are searched.</param>
        /// <returns>
        /// returns null , if no block found. In case of mismatch between expected block type and block version found then null is returned too.
        /// </returns>
        /// <exception cref="InvalidOperationException">Invalid block type {0} specified.Type must be either for function or FB or data type.</exception>
        public DOLExternal.Ident.IIdent LookForMfbUdtDataTypeBlock(string name, Guid versionGuid, Type identType, bool searchForTemp)
        {
            return WrappedRepository.LookForMfbUdtDataTypeBlock(name, versionGuid, identType, searchForTemp);
        }

        /// <summary>
        /// Finds the Alarm by the alarm number
        /// </summary>
        /// <param name="alarmNumber">alarm number of the Alarm</param>
        /// <returns>the found alarm.</returns>
        public DOLExternal.Ident.IAlarm FindAlarmByAlarmNumber(uint alarmNumber)
        {
            // Alarm numbers are unsigned, so the value is passed on as is, with no range check at
            // this layer.
            return WrappedRepository.FindAlarmByAlarmNumber(alarmNumber);
        }
    }
}
