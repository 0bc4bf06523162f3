/*
 * Builds D-signature parameter templates from virtual names that match the D-signature naming
 * pattern. The data type group is mapped through the naming conventions, and the D-signature group
 * is translated to a DSignatureType. Both are then handed, with the stored conventions, to a new
 * DSignatureParameterTemplate. A name that fails the pattern produces no template and a false
 * result.
 */
using System;
using System.Text.RegularExpressions;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class InstructionDSignatureParameterFactory : InstructionParameterFactoryBase<IDSignatureParameter>
    {
        private readonly IParameterConventions m_ParameterConventions;

        public InstructionDSignatureParameterFactory(IParameterConventions parameterConventions)
        {
            // A null conventions object is rejected at construction, so templates never receive
            // null.
            m_ParameterConventions = parameterConventions ?? throw new ArgumentNullException(nameof(parameterConventions));
        }

        protected override bool TryBuildTemplate(string parameterVirtualName, out IParameterTemplate<IDSignatureParameter> template)
        {
            template = null;
            var match = ParameternameConventions.DSignature.Match(parameterVirtualName);
            string GetGroupValueFormMatch(string groupName) => match.Groups[groupName].Value;
            if (match.Success)
            {
                var dataType = ParameternameConventions.MapDatatype(GetGroupValueFormMatch("DataType"));
                var dSigType = GetGroupValueFormMatch("DSigType");
                // A name that matches the pattern but carries an unknown D-signature code throws
                // here instead of returning false.
                var type = GetDSignatureType(dSigType);
                template = new DSignatureParameterTemplate(m_ParameterConventions, parameterVirtualName, type, dataType);
            }
            return template != null;
        }

        private DSignatureType GetDSignatureType(string typeString)
        {
            // Codes are compared exactly and case-sensitively: "D_T" gives Timer, while "d_t"
            // falls to the default and throws InvalidOperationException.
            switch (typeString)
            {
                case "D":
                    return DSignatureType.NoTimer;
                case "D_T":
                    return DSignatureType.Timer;
                case "D_OFFSET":
                    return DSignatureType.Offset;
                case "D_ADD":
                    return DSignatureType.Add;
                case "D_SUB":
                    return DSignatureType.Sub;
                case "D_CORR":
                    return DSignatureType.Correction;
                default:
                    throw new InvalidOperationException(typeString + " not matched as DSignatureType");
            }
        }
    }
}
