/*
 * Loads one or more images from the local cache, one at a time, through the base class's loader.
 * The single-image constructor wraps its image in a one-element list. Unless a success
 * continuation is supplied, the default one passes each image that ended up loaded to
 * ActionAfterImageLoaded and skips the others.
 */
using System;
using System.Collections.Generic;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.TasksFolder
{
	public class LoadImagesFromCacheTask : AbstractLoadImageTask
	{
		private readonly List<LPImage> _images;

		public LoadImagesFromCacheTask(List<LPImage> images, Action successContinuationAction = null, Action failContinuationAction = null) : base("LoadImagesFromCacheTask", false, successContinuationAction, failContinuationAction)
		{
			_images = images;
			if (successContinuationAction == null)
			{
				SuccessContinuationAction = ContinuationAction;
			}
		}

		public LoadImagesFromCacheTask(LPImage image, Action successContinuationAction = null, Action failContinuationAction = null) : this(new List<LPImage> { image }, successContinuationAction, failContinuationAction)
		{
		}

		public override void ExecuteTask()
		{
			foreach (LPImage image in _images)
			{
				LoadImageFromCache(image);
			}
		}

		public void ContinuationAction()
		{
			foreach (LPImage image in _images)
			{
				if (image.IsLoaded())
				{
					ActionAfterImageLoaded(image);
				}
			}
		}
	}
}
