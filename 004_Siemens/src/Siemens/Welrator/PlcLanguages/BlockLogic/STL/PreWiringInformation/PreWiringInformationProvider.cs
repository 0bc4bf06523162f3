using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.PreWiringInformation
{
    /// <summary>
    /// Provides information about statically wired operands.
    /// </summary>
    /// <remarks>
    /// This class uses the given compile unit to determine ident manager and cu document.
    /// </remarks> 
    internal class PreWiringInformationProvider : AbstractDlc, IPreWiringInformationProvider
    {
        /// <summary>
        /// Tries to determine whether the specified FB call parameter
        /// is pre-wired to an operand or global variable.
        /// </summary>
        /// <param name="compileUnit">The compile unit, where the FB call is located.</param>  
        /// <param name="idbUid">The uid of the called operand of the FB call.</param> 
        /// <param name="parameterName">The name of the assigned actual parameter.</param>
        /// <param name="operandIdent">The operand ident used as pre-wired actual parameter, NULL if not pre-wired to an operand.</param>
        /// <returns>Returns true if no error occurs or the callee or variable could not be determined.</returns>
        public bool TryDeterminePreWiredOperandOfFbCallParameter(ICompileUnit compileUnit, int idbUid, string parameterName,
            out Lang.IdentManager.DOLExternal.Ident.IOperand operandIdent)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }
            if (parameterName == null)
            {
                throw new ArgumentNullException("parameterName");
            }
            if (!IsResponsibleFor(compileUnit.ProgrammingLanguage))
            {
                throw new ArgumentException("Unexpected programming language " + compileUnit.ProgrammingLanguage, "compileUnit");
            }
            // The out value is cleared only after the argument checks, so when one of them throws
            // no assignment happens.
            operandIdent = null;

            int operandIdentRefId;
            // A missing call, interface or parameter is not an error: the method still reports
            // true and leaves operandIdent null.
            if (!TryToGetOperandIdentRefId(compileUnit, idbUid, parameterName, out operandIdentRefId))
            {
                // parameter could not be found
                return true;
            }
            // The cast with "as" leaves operandIdent null when the ident found is not an operand,
            // and the method still returns true.
            operandIdent = compileUnit.Parent.IdentManager.Get(operandIdentRefId) as IOperand;

            // Always true; callers must test operandIdent for null to learn whether the parameter
            // is pre-wired.
            return true;
        }

        /// <summary>
        /// Releases the object.
        /// </summary>
        /// <remarks>
        /// After the client called this function, the client MUST no longer access any of the object's functions or variables.
        /// </remarks>
        public void Release()
        {
        }

        /// <summary>
        /// Determines the ident ref id of the operand assigned to a call parameter.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        /// <param name="callUId">The UId of the called operand.</param>
        /// <param name="parameterName">The name of the call's parameter.</param>
        /// <param name="identRefId">Returns the ref id of the operand actual argument if found.</param>
        /// <returns>Returns true if the ref id could be found.</returns>
        private bool TryToGetOperandIdentRefId(ICompileUnit compileUnit, int callUId, string parameterName, out int identRefId)
        {
            // -1 is the value left for every path that returns false before parsing.
            identRefId = -1;

            // The compile unit XML is loaded again on each call, so repeated queries each pay for
            // a full parse.
            XDocument cuDocument = SecureXDocument.Load(compileUnit.XmlReader);

            // Only the first statement that accesses the callee UId is used; later calls of the
            // same instance are ignored.
            XElement callPart = FindCallElement(cuDocument, callUId);
            if (callPart == null)
            {
                return false;
            }

            int blockInterfaceIdentRefId;
            if (!TryToGetBlockInterfaceIdentRefId(callPart, out blockInterfaceIdentRefId))
            {
                return false;
            }

            // This is a direct cast, so an ident that is not a block interface throws
            // InvalidCastException instead of returning false.
            var blockInterfaceIdent = (IBlockInterfaceInfo)compileUnit.Parent.IdentManager.Get(blockInterfaceIdentRefId);
            if (blockInterfaceIdent == null)
            {
                return false;
            }

            // A parameter matches by either its generic name or its name; the first match wins.
            int parameterIndex = blockInterfaceIdent.BlockParameterInfos.FindIndex(
                param => param.GenericName == parameterName || param.Name == parameterName);
            if (parameterIndex < 0)
            {
                return false;
            }

            // FPNum is one-based, so a parameter at list index 0 is looked up as FPNum='1'. Only
            // expressions that have an operand access carrying a RefId qualify.
            XElement paraExpresion = callPart.XPathSelectElements("ParaExpression[@FPNum='" + (1 + parameterIndex)
                + "'][OpdAccess[@RefId]]").FirstOrDefault();
            if (paraExpresion == null)
            {
                return false;
            }

            // First() cannot fail here because the XPath filter above already requires an
            // OpdAccess with a RefId.
            string id = ((IEnumerable<object>)paraExpresion.XPathEvaluate("OpdAccess/@RefId")).Cast<XAttribute>().First().Value;

            // A RefId that is not an integer makes the result false.
            return int.TryParse(id, out identRefId);
        }


        private XElement FindCallElement(XDocument cuDocument, int calleeOperandUId)
        {
            // The UId is an int, so building the XPath query by concatenation cannot produce
            // quoting errors.
            XElement callPart = cuDocument.XPathSelectElements("//Statement[OpdAccess[@UId='" + calleeOperandUId + "']]/CallInfo").FirstOrDefault();
            return callPart;
        }

        private bool TryToGetBlockInterfaceIdentRefId(XElement callPart, out int identRefId)
        {
            // Only the RefId attribute of the CallInfo element itself is read.
            var xattribute = ((IEnumerable<object>)callPart.XPathEvaluate("@RefId")).Cast<XAttribute>().FirstOrDefault();
            if (xattribute == null)
            {
                identRefId = -1;
                return false;
            }
            string xmlAttr = xattribute.Value;
            return int.TryParse(xmlAttr, out identRefId);
        }

        private bool IsResponsibleFor(ProgrammingLanguage programmingLanguage)
        {
            // Only STL compile units are accepted; every other language makes the public method
            // throw.
            if (programmingLanguage == ProgrammingLanguage.STL)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Provides a new instance of the object.
        /// </summary>
        /// <returns>The new instance.</returns>
        /// <remarks>
        /// Do not store a copy of this instance. The caller is responsible for releasing the object by calling IDlc.Release.
        /// </remarks>
        protected override IDlc OnRequestNewInstance()
        {
            return new PreWiringInformationProvider();
        }
    }
}
