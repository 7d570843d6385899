/*
 * Downloads one image from the network through the base class's loader, with a flag for keeping it
 * in memory. Unless the caller supplies its own success continuation, the task's own continuation
 * is used. That continuation passes the image to ActionAfterImageLoaded, but only if the image
 * actually ended up loaded.
 */
using System;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.TasksFolder
{
	public class DownloadImageFromInetTask : AbstractLoadImageTask
	{
		private readonly LPImage _image;
		private readonly bool _keepInRam;

		public DownloadImageFromInetTask(LPImage image, bool keepInRAM = false, Action successContinuationAction = null, Action failContinuationAction = null) : base("DownloadImageFromInetTask for image " + image, false, successContinuationAction, failContinuationAction)
		{
			_image = image;
			_keepInRam = keepInRAM;
			if (successContinuationAction == null)
			{
				SuccessContinuationAction = ContinuationAction;
			}
		}

		public override void ExecuteTask()
		{
			DownloadImageFromInet(_image, _keepInRam);
		}

		public void ContinuationAction()
		{
			if (_image.IsLoaded())
			{
				ActionAfterImageLoaded(_image);
			}
		}
	}
}
