/*
 * Enumerations for the direction an animation or tween plays in, the input events that can start
 * it, and how the target's active state is handled before playing and after finishing.
 */
using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Direction
	/// </summary>
	public enum Direction
	{
		/// <summary>
		/// Reverse, Toggle and Forward are -1, 0 and 1, the same values DisableCondition uses for
		/// after-reverse, none and after-forward.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
	
	/// <summary>
	/// Trigger
	/// </summary>
	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}

	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState,
	}
		
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
