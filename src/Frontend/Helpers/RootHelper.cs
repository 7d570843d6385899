/*
 * Estimates whether the device is rooted with four checks tried in order, stopping at the first
 * that returns true: test-keys in the build tags, a Superuser APK, an su binary at known paths,
 * and any output from running "which su". Exceptions caught there are logged as a warning and
 * reported as not rooted.
 */
using System.Linq;
using Java.IO;
using Java.Lang;

namespace Frontend.Helpers {
	public static class RootHelper{

		public static bool IsDeviceRooted() {
			try {
				return CheckRootMethod1 () || CheckRootMethod2 () || CheckRootMethod3 () || CheckRootMethod4 ();
			} catch (Exception e) {
				BackendLibrary.LogFolder.LpLogger.LOG_W ("IsDeviceRooted method exception", e);
			}
			return false;
		}

		private static bool CheckRootMethod1() {
			var buildTags = Android.OS.Build.Tags;
			return buildTags != null && buildTags.Contains ("test-keys");
		}

		private static bool CheckRootMethod2() {
			return new File ("/system/app/Superuser.apk").Exists ();
		}

		private static bool CheckRootMethod3() {
			var paths = new [] { 
				"/sbin/su",
				"/system/bin/su",
				"/system/xbin/su",
				"/data/local/xbin/su",
				"/data/local/bin/su",
				"/system/sd/xbin/su",
				"/system/bin/failsafe/su",
				"/data/local/su" 
			};

			return paths.Any (path => new File (path).Exists ());
		}

		private static bool CheckRootMethod4() {
			try {
				var process = Runtime.GetRuntime ().Exec (new [] { "/system/xbin/which", "su" });
				var br = new BufferedReader (new InputStreamReader (process.InputStream));
				// Any line of output means which found su; if the process cannot be started, the
				// catch returns false.
				return br.ReadLine () != null;
			}
			catch (Exception) {
				return false;
			}
		}

	}
}
