/*
 * Turns the global-variable part of an ident data record into an ident through the IdentManager
 * ident factory, trying five builders in a fixed order: symbolic simple access, symbolic access
 * through a symbol path, an absolute whole block, an absolute data block member, and absolute area
 * access. Each builder first decides from which fields are set whether the record is its case,
 * then checks that the remaining fields fit, writing the matching ErrorKind into the shared
 * IdentFactoryResult when they don't. After an ident is created, the builders compare the record's
 * optional Kind, BitOffset, Range, Type, Width or Name against it and call DeleteIdentOnError, so
 * a mismatch does not leave the ident in the result.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Exception;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Impl
{
    /// <summary>
    /// The only public entry point is TryCreateGlobalVariable; every other method here is a private
    /// builder that it calls in sequence.
    /// </summary>
    internal class FactoryForGlobalIdentEOM :
        FactoryForIdentEOMBase
    {
        /// <summary>
        /// Hands the dependency bundle and the tryCreateIdent callback to FactoryForIdentEOMBase.
        /// The class declares no fields, so each call's input, output and errors all travel through
        /// the IdentFactoryResult passed in.
        /// </summary>
        public FactoryForGlobalIdentEOM(
            FactoryForIdentsEOMDependency dependency,
            Func<IIdentDataEOM, CrossRefLocation?, IIdentFactoryResult> tryCreateIdent) :
            base(dependency, tryCreateIdent)
        {
        }

        #region CreateSimpleAccess

        #region Symbolic

        /// <summary>
        /// Handles a record that names a global by Name together with a SimpleAccessModifier. The
        /// post-creation checks are independent ifs rather than an else-if chain, so when several
        /// fail the last one wins: a record whose BitOffset and Width both differ from the ident
        /// ends with SimpleAccessWidthNotSupported.
        /// </summary>
        private void TryCreateSimpleAccessSymbolic(IdentFactoryResult result, CrossRefLocation? location)
        {
            // Without a SimpleAccessModifier or a non-blank Name, the method does nothing and the
            // record is left for the next builder.
            if (result?.IdentDataSource?.GlobalVariable is { } globalSource &&
                globalSource.SimpleAccessModifier != null &&
                !string.IsNullOrWhiteSpace(globalSource?.Name))
            {
                // The ident factory call below takes both modifiers, so a missing AccessModifier
                // ends the attempt before any ident is made.
                if (globalSource.AccessModifier == null)
                {
                    result.ErrorKind = ErrorKindIdentData.SimpleAccessModifierIsMissing;
                    return;
                }

                if (globalSource.BlockNumber != null)
                {
                    result.ErrorKind = ErrorKindIdentData.SimpleAccessBlockNumberNotSupported;
                    return;
                }

                // SymbolPath may be null or empty here, and only a non-empty path is an error.
                // Because that error stops the chain, a record with Name, SimpleAccessModifier and
                // a path never reaches TryCreateGlobalAccesssSymbolic.
                if (globalSource.SymbolPath?.Any() == true)
                {
                    result.ErrorKind = ErrorKindIdentData.SimpleAccessSymbolPathNotSupported;
                    return;
                }

                if (globalSource.Kind != null)
                {
                    // A Kind other than SimpleAccess is reported, and a second ident data record
                    // holding only Kind SimpleAccess is put into IdentDataError alongside the
                    // error. If building that record fails, only the error kind is left.
                    if (globalSource.Kind != GlobalDataKindEOM.SimpleAccess)
                    {
                        result.ErrorKind = ErrorKindIdentData.SimpleAccessKindDoesNotMatch;
                        if (!FactoryForIdentDataEOM.TryCreateGlobalData(
                                null,
                                default,
                                default,
                                default,
                                GlobalDataKindEOM.SimpleAccess,
                                default,
                                default,
                                default,
                                default,
                                default,
                                out var identDataEOM1))
                        {
                            return;
                        }

                        result.IdentDataError = identDataEOM1;
                        return;
                    }
                }

                // Both modifiers were checked non-null above, so the .Value reads cannot throw.
                result.Ident = IdentManager.IdentFactory.CreateSimpleAccess(location,
                    globalSource.Name, globalSource.SimpleAccessModifier.Value, globalSource.AccessModifier.Value);

                // A null ident sets no error, so TryCreateGlobalVariable goes on to the next
                // builder with this record.
                if (result.Ident != null)
                {
                    if (globalSource.BitOffset != null)
                    {
                        // A BitOffset can only be compared on an ident that exposes AbsOffset; any
                        // other ident with a requested BitOffset counts as unsupported.
                        if (!(result.Ident is ISimaticStorageExtended welratorExt))
                        {
                            result.ErrorKind = ErrorKindIdentData.SimpleAccessBitOffsetNotSupported;
                        }
                        else if (welratorExt.AbsOffset != globalSource.BitOffset.Value)
                        {
                            result.ErrorKind = ErrorKindIdentData.SimpleAccessBitOffsetNotSupported;
                        }
                    }

                    if (globalSource.Range != null)
                    {
                        // Compares the range the created ident actually has, as reported by
                        // IdentInfo, with the requested one.
                        if (IdentInfo.GetOperandRangeFromIdent(result.Ident) != globalSource.Range)
                        {
                            result.ErrorKind = ErrorKindIdentData.SimpleAccessRangeNotSupported;
                        }
                    }

                    if (globalSource.Type != null)
                    {
                        // Type is compared by name ignoring case, so a requested "int" matches an
                        // operand type named "Int"; an ident that is not an IOperand fails the
                        // check.
                        if (!(result.Ident is IOperand operand))
                        {
                            result.ErrorKind = ErrorKindIdentData.SimpleAccessTypeNotSupported;
                        }
                        else if (!string.Equals(operand.Type.Name, globalSource.Type,
                                     StringComparison.InvariantCultureIgnoreCase))
                        {
                            result.ErrorKind = ErrorKindIdentData.SimpleAccessTypeNotSupported;
                        }
                    }

                    if (globalSource.Width != null)
                    {
                        if (!(result.Ident is IOperand operand))
                        {
                            result.ErrorKind = ErrorKindIdentData.SimpleAccessWidthNotSupported;
                        }
                        else
                        {
                            if (operand.Width != globalSource.Width.Value)
                            {
                                result.ErrorKind = ErrorKindIdentData.SimpleAccessWidthNotSupported;
                            }
                        }
                    }

                    // Called whether or not a check failed, so a mismatch above takes the
                    // just-created ident back out instead of returning it together with an error.
                    DeleteIdentOnError(result, location);
                }
            }
        }

        #endregion

        #endregion

        #region Create GlobalAccess

        #region Symbolic

        /// <summary>
        /// Handles a record that reaches a data block member through a SymbolPath. The Name must be
        /// blank since the path identifies the member, and a given Kind must be GlobalAccess. Here
        /// the post-creation checks form an else-if chain, so only the first mismatch is reported.
        /// </summary>
        private void TryCreateGlobalAccesssSymbolic(IdentFactoryResult result, CrossRefLocation? location)
        {
            // SymbolPath is read without a null guard, so this builder expects a non-null path; an
            // empty path leaves the record for the absolute builders.
            if (result?.IdentDataSource?.GlobalVariable is { } globalSource && globalSource.SymbolPath.Any())
            {
                // IdentDataSource is an AST point within datablocks SymbolPath

                if (globalSource.AccessModifier == null)
                {
                    result.ErrorKind = ErrorKindIdentData.GlobalAccessModifierIsMissing;
                    return;
                }

                if (globalSource.Kind != null)
                {
                    if (globalSource.Kind != GlobalDataKindEOM.GlobalAccess)
                    {
                        result.ErrorKind = ErrorKindIdentData.GlobalAccessKindCanNotBeUsed;
                        return;
                    }
                }

                if (!string.IsNullOrWhiteSpace(globalSource.Name))
                {
                    result.ErrorKind = ErrorKindIdentData.GlobalAccessNameCanNotBeUsed;
                    return;
                }

                // GetPathElements turns the source into path elements and may set an error itself,
                // which is why creation below is guarded by result.Success.
                var pathElements = GetPathElements(result, result.IdentDataSource, location);

                // AccessModifier was checked non-null above, so reading Value cannot throw.
                var access = globalSource.AccessModifier.Value;
                // SimpleAccessModifier is optional
                var storageModifier = globalSource.SimpleAccessModifier ?? SimpleAccessModifier.Absolute;

                if (result.Success)
                {
                    // if just one pathElement given and it's not array, try to create a simple ident instead of IStructureElement

                    if (pathElements.Length == 1 && pathElements[0].Indices?.Any() != true &&
                        pathElements[0].DerefFlagsValue == DerefFlags.None)
                    {
                        // A single plain member, one element with no indices and no dereference,
                        // becomes an ordinary data-block-dependent ident. That call takes no
                        // storage modifier, so only the default Absolute is accepted and any other
                        // explicitly given modifier is an error.
                        if (storageModifier != SimpleAccessModifier.Absolute)
                        {
                            result.ErrorKind = ErrorKindIdentData.GlobalAccessSimpleAccessModifierCanNotBeUsed;
                        }
                        else
                        {
                            result.Ident = IdentManager.IdentFactory.CreateIdent(location, pathElements[0].Element,
                                OperandScope.DataBlockDependent, access);
                        }
                    }
                    else
                    {
                        // Paths with several elements, indices or dereference flags become a
                        // storage built from the whole structure path, and here the
                        // SimpleAccessModifier is passed through.
                        result.Ident =
                            IdentManager.IdentFactory.CreateStorageFromStructurePath(location, pathElements.ToArray(),
                                storageModifier, access);
                    }

                    CheckIndexIdentsCanBeUsedAsIndex(result, location);
                }

                // Each attribute check uses a direct cast, so when the matching field is set the
                // created ident must implement ISimaticStorageExtended, IGlobalAccess or IOperand;
                // otherwise the cast throws InvalidCastException.
                if (result.Success && result.Ident != null)
                {
                    // IdentDataSource is an AST point within datablocks SymbolPath.
                    // Now we need to check if the ident matches all the additional parameter

                    if (globalSource.BitOffset != null &&
                        ((ISimaticStorageExtended)result.Ident).AbsOffset != globalSource.BitOffset.Value)
                    {
                        result.ErrorKind = ErrorKindIdentData.GlobalAccessBitOffsetCanNotBeUsed;
                    }
                    else if (globalSource.BlockNumber != null &&
                             ((IGlobalAccess)result.Ident).DBNumber != globalSource.BlockNumber.Value)
                    {
                        result.ErrorKind = ErrorKindIdentData.GlobalAccessBlockNumberCanNotBeUsed;
                    }
                    else if (globalSource.Range != null &&
                             IdentInfo.GetOperandRangeFromIdent(result.Ident) != globalSource.Range.Value)
                    {
                        result.ErrorKind = ErrorKindIdentData.GlobalAccessRangeCanNotBeUsed;
                    }
                    else if (!string.IsNullOrWhiteSpace(globalSource.Type) && !string.Equals(globalSource.Type, ((IOperand)result.Ident).Type.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Type is compared only when non-blank, ignoring case; Width is checked
                        // last, only when every earlier check passed.
                        result.ErrorKind = ErrorKindIdentData.GlobalAccessTypeCanNotBeUsed;
                    }
                    else
                    {
                        if (globalSource.Width != null)
                        {
                            if (((IOperand)result.Ident).Width != globalSource.Width.Value)
                            {
                                result.ErrorKind = ErrorKindIdentData.GlobalAccessWidthCanNotBeUsed;
                            }
                        }
                    }

                    DeleteIdentOnError(result, location);
                }
            }
        }

        #endregion

        #region Absolute

        /// <summary>
        /// Handles an absolute reference to a whole block, timer or counter by number. The Range
        /// only selects this builder; the block class comes from the TypeClass of Type. A type
        /// whose class is none of the six mapped ones sets no error and leaves the record to the
        /// later builders, e.g. Range DB with such a Type goes on to
        /// TryCreateDataBlockMemberAbsolute.
        /// </summary>
        private void TryCreateEntireBlockAbsolute(IdentFactoryResult result, CrossRefLocation? location)
        {
            if (result?.IdentDataSource?.GlobalVariable is { } globalSource &&
                !globalSource.SymbolPath.Any() && globalSource.Range != null)
            {
                switch (globalSource.Range)
                {
                    case OperandRange.DB:
                    case OperandRange.T:
                    case OperandRange.TC:
                    case OperandRange.C:
                    case OperandRange.CC:
                    case OperandRange.FunctionCurrentContext:

                        // Every range in this group needs a Type, so a blank one is an error that
                        // also keeps the later builders from trying.
                        if (string.IsNullOrWhiteSpace(globalSource.Type))
                        {
                            result.ErrorKind = ErrorKindIdentData.GlobalAccessTypeIsMissing;
                            return;
                        }

                        var typeOperand = StringToOperandSoftwareTypeConverter(globalSource.Type);
                        var blockClass = BlockClass.Unspecified;

                        // Maps the type class to the block class the ident factory expects; an
                        // unmapped class clears typeOperand, which marks that this builder does
                        // not apply.
                        switch (typeOperand.TypeClass)
                        {
                            case TypeClass.TIMER:
                                blockClass = BlockClass.TIMER;
                                break;
                            case TypeClass.Z:
                                blockClass = BlockClass.COUNTER;
                                break;
                            case TypeClass.DB:
                                blockClass = BlockClass.DataBlock;
                                break;
                            case TypeClass.DI:
                                blockClass = BlockClass.DataBlock_Special;
                                break;
                            case TypeClass.FC:
                                blockClass = BlockClass.FUNCTION;
                                break;
                            case TypeClass.FB:
                                blockClass = BlockClass.FUNCTION_BLOCK;
                                break;
                            default:
                                typeOperand = null;
                                break;
                        }

                        if (typeOperand != null)
                        {
                            // Only the first failing rule is reported. BitOffset and both
                            // modifiers are rejected and BlockNumber is required. Example: Range
                            // DB, a Type of class DB and no BlockNumber ends with
                            // GlobalAccessBlockNumberIsMissing, and no later builder runs.
                            if (globalSource.BitOffset != null)
                            {
                                result.ErrorKind = ErrorKindIdentData.GlobalAccessBitOffsetCanNotBeUsed;
                            }
                            else if (globalSource.BlockNumber == null)
                            {
                                result.ErrorKind = ErrorKindIdentData.GlobalAccessBlockNumberIsMissing;
                            }
                            else if (globalSource.AccessModifier != null)
                            {
                                result.ErrorKind = ErrorKindIdentData.GlobalAccessModifierCanNotBeUsed;
                            }
                            else if (globalSource.SimpleAccessModifier != null)
                            {
                                result.ErrorKind =
                                    ErrorKindIdentData.GlobalAccessSimpleAccessModifierCanNotBeUsed;
                            }

                            if (result.Success)
                            {
                                // BlockNumber is non-null here, since the check above would
                                // otherwise have set an error and skipped this call.
                                result.Ident = IdentManager.IdentFactory.CreateTypeOperand(location, blockClass,
                                    globalSource.BlockNumber.Value, false);
                            }

                            if (result.Success)
                            {
                                // Width and Name are compared only inside this branch, so without
                                // a Kind they are not checked against the created ident. The ident
                                // is converted back into ident data to learn its Kind, and a
                                // failed conversion is thrown as IdentDataEOMException rather than
                                // reported as an error kind.
                                if (globalSource.Kind != null)
                                {
                                    if (!FactoryForIdentDataEOM.TryCreateIdentData(result.Ident,
                                            out var identDataEOM))
                                    {
                                        throw new IdentDataEOMException();
                                    }

                                    if (globalSource.Kind != identDataEOM.GlobalVariable.Kind)
                                    {
                                        result.ErrorKind = ErrorKindIdentData.GlobalAccessKindCanNotBeUsed;
                                    }
                                    else
                                    {
                                        // Width is compared only when the ident is an IOperand;
                                        // Name is compared ignoring case.
                                        if (globalSource.Width != null &&
                                            result.Ident is IOperand resultOperand &&
                                            globalSource.Width.Value != resultOperand.Width)
                                        {
                                            result.ErrorKind =
                                                ErrorKindIdentData.GlobalAccessWidthCanNotBeUsed;
                                        }
                                        else if (!string.IsNullOrWhiteSpace(globalSource.Name) &&
                                                 !string.Equals(globalSource.Name, result.Ident.Name,
                                                     StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            result.ErrorKind =
                                                ErrorKindIdentData.GlobalAccessNameCanNotBeUsed;
                                        }
                                    }

                                    DeleteIdentOnError(result, location);
                                }
                            }
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Handles an absolute member of a numbered data block, e.g. Range DB, BlockNumber 5,
        /// BitOffset 16 and a Type that maps to a width, which becomes a global access. It requires
        /// a location because CreateGlobalAccess takes location.Value.
        /// </summary>
        private void TryCreateDataBlockMemberAbsolute(IdentFactoryResult result, CrossRefLocation? location)
        {
            if (result?.IdentDataSource?.GlobalVariable is { } globalSource &&
                !globalSource.SymbolPath.Any() && globalSource.Range != null && location != null)
            {
                // Records without a BlockNumber or with another range pass through untouched;
                // Range DB without a BlockNumber is then handled as an area access by
                // TryCreateEAMTZAbsolute.
                if (globalSource.BlockNumber != null)
                {
                    if (globalSource.Range == OperandRange.DB)
                    {
                        if (string.IsNullOrWhiteSpace(globalSource.Type))
                        {
                            result.ErrorKind = ErrorKindIdentData.GlobalAccessTypeIsMissing;
                            return;
                        }

                        // The width is derived from Type alone, which is why an explicitly given
                        // Width is rejected below.
                        if (!ConvertOperandTypeToOperandWidth(globalSource.Type, out var width))
                        {
                            result.ErrorKind = ErrorKindIdentData.GlobalAccessTypeCanNotBeUsed;
                            return;
                        }

                        // Only the first failing rule is reported; the BlockNumber branch cannot
                        // be taken because the outer check already requires it.
                        if (globalSource.BitOffset == null)
                        {
                            result.ErrorKind = ErrorKindIdentData.GlobalAccessBitOffsetIsMissing;
                        }
                        else if (globalSource.BlockNumber == null)
                        {
                            result.ErrorKind = ErrorKindIdentData.GlobalAccessBlockNumberIsMissing;
                        }
                        else if (globalSource.AccessModifier != null)
                        {
                            result.ErrorKind = ErrorKindIdentData.GlobalAccessModifierCanNotBeUsed;
                        }
                        else if (!string.IsNullOrWhiteSpace(globalSource.Name))
                        {
                            result.ErrorKind = ErrorKindIdentData.GlobalAccessNameCanNotBeUsed;
                        }
                        else if (globalSource.SimpleAccessModifier != null)
                        {
                            result.ErrorKind = ErrorKindIdentData.GlobalAccessSimpleAccessModifierCanNotBeUsed;
                        }
                        else if (globalSource.Width != null)
                        {
                            result.ErrorKind = ErrorKindIdentData.GlobalAccessWidthCanNotBeUsed;
                        }

                        if (result.Success)
                        {
                            result.Ident = IdentManager.IdentFactory.CreateGlobalAccess(location.Value,
                                globalSource.BlockNumber.Value,
                                globalSource.BitOffset.Value, width);
                        }

                        if (result.Success)
                        {
                            if (globalSource.Kind != null)
                            {
                                // A Kind mismatch here removes the created ident again through
                                // DeleteIdentOnError.
                                if (!FactoryForIdentDataEOM.TryCreateIdentData(result.Ident,
                                        out var identDataEOM))
                                {
                                    throw new IdentDataEOMException();
                                }

                                if (globalSource.Kind != identDataEOM.GlobalVariable.Kind)
                                {
                                    result.ErrorKind = ErrorKindIdentData.GlobalAccessKindCanNotBeUsed;
                                }

                                DeleteIdentOnError(result, location);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles absolute area access. I, Q, M, DB and DI take a width derived from Type, while
        /// PIPO and PC address the whole variable with width None. Any other range leaves both
        /// flags false and the method does nothing.
        /// </summary>
        private void TryCreateEAMTZAbsolute(IdentFactoryResult result, CrossRefLocation? location)
        {
            if (result?.IdentDataSource?.GlobalVariable is { } globalSource &&
                !globalSource.SymbolPath.Any() && globalSource.Range != null && location != null)
            {
                var simpleAccess = false;
                var overEntireVariable = false;

                // simpleAccess marks the ranges this builder handles; overEntireVariable marks
                // those accessed as a whole rather than by width.
                switch (globalSource.Range)
                {
                    case OperandRange.I:
                    case OperandRange.Q:
                    case OperandRange.M:
                        simpleAccess = true;
                        overEntireVariable = false;
                        break;
                    case OperandRange.PIPO:
                    case OperandRange.PC:
                        overEntireVariable = true;
                        simpleAccess = true;
                        break;
                    case OperandRange.DB:
                    case OperandRange.DI:
                        overEntireVariable = false;
                        simpleAccess = true;
                        break;
                }

                if (simpleAccess)
                {
                    if (string.IsNullOrWhiteSpace(globalSource.Type))
                    {
                        result.ErrorKind = ErrorKindIdentData.GlobalAccessTypeIsMissing;
                        return;
                    }

                    var operandWidth = OperandWidth.None;

                    // For sized access the width comes from Type; a failed conversion sets an
                    // error but the method continues, and the Success checks below then skip
                    // creation.
                    if (!overEntireVariable)
                    {
                        if (!ConvertOperandTypeToOperandWidth(globalSource.Type, out operandWidth))
                        {
                            result.ErrorKind = ErrorKindIdentData.GlobalAccessTypeCanNotBeUsed;
                        }
                    }
                    else
                    {
                        var typeOperand = StringToOperandSoftwareTypeConverter(globalSource.Type);

                        // For whole-variable access the type must be exactly its own class: the
                        // TypeClass written as text must equal the operand's Name ignoring case.
                        // If the converter yields TypeClass POINTER with Name "Pointer", this
                        // passes; a type of that class with a different Name fails.
                        if (typeOperand.TypeClass is TypeClass.Unknown ||
                            !string.Equals(typeOperand.TypeClass.ToString(), typeOperand.Name,
                                StringComparison.InvariantCultureIgnoreCase))
                        {
                            result.ErrorKind = ErrorKindIdentData.GlobalAccessTypeCanNotBeUsed;
                        }

                        // On top of that, PIPO requires class ANY and PC requires class POINTER.
                        switch (globalSource.Range)
                        {
                            case OperandRange.PIPO when typeOperand.TypeClass != TypeClass.ANY:
                                result.ErrorKind = ErrorKindIdentData.GlobalAccessTypeCanNotBeUsed;
                                break;
                            case OperandRange.PC when typeOperand.TypeClass != TypeClass.POINTER:
                                result.ErrorKind = ErrorKindIdentData.GlobalAccessTypeCanNotBeUsed;
                                break;
                        }
                    }

                    if (result.Success)
                    {
                        // Only the first failing rule is reported. BitOffset is required,
                        // BlockNumber is not allowed, AccessModifier may only be Absolute, Name
                        // must be blank, and SimpleAccessModifier may be Absolute or Hex, with Hex
                        // also rejected for whole-variable access.
                        if (globalSource.BitOffset == null)
                        {
                            result.ErrorKind = ErrorKindIdentData.GlobalAccessBitOffsetIsMissing;
                        }
                        else if (globalSource.BlockNumber != null)
                        {
                            result.ErrorKind = ErrorKindIdentData.GlobalAccessBlockNumberCanNotBeUsed;
                        }
                        else if (globalSource.AccessModifier != null &&
                                 globalSource.AccessModifier != AccessModifier.Absolute)
                        {
                            result.ErrorKind = ErrorKindIdentData.GlobalAccessModifierCanNotBeUsed;
                        }
                        else if (!string.IsNullOrWhiteSpace(globalSource.Name))
                        {
                            result.ErrorKind = ErrorKindIdentData.GlobalAccessNameCanNotBeUsed;
                        }
                        else if (globalSource.SimpleAccessModifier != null &&
                                 globalSource.SimpleAccessModifier != SimpleAccessModifier.Absolute &&
                                 globalSource.SimpleAccessModifier != SimpleAccessModifier.Hex)
                        {
                            result.ErrorKind = ErrorKindIdentData.GlobalAccessSimpleAccessModifierCanNotBeUsed;
                        }
                        else
                        {
                            if (overEntireVariable)
                            {
                                if (globalSource.SimpleAccessModifier != null &&
                                    globalSource.SimpleAccessModifier != SimpleAccessModifier.Absolute)
                                {
                                    result.ErrorKind = ErrorKindIdentData.GlobalAccessSimpleAccessModifierCanNotBeUsed;
                                }
                            }
                        }

                        if (result.Success)
                        {
                            // Do access of entire variable
                            if (overEntireVariable)
                            {
                                // Whole-variable access always uses width None and the Absolute
                                // modifier; sized access uses the derived width and the given
                                // modifier, defaulting to Absolute.
                                result.Ident = IdentManager.IdentFactory.CreateSimpleAccess(location,
                                    globalSource.Range.Value,
                                    globalSource.BitOffset.Value, OperandWidth.None, SimpleAccessModifier.Absolute);
                            }
                            else
                            {
                                result.Ident = IdentManager.IdentFactory.CreateSimpleAccess(location,
                                    globalSource.Range.Value,
                                    globalSource.BitOffset.Value, operandWidth,
                                    globalSource.SimpleAccessModifier ?? SimpleAccessModifier.Absolute);
                            }
                        }

                        // Kind and Width are compared against the created ident. A mismatch sets
                        // the error and the ident is removed again through DeleteIdentOnError.
                        if (result.Success)
                        {
                            if (globalSource.Kind != null)
                            {
                                if (!FactoryForIdentDataEOM.TryCreateIdentData(result.Ident,
                                        out var identDataEOM))
                                {
                                    throw new IdentDataEOMException();
                                }

                                if (globalSource.Kind != identDataEOM.GlobalVariable.Kind)
                                {
                                    result.ErrorKind = ErrorKindIdentData.GlobalAccessKindCanNotBeUsed;
                                }
                            }
                        }

                        if (result.Success)
                        {
                            if (globalSource.Width != null)
                            {
                                // The direct cast requires the created ident to implement IOperand
                                // whenever a Width is given.
                                if (((IOperand)result.Ident).Width != globalSource.Width.Value)
                                {
                                    result.ErrorKind = ErrorKindIdentData.GlobalAccessWidthCanNotBeUsed;
                                }
                            }
                        }

                        // Reached whenever the range applied and Type was non-blank, including
                        // after an error that kept any ident from being created.
                        DeleteIdentOnError(result, location);
                    }
                }
            }
        }

        #endregion

        #endregion

        #region Create GlobalVariable

        /// <summary>
        /// Each builder runs only while the result is still successful and has no ident, so the
        /// first builder that produces an ident or sets an error ends the chain, and a result that
        /// arrives unsuccessful is left as it is. If no builder applies, the result comes back
        /// still successful with a null Ident. The order matters where builders overlap: Range DB
        /// with a block-class Type goes to the whole-block builder; otherwise, with a BlockNumber
        /// it becomes a block member and without one an area access.
        /// </summary>
        public void TryCreateGlobalVariable(IdentFactoryResult result, CrossRefLocation? location)
        {
            if (result.Success && result.Ident == null)
            {
                TryCreateSimpleAccessSymbolic(result, location);
            }

            if (result.Success && result.Ident == null)
            {
                TryCreateGlobalAccesssSymbolic(result, location);
            }

            if (result.Success && result.Ident == null)
            {
                TryCreateEntireBlockAbsolute(result, location);
            }

            if (result.Success && result.Ident == null)
            {
                TryCreateDataBlockMemberAbsolute(result, location);
            }

            if (result.Success && result.Ident == null)
            {
                TryCreateEAMTZAbsolute(result, location);
            }
        }

        #endregion
    }
}
