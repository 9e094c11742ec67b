// Stand-in for the outside AutoFade script: the fade is drawing, which is not done here, so it
// only loads the level.
using UnityEngine;

public static class AutoFade
{
	public static void LoadLevel(int level, float fadeOutTime, float fadeInTime, Color color) => Application.LoadLevel(level);
}
