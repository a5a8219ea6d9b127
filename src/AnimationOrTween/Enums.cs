namespace AnimationOrTween
{
	/// <summary>
	/// Reverse is -1 so a direction can be used as a sign multiplier.
	/// </summary>
	public enum Direction { Reverse = -1, Toggle, Forward, }
	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable, DisableAfterForward, }
	public enum EnableCondition { DoNothing, EnableThenPlay, }
	// Note: These values are not meant to change -- so don't add anything in between, but feel free to append as necessary.
	public enum Trigger { OnClick, OnHover, OnPress, OnHoverTrue, OnHoverFalse, OnPressTrue, OnPressFalse, OnActivate, OnActivateTrue, OnActivateFalse, OnDoubleClick, OnSelect, OnSelectTrue , OnSelectFalse}
}
