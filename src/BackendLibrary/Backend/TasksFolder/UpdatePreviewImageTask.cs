/*
 * Task that reloads a single LPImage from the network. The constructor keeps the image and points
 * SuccessContinuationAction at ActionAfterImageLoaded for that same image. ExecuteTask starts the
 * download through the base class with the flag true.
 */
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Downloads a preview image again, replacing its cached file.
    /// </summary>
    public class UpdatePreviewImageTask : AbstractLoadImageTask
    {
        private readonly LPImage _image;

        public UpdatePreviewImageTask(LPImage image) : base("UpdatePreviewImageTask for image " + image, false, null, null)
        {
            _image = image;
            SuccessContinuationAction = () => ActionAfterImageLoaded(_image);
        }

        public override void ExecuteTask()
        {
            DownloadImageFromInet(_image, true);
        }
    }
}
