/*
 * Declares a sealed cross-reference view over ResourcesControl whose constructor passes the base
 * class one fixed options path.
 */
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.PLCrossRef.BasicImplementation;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.ResourcesView
{    
    sealed class ResourcesView : CrossRefView<ResourcesControl>
    {
        public ResourcesView()
            : base("PlcLanguages/PLCrossRef/ResourcesEditor/ViewOptions/")
        {
        }
    }
}
