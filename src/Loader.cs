/*
 * Splash sequence: starts crash reporting, plays FadeOut after one second, then loads the Level
 * scene three seconds later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.CrashLog;

public class Loader : MonoBehaviour {
    public Animation anim;

    private void Start() {
        //Crash Reporting
        CrashReporting.Init("YOUR_CRASH_REPORTING_APP_ID", string.Empty, string.Empty);

        Invoke("FadeLogoOut", 1);
    }

    private void FadeLogoOut() {
        anim.Play("FadeOut");
        Invoke("LoadLevel", 3);
    }

    private void LoadLevel() {
        Debug.Log("Load Level");
        SceneManager.LoadScene("Level");
    }


}
