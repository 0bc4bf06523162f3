/*
 * Gathers the naming and variable-creation helpers for coded protection. It formats correction DB
 * names from patterns held by CodedProtectionId, builds user-hidden variable definitions with a
 * fixed type and section, recognises DCorr interface members, and parses type names into a
 * DataType. All members are static and keep no state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Flx.Compiler.Plus;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus
{
    public static class CodedProtectionIdAccess
    {
        /// <summary>
        /// Fixed answer: correction variables between FOB and global FOB are always placed in the
        /// Output section of the correction block FC.
        /// </summary>
        public static Section CorrectionBlockFcSectionForCorrectionVariablesBetweenFobAndGlobalFob
        {
            get
            {
                return Section.Output;
            }
        }

        /// <summary>
        /// string.Format substitutes correctionBlockNumber into the pattern's placeholder, so each
        /// correction block number gives its own entries name; GetDbValuesName does the same with
        /// the values pattern.
        /// </summary>
        public static string GetDbEntriesName(UInt32 correctionBlockNumber) 
        {
            return string.Format(CodedProtectionId.CorrectionDbEntriesPattern, correctionBlockNumber);
        }

        public static string GetDbValuesName(UInt32 correctionBlockNumber)
        {
            return string.Format(CodedProtectionId.CorrectionDbValuesPattern, correctionBlockNumber); 
        }

        /// <summary>
        /// Both global context variables are Unsigned32 and go into whatever section the caller
        /// passes, unlike the temp helpers below, which fix Section.Temp.
        /// </summary>
        public static IVariableDefinition CreateGlobalContextDbNumberVariable(Section section)
        {
            return VariableDefinition.CreateUserHidden(CodedProtectionId.GlobalContextDbNumberVariableName, TypeClass.Unsigned32, section);
        }

        public static IVariableDefinition CreateGlobalContextDIntOffsetInDbVariable(Section section)
        {
            return VariableDefinition.CreateUserHidden(CodedProtectionId.GlobalContextDIntOffsetInDbVariableName, TypeClass.Unsigned32, section);
        }

        /// <summary>
        /// Temp variable in the temp section; it is Unsigned16, unlike the Unsigned32 base bit
        /// offset variable.
        /// </summary>
        public static IVariableDefinition CreateDbNumberTempVariable()
        {
            return VariableDefinition.CreateUserHidden(CodedProtectionId.DbNumberTempVariableName, TypeClass.Unsigned16, Section.Temp);
        }

        public static IVariableDefinition CreateBaseBitOffsetTempVariable()
        {
            return VariableDefinition.CreateUserHidden(CodedProtectionId.BaseBitOffsetTempVariableName, TypeClass.Unsigned32, Section.Temp);
        }

        /// <summary>
        /// Throws ArgumentNullException on null. The set is rebuilt on each call and holds the
        /// short and long DCorr names, so a member matches if its name equals either one. The
        /// default string comparer makes the match case-sensitive.
        /// </summary>
        public static bool IsA_DCorrParameter(IInterfaceMember interfaceMember)
        {
            if (interfaceMember == null)
            {
                throw new ArgumentNullException("interfaceMember");
            }

            HashSet<String> dCorrNames = new HashSet<String> { CodedProtectionId.DCorrName, CodedProtectionId.DCorrNameLong };

            // Array elements are matched by their ArrayName, all other members by Name.
            if (interfaceMember.AreYouA(DataMemberContext.MemberOfArray))
            {
                return dCorrNames.Contains(interfaceMember.ArrayName);
            }

            return dCorrNames.Contains(interfaceMember.Name);
        }

        /// <summary>
        /// Enum.Parse matches the member name case-sensitively or accepts a numeric string. An
        /// unknown name throws ArgumentException and null throws ArgumentNullException. The second
        /// DataType argument is always null.
        /// </summary>
        internal static DataType CreateDataType(string dataTypeString)
        {
            return new DataType((TypeClass)Enum.Parse(typeof(TypeClass), dataTypeString), null);
        }
    }
}
