/*
 * Each time the object starts or is enabled, activates one randomly chosen child UILabel object,
 * inactive ones included, and deactivates the rest. Random.Range with int bounds excludes the
 * upper bound, so each label can be chosen.
 */
using System;
using UnityEngine;

[System.Serializable]
public class UIRandomShow : MonoBehaviourExt
{
	public UIRandomShow ( )
	{
	}
	
	public override  void  OnEnable ( )
	{
		Start ( ) ;
	}
	
	public override  void  Start ( )
	{
		Component [ ] labels = this.GetComponentsInChildren ( typeof(UILabel), true ) ;
		int chosen = UnityEngine.Random.Range ( 0, labels.Length ) ;
		int counter = 0 ;
		var  index = 0 ;
		var  count = labels.Length ;
		for ( ; index < count ; index++ )
		{
			if ( counter  ==  chosen )
			{
				((UILabel) labels [ index ]) .gameObject.SetActive ( true ) ;
			}
			else
			{
				((UILabel) labels [ index ]) .gameObject.SetActive ( false ) ;
			}
			counter++ ;
		}
	}
}
