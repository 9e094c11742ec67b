// Stand-in for the outside AutoFade script: the fade is drawing, which is not done here, so it
// only waits out the fade-out time and then loads the level.
using UnityEngine;

public class AutoFade : MonoBehaviour
{
	int level;

	public static void LoadLevel(int level, float fadeOutTime, float fadeInTime, Color color)
	{
		var fade = new GameObject("AutoFade").AddComponent<AutoFade>();
		fade.level = level;
		fade.Invoke("Load", fadeOutTime);
	}

	void Load() => Application.LoadLevel(level);
}
