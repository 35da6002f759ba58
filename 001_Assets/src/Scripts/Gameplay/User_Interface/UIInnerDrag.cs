/*
 * Forwards the global FingerGestures drag events to a UIInner found through Misc.FindInParents,
 * but only while this component is enabled. OnEnable subscribes the three handlers and OnDisable
 * removes them. Each handler passes the event on unchanged unless dragging is locked.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class UIInnerDrag : MonoBehaviourExt
{
	private UIInner uiInner;
	
	public UIInnerDrag ( )
	{
	}
	


	public override  void  Awake ( )
	{
		// Only searches when no UIInner is held yet; the bool cast also treats a destroyed Unity
		// object as missing.
		if ( !( bool ) this.uiInner )
		{
            this.uiInner = Misc.FindInParents(typeof(UIInner), gameObject) as UIInner;
		}
	}
	
	public override  void  OnEnable ( )
	{
		FingerGestures.OnDragBegin += OnDragBegin ;
		FingerGestures.OnDragMove += OnDragMove ;
		FingerGestures.OnDragEnd += OnDragEnd ;
    }
	
	public override  void  OnDisable ( )
	{
		// Removing exactly what OnEnable added keeps disabled objects from receiving drags and
		// prevents double subscription on re-enable.
		FingerGestures.OnDragBegin -= OnDragBegin ;
		FingerGestures.OnDragMove -= OnDragMove ;
		FingerGestures.OnDragEnd -= OnDragEnd ;
    }
	
	public virtual  void  OnDragBegin ( Vector2 fingerPos, Vector2 startPos )
	{
		// A stored value of 0 means dragging stays locked.
		if ( PlayerPrefsExt.GetInt ( "Level1Completed" )  ==  0 )
		{
			return  ;
		}
		// Dragging is also ignored while a tutorial waits for a click.
		if ( UIButtonMessage.tutorialWaitForClickOn  !=  null )
		{
			return  ;
		}
		if ( ( bool ) this.uiInner )
		{
			uiInner.OnDragBegin ( fingerPos, startPos ) ;
		}
	}
	
	public virtual  void  OnDragMove ( Vector2 fingerPos, Vector2 delta )
	{
		if ( PlayerPrefsExt.GetInt ( "Level1Completed" )  ==  0 )
		{
			return  ;
		}
		if ( UIButtonMessage.tutorialWaitForClickOn  !=  null )
		{
			return  ;
		}
		if ( ( bool ) this.uiInner )
		{
			uiInner.OnDragMove ( fingerPos, delta ) ;
		}
	}
	
	public virtual  void  OnDragEnd ( Vector2 fingerPos )
	{
		if ( PlayerPrefsExt.GetInt ( "Level1Completed" )  ==  0 )
		{
			return  ;
		}
		if ( UIButtonMessage.tutorialWaitForClickOn  !=  null )
		{
			return  ;
		}
		if ( ( bool ) this.uiInner )
		{
			uiInner.OnDragEnd ( fingerPos ) ;
		}
	}

    public override void Main() { }
}
