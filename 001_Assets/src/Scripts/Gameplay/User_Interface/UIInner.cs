/*
 * A stepped slider that wraps around and is driven by drag messages. Dragging moves a continuous
 * value, which is broadcast to children as SetMiddleValue. On release the slider snaps to the next
 * step, the previous step or back to the current one. setStep wraps the step into 1..steps and
 * derives a 0–1 stepValue. In play mode it also saves the zero-based step and notifies
 * messageObject. It then broadcasts SetStep and blocks drags and manual steps for half a second
 * through the moving flag. OnShow starts at defaultStep.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[ExecuteInEditMode]
[AddComponentMenu("UI/UI Slider Container")]
public class UIInner : MonoBehaviourExt
{
	int currentStep;
	public int defaultStep;
	public float stepValue;
	public int steps;
	public string writeKey;
	public GameObject messageObject;
	
	Vector2 startPos;
	float value;
	bool moving;
	float delta;
	float lastTimeMoving;
	
	
	public UIInner ( )
	{
		this.writeKey = string.Empty;
	}
	
	/// <summary>
	/// Removes every UIInnerDrag already on go and then adds one new one, so the object ends up
	/// with exactly one.
	/// </summary>
	public virtual  void  AddInnerDrag ( GameObject go )
	{
		var  index = 0 ;
		Component [ ] drags = go.GetComponents ( typeof(UIInnerDrag) ) ;
		var  count = drags.Length ;
		for ( ; index < count ; index++ )
		{
			if ( ( UIInnerDrag ) drags [ index ] ) 
			{
				Object.DestroyImmediate ( ( UIInnerDrag ) drags [ index ] ) ;
			}
		}
		go.AddComponent ( typeof(UIInnerDrag) ) ;
	}

	public virtual  void  OnShow ( )
	{
		if ( this.enabled == false )
		{
			return  ;
		}
		this.BroadcastMessage ( "OnStart", SendMessageOptions.DontRequireReceiver ) ;
		StartCoroutine ( this.setStep ( this.defaultStep ) ) ;
	}
	
	public virtual  void  OnDragBegin ( Vector2 fingerPos, Vector2 startPos )
	{
		// Unless the clock is within 2 seconds of lastTimeMoving, a pending moving lock is cleared
		// here so a new drag can start.
		if ( !( Time.time <= this.lastTimeMoving + 2.0F ) )
		{
			this.moving = false ;
		}
		if ( this.moving )
		{
			return  ;
		}
		this.startPos = fingerPos ;
	}
	
	public virtual  void  OnDragMove ( Vector2 fingerPos, Vector2 delta )
	{
		if ( this.moving )
		{
			return  ;
		}
		// A leftward drag raises the value, and 1000 units of drag equal 1.0; for example, delta.x
		// = -50 adds 0.05.
		this.value = this.value + ( - delta.x ) / 1000.0F ;
		this.delta = delta.x ;
		this.BroadcastMessage ( "SetMiddleValue", this.value, SendMessageOptions.DontRequireReceiver ) ;
	}
	
	public virtual  void  OnDragEnd ( Vector2 fingerPos )
	{
		if ( this.moving )
		{
			return  ;
		}
		// Drags under 100 units snap back to the current step. Longer drags use the last frame's
		// delta: negative (leftward) advances, positive goes back, and exactly zero leaves the
		// step unchanged.
		if ( !( Vector2.Distance ( this.startPos, fingerPos ) <= 100.0F ) )
		{
			if ( !( this.delta >= 0 ) )
			{
				this.nextStep ( ) ;
			}
			else if ( !( this.delta <= 0 ) )
			{
				this.prevStep ( ) ;
			}
		}
		else
		{
			StartCoroutine ( this.setStep ( this.currentStep ) ) ;
		}
	}
	
	private void  checkStep ( )
	{
		// Wraps the step around: with steps = 3, a step of 0 becomes 3 and a step of 4 becomes 1.
		// Step 3 then gives stepValue (3-1)/2 = 1, and step 1 gives 0.
		if ( this.currentStep <= 0 )
		{
			this.currentStep = this.steps ;
		}
		if ( this.currentStep > this.steps )
		{
			this.currentStep = 1 ;
		}
		var  divisor = this.steps - 1.0F ;
		this.stepValue = ( this.currentStep - 1 ) / divisor ;
		this.value = this.stepValue ;
	}
	
	/// <summary>
	/// The moving flag set here makes drag handlers and the manual step calls ignore input for the
	/// 0.5 s wait.
	/// </summary>
	private IEnumerator  setStep ( int step )
	{
		this.moving = true ;
		this.currentStep = step ;
		this.checkStep ( ) ;
		if ( Application.isPlaying )
		{
			if ( this.writeKey != string.Empty )
			{
				// Stores the zero-based index, so step 1 is saved as 0.
				PlayerPrefsExt.SetInt ( this.writeKey, this.currentStep - 1 ) ;
			}
			if ( this.messageObject != null )
			{
				this.messageObject.SendMessage ( "onEvent", gameObject, SendMessageOptions.DontRequireReceiver ) ;
			}
		}
		this.BroadcastMessage ( "SetStep", this.currentStep, SendMessageOptions.DontRequireReceiver ) ;
		yield return new WaitForSeconds ( 0.5F ) ;
		{
			this.moving = false ;
		}
	}

	/// <summary>
	/// Entry points for buttons, which respect the moving lock. The private nextStep/prevStep skip
	/// the check because OnDragEnd has already made it.
	/// </summary>
	public virtual  void  nextStepManual ( )
	{
		if ( this.moving )
		{
			return  ;
		}
		this.currentStep++ ;
		StartCoroutine ( this.setStep ( this.currentStep ) ) ;
	}

	public virtual  void  prevStepManual ( )
	{
		if ( this.moving )
		{
			return  ;
		}
		this.currentStep-- ;
		StartCoroutine ( this.setStep ( this.currentStep ) ) ;
	}
	
	private void  nextStep ( )
	{
		this.currentStep++ ;
		StartCoroutine ( this.setStep ( this.currentStep ) ) ;
	}
	
	private void  prevStep ( )
	{
		this.currentStep-- ;
		StartCoroutine ( this.setStep ( this.currentStep ) ) ;
	}

    public override void Main() { }
}
