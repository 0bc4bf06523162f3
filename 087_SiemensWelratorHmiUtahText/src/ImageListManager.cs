using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    [UtahManager]
    [UtahLocal]
    public class ImageListManager : HmiObjectManager
    {
        /// <summary>
        /// Constructs a new ImageListManager.
        /// </summary>
        public ImageListManager() : base (typeof(HmiImageList))
        {
        }

        /// <summary>
        /// Initializes the managed objects type information like the
        /// folder layout, the attributes and run time requirements.
        /// </summary>
        public override void AddFolderInformation(IFolderInfo folderInfo)
        {
            // The image-list folder is created only under the text-list folder whose SubId marks
            // image lists.
            if (folderInfo.Id.HmiType == TypeResolver.TextList && folderInfo.Id.SubId == (int)ListType.ImageList)
            {
                folderInfo.AddFolder(TypeResolver.ImageList, 0,
                    FolderTypes.Project, GetDefaultFolderName(), false);
            }
            else if (folderInfo.Id.HmiType == TypeResolver.ImageList
                    && folderInfo.Id.FolderType == FolderTypes.Project)
            {
                // Types are registered only in project folders of the image-list type.
                folderInfo.AddType(TypeResolver.ImageList);
            }
        }

        /// <summary>
        /// Gets the model layer instances wich will be checked for
        /// accessibility during this object type validation.
        /// </summary>
        /// <param name="forAllAllowedHmiTypes">list to be returned</param>
        /// <returns>list of model layer types.</returns>
        public override ArrayList AddForAllAllowedHmiTypes(ArrayList forAllAllowedHmiTypes)
        {
            // Image ranges must also be checked for accessibility when image lists are validated.
            forAllAllowedHmiTypes.Add(TypeResolver.TextImageRange);
            return forAllAllowedHmiTypes;
        }

        /// <summary>
        /// indicates, if the default icon is used or whether the Instance icon or the
        /// Prototype icon is taken.
        /// </summary>
        public override InstanceIconUsages InstanceIconUsage
        {
            get { return InstanceIconUsages.PrototypeIcon; }
        }
    }
}
