using UnityEngine;

/// <summary>
/// A weapon held in a fighter's hand; it moves with the hand until released.
/// </summary>
public class BaseWeapon : MonoBehaviour
{
	public enum WeaponType
	{
		None
	}

	public bool canRelease = true;

	public void SetToStickMan(StickMan owner, StickManPart hand)
	{
		transform.parent = hand.transform;
		transform.localPosition = Vector3.zero;
	}

	public void Release()
	{
		transform.parent = null;
	}
}
