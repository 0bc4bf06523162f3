using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate
{
    ///<summary>
    /// This is an extensions class for various other classes.
    ///</summary>
    internal static class CertificateExtensions
    {
    
        /// <summary>
        /// This extension method replaces the selected Browsable object in the Certificate ListView 
        /// </summary>
        internal static void ReplaceAt(this BrowsableCollection browsableCollection, int index, IBrowsable selectBrowsable)
        {
            // Walks from the end, moving every item after index into a temporary list that keeps
            // their order, replaces the item at index, then appends the moved items back. Example:
            // A, B, C, D with index 1 and X gives A, X, C, D. index must lie within the
            // collection.
            var tempBrwsbleList = new List<IBrowsable>();
            //Temporary store all the object and remove till index
            for (int count = browsableCollection.Count - 1; count >= 0; count--)
            {
                if (count == index)
                {
                    //Simply delete the browsable object at index
                    browsableCollection.RemoveAt(count);

                    browsableCollection.Add(selectBrowsable);
                   //Finally add all temporary removed browsables to collections
                    foreach (var tempBrowsable in tempBrwsbleList)
                    {
                        browsableCollection.Add(tempBrowsable);     
                    }
                    break;
                }
                //Remove bowsable at Index
                tempBrwsbleList.Insert(0, browsableCollection[count]);
                browsableCollection.RemoveAt(count);
            }

        }

        /// <summary>
        /// This extension method is for adding IPropertyAdapeter objects to List.
        /// </summary>
        internal static void AddRange(this IList<IPropertyAdapter> propertyAdapters, IList<IPropertyAdapter> collection)
        {
            // Appends in the order of collection; duplicates are not filtered.
            foreach (IPropertyAdapter propertyAdapter in collection)
            {
                propertyAdapters.Add(propertyAdapter);
            }
        }
    }
}
