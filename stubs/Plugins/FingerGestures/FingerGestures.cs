// Stand-in for the FingerGestures input plug-in: its static gesture events. Nothing reads a touch screen here; whoever drives input (host, tests) fires them with the Raise... methods.
using UnityEngine;

public static class FingerGestures
{
	/// <summary>
	/// Only Right and Left exist here; the plug-in's SwipeDirection also has Up and Down, so no
	/// vertical swipe can be raised.
	/// </summary>
	public enum SwipeDirection
	{
		Right,
		Left
	}

	public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
	public delegate void DragBeginEventHandler(Vector2 fingerPos, Vector2 startPos);
	public delegate void DragMoveEventHandler(Vector2 fingerPos, Vector2 delta);
	public delegate void DragEndEventHandler(Vector2 fingerPos);
	public delegate void PinchEventHandler(Vector2 fingerPos1, Vector2 fingerPos2);
	public delegate void PinchMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float delta);
	public delegate void SwipeEventHandler(Vector2 startPos, SwipeDirection direction, float velocity);

	public static event FingerUpEventHandler OnFingerUp;
	public static event DragBeginEventHandler OnDragBegin;
	public static event DragMoveEventHandler OnDragMove;
	public static event DragEndEventHandler OnDragEnd;
	public static event PinchEventHandler OnPinchBegin;
	public static event PinchMoveEventHandler OnPinchMove;
	public static event PinchEventHandler OnPinchEnd;
	public static event SwipeEventHandler OnSwipe;

	public static void RaiseFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown) { if (OnFingerUp != null) OnFingerUp(fingerIndex, fingerPos, timeHeldDown); }
	public static void RaiseDragBegin(Vector2 fingerPos, Vector2 startPos) { if (OnDragBegin != null) OnDragBegin(fingerPos, startPos); }
	public static void RaiseDragMove(Vector2 fingerPos, Vector2 delta) { if (OnDragMove != null) OnDragMove(fingerPos, delta); }
	public static void RaiseDragEnd(Vector2 fingerPos) { if (OnDragEnd != null) OnDragEnd(fingerPos); }
	public static void RaisePinchBegin(Vector2 fingerPos1, Vector2 fingerPos2) { if (OnPinchBegin != null) OnPinchBegin(fingerPos1, fingerPos2); }
	public static void RaisePinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta) { if (OnPinchMove != null) OnPinchMove(fingerPos1, fingerPos2, delta); }
	public static void RaisePinchEnd(Vector2 fingerPos1, Vector2 fingerPos2) { if (OnPinchEnd != null) OnPinchEnd(fingerPos1, fingerPos2); }
	public static void RaiseSwipe(Vector2 startPos, SwipeDirection direction, float velocity) { if (OnSwipe != null) OnSwipe(startPos, direction, velocity); }
}
