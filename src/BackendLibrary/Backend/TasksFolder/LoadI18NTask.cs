/*
 * Restores the active text source from the cache, for the texts version recorded in the model, and
 * then asks the cache to remove old texts relative to that version.
 */
using System;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.CacheFolder;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.TasksFolder
{
	public class LoadI18NTask : Task
	{
		public LoadI18NTask(Action successContinuationAction = null, Action failContinuationAction = null) : base("LoadI18NTask", true, successContinuationAction, failContinuationAction)
		{

		}

		public override void ExecuteTask()
		{
			long textsVersion = Engine.Instance.Model.TextsVersion;
			// Zero means no texts version was ever recorded, which fails this necessary task.
			if (textsVersion == 0)
			{
				throw new LpNecessaryTaskFailedException("Model hasn't texts version");
			}

			var texts = TextsCache.LoadTexts(textsVersion);

			// If the cache has nothing for that version, the current text source is left as is and
			// no cleanup runs.
			if (texts != null)
			{
				I18N.SetTextSource(texts);
				TextsCache.DeleteOldTexts(textsVersion);
			}
		}
	}
}
