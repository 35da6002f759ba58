/*
 * Hides each object in hideObjects while the int stored under key equals reqValue, and shows it
 * again otherwise. It rechecks on every UpdateHalf call and on prefs updates. An empty key turns
 * the check off, and null entries are skipped.
 */
using UnityEngine;

[System.Serializable]
public class UIHideObjectsByPrefs : UIPrefs
{
	public string key;
	public int reqValue;
	public GameObject[] hideObjects;
	
	public UIHideObjectsByPrefs ( )
	{
		this.key = string.Empty;
	}
	
	public override  void  UpdateHalf ( )
	{
		OnPrefsUpdate ( ) ;
	}
	
	protected override  void  OnPrefsUpdate ( )
	{
		if ( string.IsNullOrEmpty ( this.key ) )
		{
			return  ;
		}
		GameObject target ;
		var  index = 0 ;
		GameObject [ ] objects = this.hideObjects ;
		var  count = objects.Length ;
		for ( ; index < count ; index++ )
		{
			target = objects [ index ] ;
			if ( target  !=  null )
			{
				// A missing key reads as 0, so a reqValue of 0 hides the objects before anything
				// has been saved.
				if ( PlayerPrefsExt.GetInt ( this.key, 0 )  ==  this.reqValue )
				{
					if ( target.activeSelf )
					{
						target.SetActive ( false ) ;
					}
				}
				else if ( !target.activeSelf )
				{
					target.SetActive ( true ) ;
				}
			}
		}
	}
}
