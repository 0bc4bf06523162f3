/*
 * Builds reference operands, which are idents that point at another target ident.
 * CreateReferenceIdent first creates the target: for a structured local or global path it tries a
 * data type access from the interface factory, and otherwise it uses the general ident factory. It
 * then wraps that target in an operand. CreateReferenceOperand reuses an operand that the symbolic
 * dictionary holds under a key built from the target's RefId; if there is none, it builds temp
 * data and creates a new operand. A cross-reference location picks the persistent path, which
 * takes a persistent RefId and creates the operand inside a manager transaction with a create
 * notification. Without a location, the operand gets a temp RefId and goes straight into the ident
 * dictionary.
 */
using System;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Enum;
using Siemens.Automation.ObjectFrame.Notification;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory {
    sealed class ReferenceOperandCreation {
        private readonly IIdentFactoryImplPrivate m_IdentFactoryImpl;
        private readonly BlockIdentFactoryImpl    m_BlockSubsystem;
        private readonly IInterfaceIdentFactory   m_InterfaceSubsystem;

        public ReferenceOperandCreation(IIdentFactoryImplPrivate identFactoryImpl, BlockIdentFactoryImpl blockSubsystem, IInterfaceIdentFactory interfaceSubsystem) {
            m_IdentFactoryImpl    = identFactoryImpl;
            m_BlockSubsystem      = blockSubsystem;
            m_InterfaceSubsystem  = interfaceSubsystem;
        }
        
        public IReferenceOperand CreateReferenceIdent (CrossRefLocation? xrefLocation, PathElement[] structurePath, OperandScope scope) 
        {
            IIdent targetIdent    = CreateReferenceTargetIdent(xrefLocation, structurePath, scope);
            var    referenceIdent = CreateReferenceOperand(xrefLocation, targetIdent);
            return referenceIdent;
        }

        // Create an ident that is referenced by the new ReferenceOperand
        private IIdent CreateReferenceTargetIdent(CrossRefLocation? xrefLocation, PathElement[] structurePath, OperandScope scope)
        {
            // The target gets a location derived from the operand's location rather than the
            // operand's own location. Without an operand location, the target is created with a
            // null location.
            CrossRefLocation? xref = null;
            if ( xrefLocation.HasValue ) {
                xref = ReferenceOperand.CreateXRefLocationForReferencedIdent(xrefLocation.Value);
            }

            if ( IsPotentialDataTypeAccess(structurePath, scope) ) {
                IDataTypeAccess access = 
                    m_InterfaceSubsystem.CreateDataTypeAccess(xref, structurePath, scope, AccessModifier.Read);
                // A null result from the interface factory means the path is not a data type
                // access, so control falls through to the general factory.
                if ( access != null ) {
                    return access;
                }
            }

            IIdent factoryResult = m_IdentFactoryImpl.CreateIdent(xref, structurePath, scope, AccessModifier.Read, true);
            return factoryResult;
        }

        // If we refer to a plain ident but the structure path consists
        // of more than one element, the access seems to be structured, so it could be a TypeAccess
        // but it should not have indices
        private bool IsPotentialDataTypeAccess(PathElement[] structurePath, OperandScope scope) 
        {
            // A null structurePath throws here. For example, the Local path "a.b" has two
            // elements, a non-empty first name and no indices on the first element, so it yields
            // true. "a[1].b" yields false because its first element has indices, and the
            // single-element path "a" yields false because it is not structured.
            if ( (scope == OperandScope.Local || scope == OperandScope.Global) &&
                 structurePath.Length > 1 &&
                 !structurePath[0].Element.IsNullOrEmpty() &&
                 structurePath[0].Indices == null) 
            {
                return true;
            }

            return false;
        }

        // Search for an existing suitable ReferenceOperand, create a new one if necessary, and finally insert
        // usage information at the ident it references (i.e. 'targetIdent').
        public IReferenceOperand CreateReferenceOperand(CrossRefLocation? xrefLocation, IIdent targetIdent)
        {
            if (targetIdent == null) {
                throw new ArgumentNullException("targetIdent");
            }

            // The presence of a location decides persistence for the whole method: the RefId
            // provider, the location list and the creation path all follow this flag.
            bool createPersistentIdent = xrefLocation.HasValue;

            // The lookup runs first, so a second request for the same target returns the shared
            // operand instead of creating a duplicate.
            var                  operand = LookForExisitingReferenceOperandAndAddUsageInformation(xrefLocation, targetIdent);                        
            if (operand != null) {
                return operand;
            }

            
            IImType                     imType   = ImTypeFactoryExtensionForReferenceOperand.GetImTypeForReferencedOperand(targetIdent);
            ReferenceOperandValidator   identStateCalculationStrategy = new ReferenceOperandValidator();
            // The operand's type and its ident state are both derived from the target ident, so
            // they reflect the target at creation time.
            var                          identState = identStateCalculationStrategy.GetIdentStateForReferenceOperand(targetIdent);

            // The name is empty and the scope and fail-safe flag are copied from the target. A
            // persistent operand starts with its one location, while a temp operand passes null
            // for its locations.
            var tempIdentData = 
                IdentModelDataProvider.CreateTempIdentData(string.Empty,
                                                            targetIdent.Scope, 
                                                            createPersistentIdent 
                                                                ? m_IdentFactoryImpl.RefIdProviderPersIdents.GetNewRefId() 
                                                                : m_IdentFactoryImpl.RefIdProviderTempIdents.GetNewRefId(),
                                                            targetIdent.FailSafe, 
                                                            new List<int>(), 
                                                            identState, 
                                                            createPersistentIdent ? new List<CrossRefLocation> { xrefLocation.Value } : null);

            TempOperandData tempOperandData = 
                IdentModelDataProvider.CreateTempOperandData(
                                                            imType, 
                                                            null, 
                                                            (uint)imType.BitSize, 
                                                            tempIdentData);

            // Storing the target's RefId is what links the operand back to the ident it
            // references.
            var tempRefData = new TempReferenceOperandData(targetIdent.RefId, tempOperandData);

            return CreateReferenceOperandWithTempData(targetIdent, createPersistentIdent, tempRefData);
        }

        public IReferenceOperand CreateReferenceOperandWithTempData(IIdent targetIdent, bool createPersistent, TempReferenceOperandData tmpRefData)
        {
            ReferenceOperand operand;

            if (createPersistent) {
                // The transaction groups construction, the create notification, appending its
                // events and registering the operand's RefId on the target. The cast requires
                // targetIdent to be an Ident.
                using (((IBaseIdentManagerPrivate)m_IdentFactoryImpl.MyIdentManager).Transaction()) {
                    operand = new ReferenceOperand(tmpRefData);
                    operand.SetIdentManager(m_IdentFactoryImpl.MyBaseIdentManager);
                    var events = m_IdentFactoryImpl.MyIdentManager.OnIdentCreated(NotificationType.IdentCreate, operand);
                    m_IdentFactoryImpl.MyIdentManager.ActiveEventDispatcher.AppendEvents(events);
                    ((Ident)targetIdent).AddInternalReference(operand.RefId);
                }
            }
            else {
                // Temp operands send no notification and add no internal reference to the target.
                // They are only placed in the ident dictionary.
                operand = new ReferenceOperand(tmpRefData);
                operand.SetIdentManager(m_IdentFactoryImpl.MyBaseIdentManager);
                m_IdentFactoryImpl.IdentDictionaryFacade.Add(operand);
            }

            return operand;
        }

        private IReferenceOperand LookForExisitingReferenceOperandAndAddUsageInformation (CrossRefLocation? xrefLocation, IIdent targetIdent)
        {
            bool createPersistentIdent = xrefLocation.HasValue;
            // The key is the target's RefId behind the prefix, so RefId 42 gives "\"RefOp:42". The
            // persistence flag is passed inverted as the last argument.
            var   foundIdent = m_IdentFactoryImpl.MyBaseIdentManager.GetIdentFromSymbolicDictionary ("\"RefOp:" + targetIdent.RefId.ToString(), targetIdent.Scope, !createPersistentIdent) as IReferenceOperand;
            if (foundIdent == null) {
                return null;
            }

            if (createPersistentIdent) {
                // When an existing persistent operand is reused, it gains the new location instead
                // of a second operand being created.
                foundIdent.AddLocation(xrefLocation.Value);
            }
            else {
                // When a temp operand is reused, it gains a reference and the target loses one.
                foundIdent.AddReference();
                targetIdent.DeleteReference();
            }

            return foundIdent;            
        }
    }
}
