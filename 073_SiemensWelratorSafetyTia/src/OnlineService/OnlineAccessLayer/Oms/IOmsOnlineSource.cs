using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    /// Reads objects from the OMS online tree.
    /// </summary>
    internal interface IOmsOnlineSource
    {
        /// <summary>
        /// Explores the online tree starting at the given object.
        /// </summary>
        /// <param name="clientSession">The client session of the OMS connection.</param>
        /// <param name="rid">The rid of the object to start from.</param>
        /// <param name="aidLink">The aid of the link to follow.</param>
        /// <param name="deep">If set TRUE, the whole online tree from given rid downwards is explored.</param>
        /// <param name="objectFilterList">For each object that is explored, the attribut-filter is given.</param>
        /// <param name="attributesFilter">Further filtering options to restrict the query result.</param>
        /// <param name="omsObjects">The online object tree.</param>
        void OnlineExplore(ClientSession clientSession, Rid rid, Aid aidLink, bool deep, Filter[] objectFilterList, AttributesFilter attributesFilter, ref Object[] omsObjects);

        /// <summary>
        /// When parent is set, the exploration starts at the parent. The result replaces omsObject.
        /// </summary>
        void Explore(ClientSession clientSession, uint rid, bool parent, OnlineSource source, AttributesFilter attributesFilter, ref Object omsObject);
    }
}
