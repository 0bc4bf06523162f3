/*
 * Builds the grid columns for one block row and pairs each column name with an adapter. The names
 * go into PropertyList first, then each one is mapped in AdapterMap. Description always uses the
 * browser's extended name adapter. The other columns use BlockTableRowAdapter for blocks or
 * UdtTableRowAdapter for UDT nodes.
 */
using System;

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>Property container for the BlockTable. Contains a list of properties relevant for the grid representation.</summary>
    internal class BlockTablePropertyContainer : BasePropertyContainer
    {
        #region construction / destruction

        /// <summary>Initializes a new instance of the <see cref="BlockTablePropertyContainer"/> class.</summary>
        /// <param name="blockNode">Block node to create property container for.</param>
        /// <param name="genericBrowser">The generic browser.</param>
        public BlockTablePropertyContainer(IFailsafeBlockListNode blockNode, IGenericBrowser genericBrowser)
        {
            // A node counts as a UDT when it implements IFailsafeUdtListElementEvents; this flag
            // decides both the column set and the adapter type.
            bool isUdt = blockNode is IFailsafeUdtListElementEvents;
            PropertyList.Add("Description");
            PropertyList.Add("Status");
            PropertyList.Add("UsedAndCompiled");
            PropertyList.Add("Timestamp");
            // UDT rows leave out the program-function and signature columns, so they show four
            // columns instead of seven.
            if (!isUdt)
            {
                PropertyList.Add("FunctionInFProgram");
                PropertyList.Add("OfflineSignature");
                PropertyList.Add("OnlineSignature");
            }

            foreach (var propertyName in PropertyList)
            {
                if (propertyName.Equals("Description"))
                {
                    // The cast requires the node's core object to implement IBrowsable; otherwise
                    // it throws InvalidCastException.
                    IPropertyAdapter descriptionPropertyAdapter = ((IBrowsable)blockNode.CoreObject).ExtendedNameAdapter(genericBrowser);
                    AdapterMap.Add(propertyName, descriptionPropertyAdapter);
                }
                else if (!isUdt)
                {
                    AdapterMap.Add(
                        propertyName,
                        new BlockTableRowAdapter(blockNode, propertyName));
                }
                else
                {
                    // Only UDT nodes reach this branch, and only for Status, UsedAndCompiled and
                    // Timestamp.
                    AdapterMap.Add(propertyName, new UdtTableRowAdapter(blockNode, propertyName));
                }
            }
        }
        #endregion
    }
}
