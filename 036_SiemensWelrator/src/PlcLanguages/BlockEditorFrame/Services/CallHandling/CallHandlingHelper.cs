/*
 * Recognizes instance names written as an array element, such as "inst[2]". One method checks
 * whether such a name matches an element of a static one-dimensional-element array of FB or SFB
 * instances in the calling block's interface. The other splits such a name into name, bracket,
 * index text and bracket. Both methods are static, share no state and need no call order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
    public class CallHandlingHelper
    {
        /// <summary>
        /// This method checks if the given instancename (as array) is a valid value, also the type of instance must be
        /// FB or SFB.
        /// </summary>
        /// <param name="caller">IBlock</param>
        /// <param name="instancename">string</param>
        /// <returns>true if the instance is an existing array element; otherwise false</returns>
        public static bool IsExistingMultiInstanceArrayElement(IBlock caller, string instancename)
        {
            if (instancename == null)
            {
                return false;
            }
            if (caller == null || instancename.IsNullOrEmpty())
            {
                return false;
            }
            // The name must end in ']' and contain a '[' before the block interface is walked at
            // all.
            if (instancename[instancename.Length - 1] != ']')
            {
                return false;
            }
            if (instancename.LastIndexOf('[') < 0)
            {
                return false;
            }
            List<string> instanceMembers = new List<string>(); // e.g. ( myinst1, myinst2, myinst3, ... )
            // If the caller has no static section or it has no children, the candidate list stays
            // empty and the method returns false.
            IMember instanceMembersRoot = MemberViewUtils.GetBlockInterfaceSection(caller, Section.Static);
            // Case: Array of FB
            if (instanceMembersRoot != null && instanceMembersRoot.Children != null)
            {
                foreach (IMember instanceMember in instanceMembersRoot.Children)
                {
                    ITypeData t = instanceMember.TypeData;
                    if (!t.IsArray) continue;
                    t = t.ElementType;
                    // Arrays whose elements are themselves arrays are skipped, so only arrays of
                    // FB or SFB instances are considered.
                    if (t == null || t.IsArray) continue;

                    if (t.IsType(TypeClass.FBType) || t.IsType(TypeClass.SfbType))
                    {
                        // Only the first dimension is expanded. For "inst" declared Array[0..2],
                        // this yields "inst[0]", "inst[1]" and "inst[2]", so a multi-dimensional
                        // name like "inst[1,2]" never matches.
                        IDimension dim0 = instanceMember.TypeData.ArrayDimensions.FirstOrDefault();

                        for (long i = dim0.LowerBound; i <= dim0.UpperBound; i++)
                        {
                            instanceMembers.Add(instanceMember.Name + "[" + i.ToString() + "]");
                        }
                    }
                }
            }
            foreach (string instanceMemberElement in instanceMembers)
            {
                // Case is ignored, so "INST[1]" matches "inst[1]", but the index text must match
                // exactly: "inst[01]" does not.
                if (instanceMemberElement.Equals(instancename, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The index text is not checked to be numeric, so "fb[x]" also splits.
        /// </summary>
        public static string[] GetMultiInstanceArrayParts(string instancename)
        {
            if (instancename == null)
            {
                return null;
            }
            if (instancename.IsNullOrEmpty())
            {
                return null;
            }
            if (instancename[instancename.Length - 1] != ']')
            {
                return null;
            }
            // The last '[' is used, so "a[1].b[2]" splits into "a[1].b", "[", "2" and "]".
            int posLastBracketOpening = instancename.LastIndexOf('[');
            if (posLastBracketOpening < 0)
            {
                return null;
            }

            // arrayparts[0] => variable name e.g. "fb"
            // arrayparts[1] => "["
            // arrayparts[2] => multi instance number e.g. "123"
            // arrayparts[3] => "]"
            List<string> arrayparts = new List<string>()
            {
                instancename.Substring(0, posLastBracketOpening),
                instancename.Substring(posLastBracketOpening, 1),
                instancename.Substring(posLastBracketOpening + 1, instancename.Length-(posLastBracketOpening+2)),
                instancename.Substring(instancename.Length-1, 1)
            };
            // For "fb[123]" the '[' is at 2 and the length is 7, so the index length is 7-(2+2)=3,
            // giving "fb", "[", "123" and "]". For "fb[]" the index part is empty.
            return arrayparts.ToArray();
        }
    }

  
}
