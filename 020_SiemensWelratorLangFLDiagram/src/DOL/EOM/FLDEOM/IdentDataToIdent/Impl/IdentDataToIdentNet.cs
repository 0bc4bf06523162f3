/*
 * Converts the identifier data held by the references and parts of one network into idents, and
 * replaces that data with ident ref ids. The public Convert(references) method resolves each
 * reference on its own. Convert(parts) first resolves call parts, then handles instruction parts.
 * An instruction part whose gate is known, and which for MOVE has no version and no template
 * counts, is swapped in the part list for a plain part. Every other instruction part is resolved
 * to an instruction ident. Failures are logged to the error feedback and turn the result false,
 * but processing continues. All cross-reference locations use the compile unit ref id as NetId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentDataToIdent.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Template.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentDataToIdent.Impl
{
    /// <summary>
    /// Wandelt die IdentData der Referenzen und Parts in Idents um.
    /// Für 1 Netzwerk.
    /// </summary>
    class IdentDataToIdentNet
    {
        /// <summary>
        /// Looks up idents by ref id when a part already holds an instruction ident id instead of
        /// instruction data.
        /// </summary>
        private IIdentManager m_IdentManager;
        private IErrorFeedback m_ErrorFeedback;
        private IFactoryForIdentsEOM m_IdentFactory;
        /// <summary>
        /// Used as NetId in every cross-reference location built here, and when this part's
        /// location is removed from an instruction ident.
        /// </summary>
        private int m_CompileUnitRefId;
        /// <summary>
        /// Maps an instruction name to a gate. A null result makes IsPart keep the instruction part
        /// as an instruction.
        /// </summary>
        private Func<string, IFLDGate> m_GetGateFromEOMName;
        private Func<string, bool> m_OpennessGateHasEnEnoConnections;
        private TargetType m_TargetType;
        private IFactoryForIdentDataEOM m_IdentDataFactory;
        /// <summary>
        /// Every reference-type argument is checked for null here, so the methods below use the
        /// fields without further checks.
        /// </summary>
        public IdentDataToIdentNet(IIdentManager identManager
                                    , IFactoryForIdentsEOM identFactory
                                    , IFactoryForIdentDataEOM identDataFactory
                                    , IErrorFeedback errorFeedback
                                    , int compileUnitRefId
                                    , Func<string, IFLDGate> getGateFromEOMName
                                    , Func<string, bool> opennessGateHasEnEnoConnections
                                    , TargetType targetType)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            if (identFactory == null)
            {
                throw new ArgumentNullException("identFactory");
            }
            if (identDataFactory == null)
            {
                throw new ArgumentNullException("identDataFactory");
            }
            if (errorFeedback == null)
            {
                throw new ArgumentNullException("errorFeedback");
            }
            if (getGateFromEOMName == null)
            {
                throw new ArgumentNullException("getGateFromEOMName");
            }
            if (opennessGateHasEnEnoConnections == null)
            {
                throw new ArgumentNullException("opennessGateHasEnEnoConnections");
            }
            this.m_IdentManager = identManager;
            this.m_IdentFactory = identFactory;
            this.m_IdentDataFactory = identDataFactory;
            this.m_ErrorFeedback = errorFeedback;
            this.m_CompileUnitRefId = compileUnitRefId;
            this.m_GetGateFromEOMName = getGateFromEOMName;
            this.m_TargetType = targetType;
            this.m_OpennessGateHasEnEnoConnections = opennessGateHasEnEnoConnections;
        }
        /// <summary>
        /// Resolves one reference. If it carries ident data, the factory creates the ident at
        /// location (network, reference UId), and the reference is switched to the ident's RefId
        /// with its data cleared. A null reference returns true and is left untouched.
        /// </summary>
        private bool Convert(IIdentDataToIdentInReference reference)
        {
            bool compileSuccessfully = true;
            if (reference?.IdentData != null)
            {
                IIdentDataEOM identData = reference.IdentData;
                // A missing UId becomes 0, so a reference with UId null is located at (NetId, 0).
                CrossRefLocation? crossRefLocation = new CrossRefLocation()
                {
                    NetId = this.m_CompileUnitRefId,
                    UId = (int)(reference.UId ?? 0)
                };
                IIdentFactoryResult identFactoryResult = this.m_IdentFactory.TryCreateIdent(identData, crossRefLocation);

                IIdent ident = identFactoryResult?.Ident;
                // A null result, a null ident or an error flag each log NotConvertableReference
                // and make the method return false.
                if (ident == null || identFactoryResult == null || identFactoryResult.Error)
                {
                    this.m_ErrorFeedback.LogPartError(ErrorKind.NotConvertableReference
                                        , ErrorFeedbackExtension.GetNewExtendedErrorInfo(referenceUId: (int)(reference.UId ?? 0), identFactoryResult: identFactoryResult));
                    compileSuccessfully = false;
                }
                // An ident returned together with an error flag is still assigned, so the
                // reference loses its ident data either way.
                if (ident != null)
                {
                    reference.OperandRefId = ident.RefId;
                    reference.IdentData = null;
                }
            }
            else if (reference?.IdentData == null && reference != null && !reference.OperandRefId.HasValue)
            {
                // A reference without ident data keeps any operand id it has. Only a missing one
                // is set to 0.
                reference.OperandRefId = 0;
            }
            return compileSuccessfully;
        }
        /// <summary>
        /// Resolves an instruction part that stays an instruction. Its instance reference is
        /// resolved first. The instruction data is resolved only when no instruction ident id is
        /// set yet (null or 0).
        /// </summary>
        private bool ConvertForLREF(IIdentDataToIdentInInstructionPart instructionPart)
        {
            bool compileSuccessfully = true;
            // InstanceReferences und Instances auflösen.
            if (instructionPart.InstanceReference != null)
            {
                // The &= keeps false once a step fails, yet later steps still run, so every error
                // of the part gets logged.
                compileSuccessfully &= this.Convert(instructionPart.InstanceReference);
            }
            IIdentDataEOM instructionData = instructionPart?.InstructionData;
            if ((instructionPart?.InstructionIdentRefId ?? 0) == 0 && instructionData != null)
            {
                CrossRefLocation? crossRefLocation = new CrossRefLocation()
                {
                    NetId = this.m_CompileUnitRefId,
                    UId = (int)(instructionPart.UId ?? 0)
                };
                IIdentFactoryResult instructionIdentFactoryResult = this.m_IdentFactory.TryCreateIdent(instructionData, crossRefLocation);

                IIdent instructionIdent = instructionIdentFactoryResult?.Ident;
                // The result is accepted only if it succeeded and the ident is an IInstruction.
                // Any other ident type counts as a failure.
                if (instructionIdentFactoryResult != null && instructionIdentFactoryResult.Success && instructionIdent is IInstruction)
                {
                    instructionPart.InstructionIdentRefId = instructionIdent.RefId;
                    instructionPart.InstructionData = null;
                }
                else
                {
                    this.m_ErrorFeedback.LogPartError(ErrorKind.NotConvertableLocalReference
                                                    , ErrorFeedbackExtension.GetNewExtendedErrorInfo(partUId: instructionPart.UId, identFactoryResult: instructionIdentFactoryResult));
                    compileSuccessfully = false;
                }
            }
            return compileSuccessfully;
        }
        /// <summary>
        /// Resolves a call part whose block interface info id is null or 0. The call ident is
        /// created with two locations in this network: one at the call part's UId and one at the
        /// callee reference's UId.
        /// </summary>
        private bool ConvertForCREF(IIdentDataToIdentInCallPart callPart)
        {
            bool compileSuccessfully = true;
            // InstanceReferences und Instances auflösen.
            if (callPart.InstanceReference != null)
            {
                compileSuccessfully &= this.Convert(callPart.InstanceReference);
            }
            IIdentDataEOM callInfo = callPart.CallInfoData;
            if ((callPart.BlockInterfaceInfoRefId ?? 0) == 0)
            {
                // A call part without call data, or one already resolved, is left as is and counts
                // as success.
                ICallDataEOM callee = callInfo?.Call;
                if (callee != null)
                {
                    CrossRefLocation? crossRefLocation = new CrossRefLocation()
                    {
                        NetId = this.m_CompileUnitRefId,
                        UId = (int)(callPart.UId ?? 0)
                    };
                    // CalleeReference is used here without a null check, so a call part with call
                    // data must carry a callee reference.
                    CrossRefLocation? crossRefLocationCallee = new CrossRefLocation()
                    {
                        NetId = this.m_CompileUnitRefId,
                        UId = (int)(callPart.CalleeReference.UId ?? 0)
                    };

                    IIdentFactoryResult creatCallResult = this.m_IdentFactory.TryCreateCallIdent(callInfo, crossRefLocation, crossRefLocationCallee);
                    IIdent callIdent = creatCallResult?.Ident;
                    // The ident must be internal block interface info, because its
                    // TypeOperandRefId becomes the callee reference's operand id.
                    if (creatCallResult != null && creatCallResult.Success && callIdent is IBlockInterfaceInfoInternal)
                    {
                        callPart.BlockInterfaceInfoRefId = callIdent.RefId;
                        callPart.CallInfoData = null;
                        callPart.CalleeReference.OperandRefId = ((IBlockInterfaceInfo)((IBlockInterfaceInfoInternal)callIdent)).TypeOperandRefId;
                        callPart.CallInfoData = null;
                    }
                    else
                    {
                        this.m_ErrorFeedback.LogPartError(ErrorKind.NotConvertableReference
                                                        , ErrorFeedbackExtension.GetNewExtendedErrorInfo(partUId: callPart.UId, identFactoryResult: creatCallResult));
                        compileSuccessfully = false;
                    }
                }
            }

            return compileSuccessfully;
        }
        /// <summary>
        /// A null part gives null, which IsPart treats as an unknown gate.
        /// </summary>
        private IFLDGate GetGateForPart(IIdentDataToIdentInInstructionPart instructionPart)
        {
            if (instructionPart == null)
            {
                return null;
            }
            string name = GetNameFromInstructionPart(instructionPart);
            return this.m_GetGateFromEOMName(name);
        }
        private string GetNameFromInstructionPart(IIdentDataToIdentInInstructionPart instructionPart)
        {
            // The name comes from the instruction data when present.
            string name = instructionPart?.InstructionData?.Instruction?.Name;

            // If that name is blank and an instruction ident id is set, the ident manager supplies
            // the instruction's display text. If neither source applies, the result stays null or
            // blank.
            if (string.IsNullOrWhiteSpace(name) && instructionPart.InstructionIdentRefId != null)
            {
                if (this.m_IdentManager.Get((int)instructionPart.InstructionIdentRefId) is IInstruction instruction)
                {
                    name = instruction.Display();
                }
            }

            return name;
        }
        /// <summary>
        /// ReplaceLREFWithPart runs only when every check in CanConvertLREFToPart passed. A failed
        /// check leaves the instruction part in the list.
        /// </summary>
        private bool ConvertLREFToPart(IPartListEditor parts, IIdentDataToIdentInInstructionPart instructionPart)
        {
            bool compileSuccessfully = true;
            compileSuccessfully &= CanConvertLREFToPart(instructionPart);
            if (compileSuccessfully)
            {
                compileSuccessfully &= ReplaceLREFWithPart(parts, instructionPart);
            }

            return compileSuccessfully;
        }
        /// <summary>
        /// Turns an already resolved instruction ident back into instruction data and removes this
        /// part's use of the ident. It then checks that the part carries no real instance reference
        /// and no instruction version, since a part can hold neither.
        /// </summary>
        private bool CanConvertLREFToPart(IIdentDataToIdentInInstructionPart instructionPart)
        {
            bool compileSuccessfully = true;
            if ((instructionPart.InstructionIdentRefId ?? 0) != 0)
            {
                IIdent identInstructionDataPart = this.m_IdentManager.Get((int)instructionPart.InstructionIdentRefId);
                // A failed conversion is logged, and the steps below still run with the out value.
                if (!this.m_IdentDataFactory.TryCreateIdentData(identInstructionDataPart, out Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM identDataInstructionDataPart))
                {
                    this.m_ErrorFeedback.LogPartError(ErrorKind.NotConvertableOperand, ErrorFeedbackExtension.GetNewExtendedErrorInfo(partUId: (int)(instructionPart.UId ?? 0)));
                    compileSuccessfully = false;
                }
                instructionPart.InstructionData = identDataInstructionDataPart;
                // An ident with a positive RefId loses only this part's location (network, part
                // UId). Otherwise the ident's reference is deleted as a whole.
                if (identInstructionDataPart.RefId > 0)
                {
                    identInstructionDataPart.DeleteLocation(this.m_CompileUnitRefId, (int)(instructionPart.UId ?? 0));
                }
                else
                {
                    identInstructionDataPart.DeleteReference();
                }
                // The id is cleared so the part's instruction now rests on InstructionData alone.
                instructionPart.InstructionIdentRefId = null;
            }

            // An instance reference with no data and an operand id of 0 or null, for example one
            // set to 0 by Convert, is simply dropped. Any other instance reference is reported as
            // an error.
            if (instructionPart.InstanceReference != null && ((instructionPart.InstanceReference.IdentData == null) && (instructionPart.InstanceReference.OperandRefId ?? 0) == 0))
            {
                instructionPart.InstanceReference = null;
            }
            else if (instructionPart.InstanceReference != null)
            {
                this.m_ErrorFeedback.LogPartError(ErrorKind.InstanceReferenceForPart,
                    ErrorFeedbackExtension.GetNewExtendedErrorInfo(partUId: (int)(instructionPart.UId ?? 0), referenceUId: (int)(instructionPart.InstanceReference.UId ?? 0)));
                compileSuccessfully = false;
            }
            // A versioned instruction cannot become a part, so it is reported as not convertible.
            if (!string.IsNullOrWhiteSpace(instructionPart.InstructionData?.Instruction?.Version))
            {
                this.m_ErrorFeedback.LogPartError(ErrorKind.NotConvertableLocalReference,
                    ErrorFeedbackExtension.GetNewExtendedErrorInfo(partUId: (int)(instructionPart.UId ?? 0)));
                compileSuccessfully = false;
            }

            return compileSuccessfully;
        }
        /// <summary>
        /// Builds the replacement part from the part list. It is given the instruction part's
        /// PartData and TemplateTypes, then takes the instruction's name as its gate, and replaces
        /// the instruction part in the list. The method returns true in every case.
        /// </summary>
        private bool ReplaceLREFWithPart(IPartListEditor parts, IIdentDataToIdentInInstructionPart instructionPart)
        {
            // Part anlegen
            IIdentDataToIdentInPart newPart = parts.CreateNewPartFromEOM();
            // Part kopieren...
            newPart.PartData = instructionPart.PartData;
            newPart.TemplateTypes = instructionPart.TemplateTypes;
            // The name is read after CanConvertLREFToPart has restored InstructionData from any
            // resolved ident.
            string gateName = this.GetNameFromInstructionPart(instructionPart);
            newPart.PartData.Gate = gateName;
            // ... und Instruction ersetzen
            parts.ReplacePart(instructionPart, newPart);

            return true;
        }

        private bool IsPart(IIdentDataToIdentInInstructionPart instructionPart)
        {
            /* Ist ein LREF ein Part?
            * - das Gate muss bekannt sein
            * - MOVE darf keine Versionsnummer und keine Template-Angaben haben
            *
            * Achtung: Errors und Warnings bei Problemen in den Bausteinen lieber übergehen als Fehlermeldung zu erzeugen.
            */


            IFLDGate gate = GetGateForPart(instructionPart);

            // Gate unbekannt -> LREF -> Compilefehler muss bei LAD_GENERIC erfolgen
            if (gate == null)
            {
                // An unknown gate keeps the part an instruction, so ConvertForLREF resolves it.
                return false;
            }


            //Move speziell machen
            if (gate.Type == GateTypeInternal.S_Move)
            {
                // wenn es eine VersionsNummer gibt dann wird LRFE gemacht
                // denn bei Createpart wird mit der Versionsnummer ein AddInstruction event ausgelöst, das es sonst nicht gibt
                string version = instructionPart.InstructionData?.Instruction?.Version;
                // The count comes from the first collection that is not null; the counts are not
                // summed. For example, TemplateCardinalities null and TemplateOperations with 2
                // entries gives 2, and TemplateTypes is never read. If all three are null, the
                // count is 0.
                int count = instructionPart.PartData?.TemplateCardinalities?.Count ??
                            instructionPart.PartData?.TemplateOperations?.Count ??
                            instructionPart.PartData?.TemplateTypes?.Count ?? 0;
                // A MOVE with a version or any template count stays an instruction.
                if (!string.IsNullOrWhiteSpace(version) || count > 0)
                {
                    return false;
                }
            }

            return true;
        }
        private bool ConvertForCREFs(IPartListEditor parts)
        {
            bool compileSuccessfully = true;

            if (parts?.Parts != null)
            {
                // Only call parts are visited. All other parts are skipped.
                foreach (IIdentDataToIdentInCallPart callPart in parts.Parts.Where(a => a is IIdentDataToIdentInCallPart))
                {
                    compileSuccessfully &= this.ConvertForCREF(callPart);
                }
            }
            return compileSuccessfully;
        }

        private bool ConvertForLREFs(IPartListEditor parts)
        {
            bool compileSuccessfully = true;
            if (parts?.Parts != null)
            {
                // list da ich den enumerator vor die schleife und hinter die suche stelle
                foreach (IIdentDataToIdentInInstructionPart instructionPart in parts.Parts.ToList().Where(a => a is IIdentDataToIdentInInstructionPart))
                {
                    // Each instruction part goes down one path: conversion to a plain part, or
                    // resolution as an instruction ident.
                    if (this.IsPart(instructionPart))
                    {
                        compileSuccessfully &= this.ConvertLREFToPart(parts, instructionPart);
                    }
                    else
                    {
                        compileSuccessfully &= this.ConvertForLREF(instructionPart);
                    }
                }
            }
            return compileSuccessfully;
        }
        #region public methods
        /// <summary>
        /// A null sequence returns true. Each reference is converted even after an earlier one has
        /// failed.
        /// </summary>
        public bool Convert(IEnumerable<IIdentDataToIdentInReference> references)
        {
            bool compileSuccessfully = true;
            if (references != null)
            {
                foreach (IIdentDataToIdentInReference reference in references)
                {
                    compileSuccessfully &= this.Convert(reference);
                }

            }

            return compileSuccessfully;
        }
        /// <summary>
        /// Both passes run even if the first one fails. A null part list makes both return true.
        /// </summary>
        public bool Convert(IPartListEditor parts)
        {
            bool compileSuccessfully = true;

            compileSuccessfully &= this.ConvertForCREFs(parts);
            compileSuccessfully &= this.ConvertForLREFs(parts);

            return compileSuccessfully;
        }
        #endregion
    }
}
