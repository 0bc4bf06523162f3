using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Editors.KopFup.BlockInterface
{
    /// <summary>
    /// This class contains functionality, which retrieve available failsafe types
    /// and dictionary types for current code block object.
    /// </summary>
    internal class TypeRestrictionExtension : ITypeRestrictionExtension
    {
        /// <summary>
        /// The code block whose interface is being edited; it is also the key for creating a type
        /// supplier lazily.
        /// </summary>
        private readonly ICoreObject m_CodeBlockCoreObject;
        private IInterfaceTypeSupplier m_InterfaceTypeSupplier;
        private readonly IFailsafeKnowHowFactory m_FailsafeKnowHowFactory;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly IClassifier m_FailsafeClassifier;
        private readonly IInterfaceExtensionHelper m_InterfaceExtensionHelper;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="codeBlock">The codeBlock</param>
        /// <param name="typeSupplier">The type supplier</param>
        /// <param name="interfaceExtensionHelper">The interface extension helper</param>
        /// <param name="failsafeClassifier">To classify Failsafe CPUs</param>
        /// <param name="failsafeKnowHowFactory">To create failsafe know how</param>
        /// <param name="failsafeObjectFactory">To create failsafe objects</param>
        public TypeRestrictionExtension(
            ICoreObject codeBlock, 
            IInterfaceTypeSupplier typeSupplier, 
            IInterfaceExtensionHelper interfaceExtensionHelper, 
            IClassifier failsafeClassifier,
            IFailsafeKnowHowFactory failsafeKnowHowFactory,
            IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_CodeBlockCoreObject = codeBlock ?? throw new ArgumentNullException(nameof(codeBlock));
            m_InterfaceTypeSupplier = typeSupplier ?? throw new ArgumentNullException(nameof(typeSupplier));
            m_InterfaceExtensionHelper = interfaceExtensionHelper ?? 
                                         throw new ArgumentNullException(nameof(interfaceExtensionHelper));
            m_FailsafeClassifier = failsafeClassifier ?? throw new ArgumentNullException(nameof(failsafeClassifier));
            m_FailsafeKnowHowFactory = failsafeKnowHowFactory ??
                                       throw new ArgumentNullException(nameof(failsafeKnowHowFactory));
            m_FailsafeObjectFactory = failsafeObjectFactory ??
                                      throw new ArgumentNullException(nameof(failsafeObjectFactory));
        }

        /// <summary>
        /// Falls back to the failsafe know-how only if the field is null; the constructor rejects
        /// null, so this path runs only if something later clears the field.
        /// </summary>
        private IInterfaceTypeSupplier TypeSupplier => 
            m_InterfaceTypeSupplier
            ?? (m_InterfaceTypeSupplier = m_FailsafeKnowHowFactory.FailsafeKnowHow.GetBlockItfTypeSupplier(m_CodeBlockCoreObject));

        /// <summary>
        /// Restricts the available types.
        /// </summary>
        /// <param name="types">The available types in the current context.</param>
        /// <param name="parent">For arrays items is the parent array,
        /// for all other cases it is the root and for the most of the cases the parent is the same as the
        /// modified member.</param>
        /// <param name="restrictForArrayType"><para><see langword="true"/>
        /// If the safety type which is being typed in should be check if it contains an array or not.
        /// </para>
        /// <para><see langword="false"/>
        /// If the safety type which is being typed in should not be check if it contains an array or not.
        /// </para></param>
        /// <returns>The restricted types in a list.</returns>
        List<ISupportedType> ITypeRestrictionExtension.RestrictTypes(
            List<ISupportedType> types,
            IMemberContainer parent,
            bool restrictForArrayType)
        {
            if (types == null)
            {
                throw new ArgumentNullException(nameof(types));
            }

            // An empty result means no type may be picked; it is never null.
            List<ISupportedType> restrictedTypes = new List<ISupportedType>();

            IMember member = parent as IMember;

            // Without a member there is no section to check against, so the supplier's working
            // section is reset to None and nothing is offered.
            if (member == null)
            {
                TypeSupplier.CurrentWorkingSection = Lang.BlockInterface.DOLExternal.Section.None;
                return restrictedTypes;
            }

            Lang.BlockInterface.DOLExternal.Section section = member.Section;

            // The working section is set on the supplier before any IsSupported call so that every
            // check in the loop sees the member's section.
            TypeSupplier.CurrentWorkingSection = section;

            // supported or not?
            foreach (ISupportedType supportedType in types)
            {
                // Despite its name, a true result is what lets a type through unchanged; a false
                // result only admits failsafe-compliant UDTs below.
                bool hasError = TypeSupplier.IsSupported(
                    member.TypeData,
                    restrictForArrayType,
                    supportedType,
                    section,
                    out IErrorReport errorReport);

                if (hasError)
                {
                    // FBLockTypes, which are not Failsafe. Analyze them in detail here.
                    if (supportedType.OperandType == Lang.Types.DOLExternal.TypeSystem.TypeClass.FBLock)
                    {
                        ICoreObject fBlockCoreObject = supportedType.ExternalObject;
                        // Function block types pass only when the helper allows them as
                        // multi-instances; all other types with a true result are kept as they
                        // are.
                        if (m_InterfaceExtensionHelper.CanBeUsedAsMultiInstance(fBlockCoreObject))
                        {
                            // The display name is adjusted before the type is added, so the list
                            // shows the adapted name.
                            AdaptTypeNameIfRequired(supportedType);
                            restrictedTypes.Add(supportedType);
                        }
                    }
                    else
                    {
                        restrictedTypes.Add(supportedType);
                    }
                }
                else
                {
                    // Failsafe compliant UDTs are accepted, unless restricting for array types
                    if (supportedType.OperandType == Lang.Types.DOLExternal.TypeSystem.TypeClass.UDT
                        && !restrictForArrayType)
                    {
                        ICoreObject udtCoreObject = supportedType.ExternalObject;
                        // All three conditions must hold, in this order: a plus PLC target, the
                        // domain property exists, and its value is true. The cast is reached only
                        // after HasDomainProperty returns OK.
                        if (IecplUtilities.IsPlusPLC(udtCoreObject.GetTarget()) &&
                            m_FailsafeClassifier.HasDomainProperty(
                                udtCoreObject,
                                "FailsafeCompliant") == ClassifierResult.OK &&
                            (bool) m_FailsafeClassifier.GetDomainPropertyValue(
                                udtCoreObject,
                                "FailsafeCompliant"))
                        {
                            restrictedTypes.Add(supportedType);
                        }
                    }
                }
            }
            return restrictedTypes;
        }

        /// <summary>
        /// Leaves the type untouched when it has no external object or is not a failsafe block.
        /// </summary>
        private void AdaptTypeNameIfRequired(ISupportedType checkType)
        {
            if (checkType.ExternalObject == null
                || !m_FailsafeObjectFactory.TryCreate(checkType.ExternalObject, out IFBlock checkTypeFObject))
            {
                return;
            }

            if (checkTypeFObject.HasBlockExtension
                && checkTypeFObject.FBlockExtension is IFLibraryBlock checkTypeFBlockExtension)
            {
                // Swaps the block name inside the element type name for the library instruction
                // name, for example "MyBlock_DB" with instruction "INSTR" becomes "INSTR_DB"; if
                // the block name is absent the name stays the same.
                checkType.TypeName = checkType.ElementTypeName.Replace(
                    checkTypeFObject.BlockName,
                    checkTypeFBlockExtension.InstructionName);
            }
        }

        /// <summary>
        /// Used to detect, if the At-Construct widget should be visible.
        /// </summary>
        bool ITypeRestrictionExtension.IsAtConstructSupported => false;
    }
}
