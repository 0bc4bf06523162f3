using System;

namespace Siemens.Welrator.Lang.Infrastructure.ComponentContracts
{
    /// <summary>
    /// Attribute indicating the product for which the aseembly is designed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    [PublicUse]
    // @tag=attribute.Product.doc; Attribute indicating the product for which the assembly is designed
    public class ProductAttribute : System.Attribute
    {
        public ProductAttribute(string productName)
        {
            // Empty names are rejected as well as null, yet both raise ArgumentNullException, so
            // callers cannot tell the two cases apart by exception type.
            if (string.IsNullOrEmpty(productName))
            {
                throw new ArgumentNullException(nameof(productName));
            }

            ProductName = productName;
        }

        public string ProductName { get; }
    }
}
