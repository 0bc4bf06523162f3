/*
 * Builder contract for a part family. Pins are appended per connection id and kept either in the
 * default pin dictionary or, per target type, in a sorted list of special pin dictionaries.
 * Template names are tied to connections, code generation is set per connection, and template
 * parameter info is written into an array the caller supplies.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Families
{
	internal interface IFLDFamilyCreation
	{
		IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance> DefaultPins { get; }

		//Datastructure in which for each target type special pin types are described.
		//You can exchange the entire Datastructure or manipulate the contents because FLD uses this datastructure in the entire session.
		System.Collections.Generic.SortedList<TargetType, IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance>> SpecialPins { get; }

		/// <summary>
		/// targetType is nullable, so a pin can be appended without naming a target type; the
		/// appended pin instance is returned to the caller.
		/// </summary>
		IFLDPinInstance AppendPin(
			TargetType?                        targetType,
			IFLDPartConnectionInternalUId      pid,
			PinDirection                       dir,
			Section                            section,
			TypeClass                          dataType,
			Cardinality                        card,
			CrossRefAccessKind?                accessKind);

		void AppendTemplateAssociation(
			TemplateType                  type,
			IFLDPartConnectionInternalUId pid,
			String                        templateName);

		void Set(
			IFLDPartConnectionInternalUId pid,
			FragmentType                  generator,
			GenerateCode                  code);

		/// <summary>
		/// Takes a caller-supplied array and returns nothing, so any result lands in that array and
		/// its length is chosen by the caller.
		/// </summary>
		void CreateTemplateParameterInfoArray(IFamilyTemplateInfo[] array);
	}
}
