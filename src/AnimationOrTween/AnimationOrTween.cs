/*
 * Defines tween trigger events plus play direction and enable and disable conditions. Direction
 * and DisableCondition use -1, 0 and 1, so reverse, neutral and forward share signs.
 */
using UnityEngine;

namespace AnimationOrTween
{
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

	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1, }
	public enum EnableCondition { DoNothing = 0, EnableThenPlay, }
	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1, }
}
