using UnityEngine;

/// <summary>
/// The measured frame rate, over real time so slow motion doesn't change it.
/// </summary>
public class FPSComponent : MonoBehaviour
{
	public float FramesPerSec;

	void Update()
	{
		FramesPerSec = 1f / Time.unscaledDeltaTime;
	}
}
