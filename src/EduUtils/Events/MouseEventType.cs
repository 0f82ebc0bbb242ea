namespace EduUtils.Events
{
	/// <summary>
	/// What the pointer did; the other names are the same events under the names the games use.
	/// CLICK is a release over the object that got the DOWN.
	/// </summary>
	public enum MouseEventType
	{
		DOWN,
		UP,
		CLICK,
		ENTER,
		EXIT,
		Down = DOWN,
		MouseDown = DOWN,
		MOUSE_DOWN = DOWN,
		MouseUp = UP,
		CLICKED = CLICK,
		MOUSE_CLICK = CLICK
	}
}
