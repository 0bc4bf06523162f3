/*
 * Builds the CrossRefLocation values that a network is expected to hold. Each public helper picks
 * an access kind and, in some cases, an operation id and a hidden flag, and then passes them to
 * GetNewIIdentXRefLocation. That method stamps the compile unit's ref id as NetId and sets LineNo
 * to 0 and Name to null. Instance and pin helpers ask a factory-built symbol path object whether
 * the ident needs a symbol path, and if so let it adjust the access kind.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefLocationExpected
{
    abstract class XRefLocationCreatorBase
    {
        private int m_CompileUnitRefId;
        private ICompileUnit m_CompileUnit;
        private IIdentInfo m_IdentInfo;
        private Func<IInstruction, IBlockInterfaceInfo, IIdentXRefLocationUpdateForSymbolPathRequested> m_IdentXRefLocationUpdateForSymbolPathRequestedFactory;

        /// <summary>
        /// compileUnitRefId is not validated; it is copied as is into the NetId of every location
        /// created.
        /// </summary>
        protected XRefLocationCreatorBase(IIdentInfo identInfo, int compileUnitRefId, ICompileUnit compileUnit, Func<IInstruction, IBlockInterfaceInfo, IIdentXRefLocationUpdateForSymbolPathRequested> identXRefLocationUpdateForSymbolPathRequestedFactory)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }

            if (identInfo == null)
            {
                throw new ArgumentNullException("identInfo");
            }

            if (identXRefLocationUpdateForSymbolPathRequestedFactory == null)
            {
                throw new ArgumentNullException("identXRefLocationUpdateForSymbolPathRequestedFactory");
            }

            m_CompileUnitRefId = compileUnitRefId;
            m_CompileUnit = compileUnit;
            m_IdentInfo = identInfo;
            m_IdentXRefLocationUpdateForSymbolPathRequestedFactory = identXRefLocationUpdateForSymbolPathRequestedFactory;
        }

        protected CrossRefLocation? TryGetNewLocationForNetworkLabel(int labelUId)
        {
            // The third argument is the operation id, not a flag.
            return GetNewIIdentXRefLocation(labelUId, CrossRefAccessKind.LREF, 0);
        }

        protected CrossRefLocation? TryGetNewLocationForCREFTypeOperand(int cRefTypeOperandUId)
        {
            return GetNewIIdentXRefLocation(cRefTypeOperandUId, CrossRefAccessKind.ID);
        }

        protected CrossRefLocation? TryGetNewLocationForCREFBlockInterface(int cRefBlockInterfaceUId)
        {
            // Block interface locations carry no access kind and are marked hidden.
            return GetNewIIdentXRefLocation(cRefBlockInterfaceUId, CrossRefAccessKind.None, xRefHidden: true);
        }

        protected CrossRefLocation? TryGetNewLocationForLREF(int lRefUId)
        {
            // An LREF location is built exactly like a type operand one, with access kind ID.
            return TryGetNewLocationForCREFTypeOperand(lRefUId);
        }

        /// <summary>
        /// The access kind starts as AllAccessTypes. An interface access whose top section is Temps
        /// becomes TMPSYM; any other interface access becomes RCSYM or TOKEN. Unlike the pin
        /// helper, this calls the symbol path factory even when instruction and blockInterfaceInfo
        /// are both null.
        /// </summary>
        protected CrossRefLocation? TryGetXRefLocationForInstance(IIdent instanceIdent, int instanceUId, IInstruction instruction, IBlockInterfaceInfo blockInterfaceInfo)
        {
            // Asume instance acces via something that is not a block interface
            var accessKind = CrossRefAccessKind.AllAccessTypes;

            if (instanceIdent is IInterfaceAccess)
            {
                if (m_IdentInfo.TopSection((IInterfaceAccess)instanceIdent) == Section.Temps)
                {
                    accessKind = CrossRefAccessKind.TMPSYM; // Temporary symbol
                }
                else
                {
                    accessKind = CrossRefAccessKind.RCSYM | CrossRefAccessKind.TOKEN;
                }
            }

            var xRefLocationForSymbolPath = m_IdentXRefLocationUpdateForSymbolPathRequestedFactory(instruction, blockInterfaceInfo);

            if (xRefLocationForSymbolPath.IsSymbolPathRequested(instanceIdent))
            {
                accessKind = xRefLocationForSymbolPath.GetBasicOrAndSymbolAccessKind(accessKind, true);
            }

            return GetNewIIdentXRefLocation(instanceUId, accessKind);
        }

        protected CrossRefLocation? GetNewIIdentXRefLocation(int uId, CrossRefAccessKind accessKind, int operationID = 0, bool xRefHidden = false)
        {
            // The result is never null; callers receive null only from the short-wire helper when
            // no pin is given.
            return new CrossRefLocation
            {
                NetId = m_CompileUnitRefId,
                UId = uId,
                AccessKind = accessKind,
                LineNo = 0,
                Name = null,
                OperationId = operationID,
                Hidden = xRefHidden
            };
        }

        private CrossRefAccessKind UpdateAccessKindIfSymbolPathIsRequested(IIdent actualIdent, IInstruction instruction, IBlockInterfaceInfo blockInterfaceInfo, CrossRefAccessKind accessKind)
        {
            // With neither an instruction nor interface info, the factory is not called and the
            // access kind comes back unchanged.
            if ((instruction != null) || (blockInterfaceInfo != null))
            {
                var xRefLocationForSymbolPath = m_IdentXRefLocationUpdateForSymbolPathRequestedFactory(instruction, blockInterfaceInfo);

                if (xRefLocationForSymbolPath.IsSymbolPathRequested(actualIdent))
                {
                    accessKind = xRefLocationForSymbolPath.GetBasicOrAndSymbolAccessKind(accessKind, true);
                }
            }

            return accessKind;
        }

        protected CrossRefLocation? TryGetXRefLocationForReferenceInShortWire(IIdent actualIdent, int actualUId, IFLDPinInstance pin, IFLDGate gate, IInstruction instruction, IBlockInterfaceInfo blockInterfaceInfo)
        {
            // A missing pin yields no location.
            if (pin != null)
            {
                int command = 0;
                // The lifted comparison is false when Commands is null, so the operation id stays
                // 0 without an error.
                if ((gate != null) && (gate.Commands?.Length >= 1))
                {
                    command = gate.Commands[0].command;
                }

                CrossRefAccessKind accessKind;

                // An explicit access kind on the pin wins over the section mapping. For example,
                // an Outputs pin without one becomes BRREAD, and InOuts or External becomes WRITE.
                if (pin.AccessKind.HasValue)
                {
                    accessKind = pin.AccessKind.Value;
                }
                else
                {
                    switch (pin.Section)
                    {
                        case Section.Inputs:
                            accessKind = CrossRefAccessKind.READ;
                            break;
                        case Section.InOuts:
                        case Section.External:
                            accessKind = CrossRefAccessKind.WRITE;
                            break;
                        case Section.Outputs:
                            accessKind = CrossRefAccessKind.BRREAD;
                            break;
                        default:
                            accessKind = CrossRefAccessKind.None;
                            break;
                    }
                }

                // Only numbered pins get the symbol path adjustment.
                if (pin.IsNumbered)
                {
                    accessKind = UpdateAccessKindIfSymbolPathIsRequested(actualIdent, instruction, blockInterfaceInfo, accessKind);
                }

                return GetNewIIdentXRefLocation(actualUId, accessKind, command);
            }

            return null;
        }

        protected CrossRefLocation? TryGetNewLocationForNet(int uId, string programmingContext)
        {
            // The parse ignores case, so "read" yields READ; null or unknown text falls back to
            // None. Net locations are always hidden.
            if (!Enum.TryParse(programmingContext, true, out CrossRefAccessKind crossRefAccessKind))
            {
                crossRefAccessKind = CrossRefAccessKind.None;
            }
            return GetNewIIdentXRefLocation(uId, crossRefAccessKind, 0, true);
        }
    }
}
