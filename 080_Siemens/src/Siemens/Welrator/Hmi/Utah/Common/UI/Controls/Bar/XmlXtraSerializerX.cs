/*
 * Serializes DevExpress layout data like the base XmlXtraSerializer. At each level passed in, it
 * first drops the properties named Text, TabText and $DocumentManager.View, so those values are
 * never written to the XML.
 */
using System.Xml;
using DevExpress.Utils;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.Serializing.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar
{
    public class XmlXtraSerializerX : XmlXtraSerializer
    {
        public XmlXtraSerializerX() : base(){}

        protected override void SerializeLevelCore(XmlWriter tw, IXtraPropertyCollection props)
        {

            XtraPropertyCollection xtraProps = new XtraPropertyCollection();
            foreach (XtraPropertyInfo xpi in props)
            {
                // Names are matched exactly; every other property is passed on in its original
                // order.
                if(!(xpi.Name == "Text" || xpi.Name == "TabText" || xpi.Name == "$DocumentManager.View"))
                {
                    xtraProps.Add(xpi);
                }
            }
            base.SerializeLevelCore(tw, xtraProps);


        }

    }
}
