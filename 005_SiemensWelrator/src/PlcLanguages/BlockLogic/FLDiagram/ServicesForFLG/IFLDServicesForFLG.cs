using System;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.ServicesForFLG
{
    /// <summary>
    /// Disposable, so instances from GetNewFLDServicesForFLG must be disposed after use.
    /// </summary>
    public interface IFLDServicesForFLG : IFLDReadXML, IFLDWriteXml, IFLDUpdateXRefLocation, IDisposable
    {
        /// <summary>
        /// Sorts the elements of the network in Z-order given by XML attribute 'ZOrder' for each element.
        /// 
        /// The sorting process has the following steps.
        /// 
        /// 1. Extract FLD objects which have no 'ZOrder' attribute defined. (The attribute is optional.) These object 
        /// will be put at the end of the returned list.
        /// 
        /// 2. Extract FLD objects which have a valid 'ZOrder' attribute.
        /// 2.a) sort the extracted elements increasingly by their 'ZOrder'.
        /// 2.b) Parse the element XML text for further evaluations in 2.c. 
        /// 2.c) Sub sorting: 
        ///     If elements have the same 'ZOrder', sort them in increasing order by their XML length. Shorter XML text means less element complexity. 
        ///     Then also order them by their sub 'UId' in case of same element complexity (typical for connenctions).
        /// 3. Cass 2a) Return sorted list of FLD elements.
        ///    Case 2b) Parsing of XML failed.              
        ///            No list will be returned in this case. 
        /// </summary>
        /// <returns>Returns true, if no failures occured. (has only informational value, not used by client code)</returns>
        bool SortElementsInZIOrder();

        /// <summary>
        /// Gets the call type of the call with the given UId
        /// </summary>
        /// <returns>The call type</returns>
        CallUpdateType GetCallUpdateType(int uid);
    }
}
