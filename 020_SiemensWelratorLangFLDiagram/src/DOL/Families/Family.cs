/*
 * Builds a part family from library calls and then answers pin and template queries for it.
 * AppendPin puts a pin either in the base set or in the set of a target type, creating that set on
 * first use, and it records the pin as the last one appended under its id. Set then attaches code
 * generators to that recorded pin, so a pin must be appended before its generators are set.
 * GetPins merges the base pins with a target's overrides. The template associations map each
 * template type to pin ids and template names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Pins;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Families
{
    /// <summary>
    /// A part family built from its library definition: the base pins, the pins a target type
    /// overrides, the templates the family declares and the templates its pins are tied to.
    /// </summary>
    internal class Family : IFLDFamily, IFLDFamilyCreation
    {
        /// <summary>
        /// Base pins, kept in the order they were appended; GetPins keeps that order in its result.
        /// </summary>
        private readonly IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance> m_DefaultPins = new TypedHashList<IFLDPartConnectionInternalUId, IFLDPinInstance>();
        /// <summary>
        /// One pin set per target type; AppendPin adds a set the first time a target type is seen.
        /// </summary>
        private readonly SortedList<TargetType, IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance>> m_SpecialPins = new SortedList<TargetType, IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance>>();
        /// <summary>
        /// Template names by template type and then by pin id; AppendTemplateAssociation fills it
        /// and TryGetTemplateAssociatedWithPin reads it.
        /// </summary>
        private readonly Dictionary<TemplateType, Dictionary<IFLDPartConnectionInternalUId, string>> m_TemplateAssociations = new Dictionary<TemplateType, Dictionary<IFLDPartConnectionInternalUId, string>>();
        // The pin appended last under each id: Set gives the code generators to that pin.
        private readonly Dictionary<IFLDPartConnectionInternalUId, IFLDPinInstance> m_LastAppendedPins = new Dictionary<IFLDPartConnectionInternalUId, IFLDPinInstance>();

        public Family(FamilyType type, IFLDInternalFamily internalFamily)
        {
            Type = type;
            FLDInternalFamily = internalFamily;
        }

        public FamilyType Type { get; }

        public IFLDInternalFamily FLDInternalFamily { get; }

        /// <summary>
        /// Null until CreateTemplateParameterInfoArray runs; until then HasTemplate returns false.
        /// </summary>
        public IFamilyTemplateInfo[] TemplateParameterInfo { get; private set; }

        public IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance> DefaultPins => m_DefaultPins;

        public SortedList<TargetType, IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance>> SpecialPins => m_SpecialPins;

        /// <summary>
        /// The base pins in their order, each replaced by the pin the target overrides it with; pins
        /// only the target has follow them.
        /// </summary>
        public IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance> GetPins(TargetType targetType)
        {
            if (!m_SpecialPins.TryGetValue(targetType, out IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance> specialPins))
            {
                // With no overrides for the target, the method returns the base dictionary itself
                // rather than a copy.
                return m_DefaultPins;
            }
            // For base pins A, B, C and target pins B2 (same id as B) and D, the result is A, B2,
            // C, D.
            var pins = new TypedHashList<IFLDPartConnectionInternalUId, IFLDPinInstance>();
            foreach (IFLDPinInstance pin in m_DefaultPins.Values)
            {
                pins.Push(specialPins.TryGetValue(pin.UId, out IFLDPinInstance specialPin) ? specialPin : pin);
            }
            foreach (IFLDPinInstance pin in specialPins.Values.Where(p => !pins.ContainsKey(p.UId)))
            {
                pins.Push(pin);
            }
            return pins;
        }

        public bool TryGetTemplateAssociatedWithPin(TemplateType type, IFLDPartConnectionInternalUId pid, out string templateName)
        {
            templateName = null;
            // If the template type or the pin is unknown, the method returns false and
            // templateName is null.
            return m_TemplateAssociations.TryGetValue(type, out Dictionary<IFLDPartConnectionInternalUId, string> names) && names.TryGetValue(pid, out templateName);
        }

        public bool HasTemplate(TemplateType type, string templateName)
        {
            // Template names are compared without regard to case, using ordinal rules.
            return TemplateParameterInfo != null && TemplateParameterInfo.Any(t => t.Type == type && string.Equals(t.Name, templateName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Without a target type the pin is a base pin; with one, a pin of that target.
        /// </summary>
        public IFLDPinInstance AppendPin(TargetType? targetType, IFLDPartConnectionInternalUId pid, PinDirection dir, Section section, TypeClass dataType, Cardinality card, CrossRefAccessKind? accessKind)
        {
            var pin = new Pin(pid) { Dir = dir, Section = section, Type = dataType, Card = card, AccessKind = accessKind, Family = this };
            IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance> pins = m_DefaultPins;
            // For a base pin, the short-circuit leaves pins as the base set. For a target pin,
            // TryGetValue replaces pins with that target's set, or the new set below is used when
            // the target has none yet.
            if (targetType.HasValue && !m_SpecialPins.TryGetValue(targetType.Value, out pins))
            {
                pins = new TypedHashList<IFLDPartConnectionInternalUId, IFLDPinInstance>();
                m_SpecialPins.Add(targetType.Value, pins);
            }
            pins.Add(pid, pin);
            // Overwrites any earlier entry, so when the same id is appended as a base pin and
            // again for a target, Set reaches the later pin.
            m_LastAppendedPins[pid] = pin;
            return pin;
        }

        public void AppendTemplateAssociation(TemplateType type, IFLDPartConnectionInternalUId pid, string templateName)
        {
            if (!m_TemplateAssociations.TryGetValue(type, out Dictionary<IFLDPartConnectionInternalUId, string> names))
            {
                m_TemplateAssociations.Add(type, names = new Dictionary<IFLDPartConnectionInternalUId, string>());
            }
            // A second association for the same type and pin replaces the first.
            names[pid] = templateName;
        }

        public void Set(IFLDPartConnectionInternalUId pid, FragmentType generator, GenerateCode code)
        {
            // The dictionary indexer throws KeyNotFoundException if no pin was appended under this
            // id.
            m_LastAppendedPins[pid].Set(generator, code);
        }

        public void CreateTemplateParameterInfoArray(IFamilyTemplateInfo[] array)
        {
            // The array is stored as given, and it replaces any earlier array.
            TemplateParameterInfo = array;
        }
    }
}
