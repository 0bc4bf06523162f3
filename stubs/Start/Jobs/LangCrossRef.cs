extern alias LangGroup;
// Jobs of the PLC languages' cross-reference (part 014): how the cross-reference sees objects of the project. The
// cross-reference framework and the tag service are no parts here: the start makes the objects in the object
// frame's stand-in (a tag with the tag service's stand-in tag as its business logic), asks the part's support factory
// (the DLC the start attached) for the support of each, and the part's display information and object type filter
// for what it shows and filters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.CrossReference.XRefSupport.FilteringSupport;
using SPLXRefObjectType = LangGroup::Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType;

namespace Start.Jobs
{
    static class LangCrossRef
    {
        [Job("xref-filter", "FILTER CLASS:NAME[:TYPE:RANGE][@OBJECT/NETWORK/UID,...]... - objects made in the project (CLASS: the model class, e.g. EAMTZTagData, CodeBlockData, UserTypeData; a tag (EAMTZTagData) takes its data TYPE and its address's operand RANGE, 1 input, 2 output, 3 memory; after @ where it is used: the using object given, network and uid) as the cross-reference lists them: the support the part's factory hands for each (by its browsable type), its name, type and state, and the object types the object type filter gives it (XRefObjectTypeProvisionExt); FILTER (- or object types, e.g. Tag,PlcInputTag) keeps those of one of its types, sorted in the order the filter offers its choices")]
        static string Filter(string[] args)
        {
            if (args.Length < 2)
            {
                throw new ArgumentException("usage: xref-filter FILTER CLASS:NAME[:TYPE:RANGE][@OBJECT/NETWORK/UID,...]...");
            }
            var context = new CoreContext();
            ICoreObject plc = context.CreateObject(TypeId.InvalidId, null, null);
            var factory = (IECPL_XRefSupportFactory)Entries.Dlc.Load("Siemens.Welrator.Lang.CrossReference.Services.IECPL_XRefSupportFactory");
            var provision = new XRefObjectTypeProvisionExt();
            var objectTypeAttribute = new FilterableAttribute();
            var filtering = new IecplFilteringSupportExt(objectTypeAttribute, provision);
            // The choices the filter offers, in their order: the order the list is sorted in.
            filtering.TryGetDefaultValues(objectTypeAttribute, plc, out IReadOnlyList<DefaultValue<XRefObjectType>> choices);
            List<XRefObjectType> order = choices.Select(choice => choice.Value).ToList();
            HashSet<XRefObjectType> kept = args[0] == "-" ? null : new HashSet<XRefObjectType>(args[0].Split(',').Select(ParseObjectType));

            // The objects first, then where each is used (by name among them).
            var objects = args.Skip(1).Select(text => (Object: Create(context, plc, text.Split('@')[0]), Uses: text.Contains("@") ? text.Substring(text.IndexOf('@') + 1).Split(',') : new string[0])).ToList();
            var rows = new List<(int Rank, string Text)>();
            foreach ((ICoreObject coreObject, string[] uses) in objects)
            {
                IXRefSupport support = factory.GetHandlingXRefSupport(coreObject);
                var hierarchyObject = new PlainHierarchyObject(XRefObjectType.Unspecified, plc, coreObject, null, null, null);
                CoreObjectDisplayInformation display = coreObject.IsTypeOf(Siemens.Automation.DomainModel.EAMTZTagData.FullName)
                    ? new PlcTagDisplayInformation(Entries.Dlc.WorkingContext, hierarchyObject)
                    : (CoreObjectDisplayInformation)new CodeBlockDisplayInformation(Entries.Dlc.WorkingContext, hierarchyObject);
                filtering.TryGetFilteringAttribute(objectTypeAttribute, default(XRefRuleApplicationPoint), display, out IList<XRefObjectType> types);
                if (kept != null && !types.Any(kept.Contains))
                {
                    continue;
                }
                int rank = types.Select(type => order.IndexOf(type)).Where(index => index >= 0).DefaultIfEmpty(order.Count).Min();
                string dataType = display is PlcTagDisplayInformation ? $" {display.GetObjectType()}" : string.Empty;
                var row = new List<string> { $"{display.GetName()}{dataType} ({display.GetState()}) support {support.GetType().Name}: {string.Join(", ", types.Select(Name))}" };
                foreach (string use in uses)
                {
                    // A use: the using object with the location (network and uid) encoded as the cross-reference keeps it.
                    string[] parts = use.Split('/');
                    ICoreObject user = parts.Length == 3 ? objects.Select(o => o.Object).FirstOrDefault(o => o.GetName() == parts[0]) : null;
                    if (user == null || !int.TryParse(parts[1], out int net) || !int.TryParse(parts[2], out int uid))
                    {
                        throw new ArgumentException($"a use is OBJECT/NETWORK/UID of an object given: {use}");
                    }
                    var reference = new PlainHierarchyObject(types[0], plc, user, null, null, LocationConverter.ToBinaryNetUid(net, uid, types[0]));
                    LocationConverter.BinaryToNetIdUId(reference.GetLocation(), out int usedNet, out int usedUid);
                    row.Add($"  used in {new CodeBlockDisplayInformation(Entries.Dlc.WorkingContext, reference).GetName()} network {usedNet} uid {usedUid}");
                }
                rows.Add((rank, string.Join(Environment.NewLine, row)));
            }
            return string.Join(Environment.NewLine, new[] { "choices: " + string.Join(", ", order.Select(Name)) }
                .Concat(rows.Count == 0 ? new[] { "no object passes the filter" } : rows.OrderBy(row => row.Rank).Select(row => row.Text)));
        }

        static ICoreObject Create(CoreContext context, ICoreObject plc, string text)
        {
            string[] fields = text.Split(':');
            IObjectTypeInfo type = fields.Length == 2 || fields.Length == 4 ? context.Meta.GetObjectType(fields[0]) : null;
            if (type == null)
            {
                throw new ArgumentException($"an object is CLASS:NAME[:TYPE:RANGE] of a model class: {text}");
            }
            ICoreObject coreObject = context.CreateObject(type.Id, plc, null);
            ((ICoreAttributes)coreObject.GetAttributeSet(typeof(ICoreAttributes))).Name = fields[1];
            if (fields.Length == 4)
            {
                var address = new AddressDescriptor();
                address.SetValueByCategory("OperandRange", int.Parse(fields[3], CultureInfo.InvariantCulture));
                var tag = new BLTag(fields[1], null, new BLDataType(fields[2]), 1, Accessiblity.None) { CoreObject = coreObject, LogicalAddressDescriptor = address };
                ((IBusinessLogicConnector)coreObject).SetBusinessLogic("Siemens.Automation.DomainServices.TagService", tag);
            }
            return coreObject;
        }

        static XRefObjectType ParseObjectType(string name)
        {
            return Enum.TryParse(name, false, out SPLXRefObjectType type) && !char.IsDigit(name[0]) ? (XRefObjectType)type : throw new ArgumentException($"unknown object type: {name}");
        }

        /// <summary>The name the filter knows the type by (Ob, Tag, PlcInputTag ...), where it has one besides its Iecpl name.</summary>
        static string Name(XRefObjectType type)
        {
            return Enum.GetNames(typeof(SPLXRefObjectType)).Where(name => (XRefObjectType)(SPLXRefObjectType)Enum.Parse(typeof(SPLXRefObjectType), name) == type)
                .OrderBy(name => name.StartsWith("Iecpl", StringComparison.Ordinal)).DefaultIfEmpty(type.ToString()).First();
        }
    }
}
