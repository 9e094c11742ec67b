// Stand-in for the UI tweens of an outside package: only what this project's scripts call.
// A tween plays from `from` to `to` over `duration` seconds of unscaled time, so that it plays
// while the game is paused.
using System;
using UnityEngine;

public abstract class Tweener : MonoBehaviour
{
	public Vector3 from, to;
	public float duration = 0.3f;
	float factor;
	int direction;

	public void PlayForward() => direction = 1;
	public void PlayReverse() => direction = -1;

	protected abstract void Apply(Vector3 value);

	protected void Update()
	{
		if (direction == 0)
			return;
		factor = Math.Clamp(factor + direction * Time.unscaledDeltaTime / duration, 0f, 1f);
		Apply(Vector3.Lerp(from, to, factor));
		if (factor == 0 || factor == 1)
			direction = 0;
	}
}

public class TweenPosition : Tweener
{
	protected override void Apply(Vector3 value) => transform.localPosition = value;
}

public class TweenRotation : Tweener
{
	protected override void Apply(Vector3 value) => transform.localEulerAngles = value;
}

public class TweenScale : Tweener
{
	protected override void Apply(Vector3 value) => transform.localScale = value;
}
