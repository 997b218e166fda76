using UnityEngine;

public static class DeviceDisplay {

	/// <summary>
	/// 1 for ordinary screens (about 163 dpi or unknown), 2 for retina-like (about 326), 3 from 400 dpi.
	/// </summary>
	public static int scaleFactor {
		get {
			float dpi = Screen.dpi;
			if (dpi >= 400f) {
				return 3;
			}
			if (dpi >= 250f) {
				return 2;
			}
			return 1;
		}
	}
}
