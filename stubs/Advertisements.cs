// Stand-in for the Unity Ads service (UnityEngine.Advertisements), not the service itself: an ad is ready once
// the service is initialized, and Show plays no video but hands ShowResult.Finished to the callback.
using System;

namespace UnityEngine.Advertisements {

	public enum ShowResult {
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions {
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		static bool initialized;

		public static bool isSupported => true;
		public static bool allowPrecache { get; set; }

		public static void Initialize(string appId, bool testMode) {
			initialized = true;
		}

		public static bool isReady() => initialized;

		public static void Show(string zoneId, ShowOptions options) {
			options?.resultCallback?.Invoke(initialized ? ShowResult.Finished : ShowResult.Failed);
		}

		internal static void Reset() {
			initialized = false;
		}
	}
}
