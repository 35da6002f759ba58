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
	
	public virtual  void  AddInnerDrag ( GameObject go )
	{
		var  index = 0 ;
		Component [ ] drags = go.GetComponents ( typeof(UIInnerDrag) ) ;
		var  count = ((System.Array)(drags)).Length ;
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
		UIInner self = this ;
		if ( this.enabled == false )
		{
			return  ;
		}
		this.BroadcastMessage ( "OnStart", SendMessageOptions.DontRequireReceiver ) ;
		StartCoroutine ( self.setStep ( this.defaultStep ) ) ;
	}
	
	public virtual  void  OnDragBegin ( Vector2 fingerPos, Vector2 startPos )
	{
		var isTrue = true ;
		if ( !( Time.time <= this.lastTimeMoving + 2.0F ) )
		{
			this.moving = false ;
		}
		if ( this.moving  ==  isTrue )
		{
			return  ;
		}
		this.startPos = fingerPos ;
	}
	
	public virtual  void  OnDragMove ( Vector2 fingerPos, Vector2 delta )
	{
		var isTrue = true ;
		if ( this.moving  ==  isTrue )
		{
			return  ;
		}
		this.value = (float) ( this.value + ( - (float) delta.x ) / 1000.0F ) ;
		this.delta = delta.x ;
		this.BroadcastMessage ( "SetMiddleValue", this.value, SendMessageOptions.DontRequireReceiver ) ;
	}
	
	public virtual  void  OnDragEnd ( Vector2 fingerPos )
	{
		var isTrue = true ;
		UIInner self = this ;
		if ( this.moving  ==  isTrue )
		{
			return  ;
		}
		if ( !( Vector2.Distance ( this.startPos, fingerPos ) <= 100.0F ) )
		{
			if ( !( this.delta >= 0 ) )
			{
				self.nextStep ( ) ;
			}
			else if ( !( this.delta <= 0 ) )
			{
				self.prevStep ( ) ;
			}
		}
		else
		{
			StartCoroutine ( self.setStep ( this.currentStep ) ) ;
		}
	}
	
	private void  checkStep ( )
	{
		if ( this.currentStep <= 0 )
		{
			this.currentStep = this.steps ;
		}
		if ( this.currentStep > this.steps )
		{
			this.currentStep = 1 ;
		}
		var  divisor = (float) ( this.steps - 1.0F ) ;
		this.stepValue = (float) ( (float) ( ( this.currentStep - 1 ) / divisor ) ) ;
		this.value = (float) this.stepValue ;
	}
	
	private IEnumerator  setStep ( int step )
	{
		var isTrue = true ;
		this.moving = isTrue ;
		this.currentStep = step ;
		this.checkStep ( ) ;
		if ( Application.isPlaying  ==  isTrue )
		{
			if ( this.writeKey != string.Empty )
			{
				PlayerPrefsExt.SetInt ( this.writeKey, (int) ( this.currentStep - 1 ) ) ;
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

	public virtual  void  nextStepManual ( )
	{
		var isTrue = true ;
		UIInner self = this ;
		if ( this.moving  ==  isTrue )
		{
			return  ;
		}
		this.currentStep++ ;
		StartCoroutine ( self.setStep ( this.currentStep ) ) ;
	}

	public virtual  void  prevStepManual ( )
	{
		var isTrue = true ;
		UIInner self = this ;
		if ( this.moving  ==  isTrue )
		{
			return  ;
		}
		this.currentStep-- ;
		StartCoroutine ( self.setStep ( this.currentStep ) ) ;
	}
	
	private void  nextStep ( )
	{
		UIInner self = this ;
		this.currentStep++ ;
		StartCoroutine ( self.setStep ( this.currentStep ) ) ;
	}
	
	private void  prevStep ( )
	{
		UIInner self = this ;
		this.currentStep-- ;
		StartCoroutine ( self.setStep ( this.currentStep ) ) ;
	}

    public override void Main() { }
}
