/*
 * Abstract singleton ACF base that gives derived classes one helper for moving IE interface
 * settings from one interface object to another. CopyIeInterfaceParameter copies the name and
 * comment, then goes to the related node of each side to copy the IP address, subnet mask and
 * default router settings. Finally it moves the subnet connection: the source node is disconnected
 * and the target node is attached to the subnet the source was on. The private helpers either
 * build method data for a base action call or read an attribute and write it only when the read
 * succeeds.
 */
using System.Diagnostics.Contracts;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.S7mEC
{
    internal abstract class AcfS7mECBase : AcfSingletonBase
    {
        protected AcfS7mECBase(IAcfInfo acfInfo) : base(acfInfo) { }

        protected static void CopyIeInterfaceParameter(IConfigBase source, IConfigBase target)
        {
            // A null on either side makes the whole call a no-op, and a missing node on either
            // side skips all node and subnet steps.
            if (source != null && target != null)
            {
                CopyAttribute<string>(source, target, "Name");
                CopyAttribute<CoreBlob>(source, target, "Comment");

                IConfigBase sourceNode = NavigationUtilities.GetNode(source, 3);
                IConfigBase targetNode = NavigationUtilities.GetNode(target, 3);

                if ((sourceNode != null) && (targetNode != null))
                {
                    CopyAttribute<long>(sourceNode, targetNode, "NodeIPAddress");
                    CopyAttribute<long>(sourceNode, targetNode, "NodeIPSubnetMask");
                    CopyAttribute<long>(sourceNode, targetNode, "NodeIPDefaultRouterAddress");
                    CopyAttribute<bool>(sourceNode, targetNode, "NodeIPDefaultRouterAddressUsed");

                    // Captured before the disconnect below so that the target can still be
                    // attached to the same subnet.
                    IConfigBase subnet = NavigationUtilities.GetSubnet(sourceNode);

                    // The source is disconnected even when it had no subnet, while the target is
                    // connected only when one was found.
                    DisconnectNodeFromSubnet(sourceNode);

                    if (subnet != null)
                    {
                        ConnectToSubnet(targetNode, subnet);
                    }
                }
            }
        }

        private static void ConnectToSubnet(IConfigBase node, IConfigBase subnet)
        {
            IMethodData method = node.HwcnBasicsFacade.CreateMethodData();
            method.Name = "ConnectToSubnet";
            method.Arguments["Source"] = subnet;
            method.Arguments["Check"] = false;
            node.BaseActions.CallMethod(method);
        }

        private static void CopyAttribute<T>(IConfigBase source, IConfigBase target, string attributeName)
        {
            AttributeAccessCode code = new AttributeAccessCode();
            T value = source.AttributeAccess.GetAnyAttribute<T>(attributeName, code, default(T));

            // Attributes that cannot be read leave the target untouched instead of overwriting it
            // with default(T).
            if (code.IsOkay)
            {
                target.AttributeAccess.SetAnyAttribute(attributeName, value);
            }
        }

        private static void DisconnectNodeFromSubnet(IConfigBase node)
        {
            IMethodData method = node.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            method.Name = "DisconnectFromSubnet";
            node.BaseActions.CallMethod(method);
        }
    }
}
