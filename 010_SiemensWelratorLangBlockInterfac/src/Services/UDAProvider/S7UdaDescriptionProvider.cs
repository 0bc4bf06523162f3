/*
 * Serves three fixed, hidden, system-defined UDAs whose display names all come from one resource
 * set. The parameterless GetAttributes returns them unconditionally. The member overload returns
 * them only for top-level, non-array members of the Input, InOut or Output section whose
 * declaration supports hidden assignment, and returns an empty list otherwise. Both overloads
 * return the same list instance.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Services.UDAProvider
{
    internal sealed class S7UdaDescriptionProvider : DlcBase, IUdaExtension
    {

        /// <summary>
        /// Created once per provider and returned as is, not copied, by both GetAttributes
        /// overloads.
        /// </summary>
        readonly List<UDA> m_AvailableAttributes = new List<UDA>()
        {
            new UDA { Name = "S7_HiddenAssignment", Type = UdaType.Enum, DefaultValue = "Show",
                DisplayName = new MultiLanguageString("S7_HiddenAssignment", "Siemens.Simatic.Lang.BlockInterface", "Siemens.Simatic.Lang.BlockInterface.Resources.S7UdaResources"),
                SystemDefined = true,
                Hidden = true
            },
            new UDA { Name = "S7_ShowAssignmentIfParamsNotIdentical", Type = UdaType.Boolean, DefaultValue = "false", 
                DisplayName = new MultiLanguageString("S7_ShowAssignmentIfParamsNotIdentical", "Siemens.Simatic.Lang.BlockInterface", "Siemens.Simatic.Lang.BlockInterface.Resources.S7UdaResources"),
                SystemDefined = true, 
                Hidden = true
            },
            new UDA { Name = "S7_PredefinedAssignment", Type = UdaType.Enum, DefaultValue = "",
                DisplayName = new MultiLanguageString("S7_PredefinedAssignment", "Siemens.Simatic.Lang.BlockInterface", "Siemens.Simatic.Lang.BlockInterface.Resources.S7UdaResources"),
                SystemDefined = true, 
                Hidden = true
            }
        };

        IList<UDA> IUdaExtension.GetAttributes(IMember member)
        {
            if (member == null)
            {
                throw new ArgumentNullException(nameof(member));
            }

            Section section = member.Section;

            // Depth 1 is a direct member of the declaration. For example, an Input parameter at
            // depth 1 qualifies, while one of its struct components at depth 2, or any array
            // element, does not.
            const int hardCodedStructDeepth = 1;
            bool isToplevelMethodParam = member.MemberID.Depth == hardCodedStructDeepth
                        && !member.MemberID.IsArrayElement
                        && (section == Section.Input
                            || section == Section.InOut
                            || section == Section.Output);

            // The declaration's Features are read only after the position check passes, because &&
            // short-circuits.
            bool isAssignProvided = isToplevelMethodParam && Utilities.GetDeclaration(member).Features.SupportsHiddenAssignment;
            
            if (!isAssignProvided)
            {
                // A new empty list is returned on each call that fails the check.
                return new List<UDA>();
            }

            return m_AvailableAttributes;
        }

        IList<UDA> IUdaExtension.GetAttributes()
        {
            return m_AvailableAttributes;
        }
    }
}
