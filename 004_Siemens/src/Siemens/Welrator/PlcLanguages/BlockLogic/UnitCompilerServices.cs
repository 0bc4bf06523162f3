/*
 * Stateless adapter that exposes the static RefId helpers of BaseUnitCompiler and
 * ReplaceRefIdsInXML through the IUnitCompilerServices interface, forwarding arguments and results
 * unchanged.
 */
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class UnitCompilerServices:IUnitCompilerServices
    {
        public UnitCompilerServices()
        {
        }

        #region IUnitCompilerServices
        public bool MergedIdentListContainsRefIdChanges(IList<OperandUpdateInfo> mergedIdents)
        {
            return  BaseUnitCompiler.MergedIdentListContainsRefIdChanges(mergedIdents);
        }

        public bool ReplaceOldRefIdInXml(XmlDocument xmlDocument, IEnumerable<OperandUpdateInfo> operandUpdateInfos)
        {
            return ReplaceRefIdsInXML.ReplaceOldRefIdInXml(xmlDocument, operandUpdateInfos);
        }
        #endregion IUnitCompilerServices
    }
}
