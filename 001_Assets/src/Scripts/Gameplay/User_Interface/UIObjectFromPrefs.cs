/*
 * Shows a spinning preview of the prefab whose Resources path is stored under key. On a prefs
 * update with a changed path, replaceObject waits delay seconds and builds the preview only if no
 * newer request arrived meanwhile. UpdateHalf rotates the holder and rebuilds the preview whenever
 * none exists. create clears the holder's direct children, instantiates the prefab, shrinks its
 * particles and matches its layer. It also removes any UnitMain or BuildingMain component and
 * scales the holder for that kind.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Text;

[System.Serializable]
public class UIObjectFromPrefs : UIPrefs
{
    public string key;
    public float delay;

    string lastPath;
    Transform currentObject;

    Transform tr;

    /// <summary>
    /// Counts requests; a delayed create goes ahead only if its number is still the latest.
    /// </summary>
    int iteration;

	public UIObjectFromPrefs ( )
	{
	}
	
	public override void Awake()
	{
		tr = transform;
	}
	
	protected override void OnPrefsUpdate()
	{
		string path = PlayerPrefsExt.GetString(key, string.Empty);
		// An unchanged path is ignored, so the preview is not rebuilt needlessly.
		if (lastPath == path) return;
		lastPath = path;
		StartCoroutine(this.replaceObject(path));
	}
	
	public override  void  UpdateHalf ( )
	{
		tr.Rotate(0, 1f, 0);
		if ( this.currentObject  ==  null )
		{
			// Also rebuilds the preview for the last path if it was destroyed; an empty path makes
			// create return at once.
			this.create ( this.lastPath ) ;
		}
	}
	
	IEnumerator  replaceObject ( string path )
	{
		if ( string.IsNullOrEmpty ( path ) )
		{
			yield break ;
		}
		this.iteration++ ;
		var  curIteration = this.iteration ;
		yield return new WaitForSeconds ( this.delay ) ;
		if ( this.iteration  !=  curIteration )
		{
			yield break ;
		}
		create(path);
	}
	
	void  create ( string path )
	{
		if ( string.IsNullOrEmpty ( path ) )
		{
			return  ;
		}
		var  index = 0 ;
		Component [ ] children = GetComponentsInChildren ( typeof(Transform) ) ;
		var  count = children.Length ;
		for ( ; index < count ; index++ )
		{
			// Only direct children are destroyed; deeper descendants go with them.
			if ( ( ( Transform ) children [ index ] ) .parent  ==  this.tr )
			{
				Destroy ( ( ( Transform ) children [ index ] ) .gameObject ) ;
			}
		}

		GameObject instance = (GameObject) GameObject.Instantiate ( Resources.Load ( path ) as GameObject, this.transform.position, this.transform.rotation ) ;
		instance.transform.parent = this.transform;
		ParticleSystem particles ;
		var  particleIndex = 0 ;
		Component [ ] particleSystems = instance.GetComponentsInChildren ( typeof(ParticleSystem), true ) ;
		var  particleCount = particleSystems.Length ;
		for ( ; particleIndex < particleCount ; particleIndex++ )
		{
			particles = (ParticleSystem) particleSystems [ particleIndex ] ;
			// Shrinks every particle system, inactive ones included, to suit the small preview.
			particles.startSize = 0.1F ;
			particles.startLifetime = 0.15F ;
		}
		Misc.setLayers(instance, this.gameObject.layer);
		this.currentObject = instance.transform ;
		this.currentObject.localPosition = Vector3.zero;
		this.currentObject.localScale = Vector3.one;
		UnitMain unit = this.currentObject.GetComponent ( typeof(UnitMain) ) as UnitMain ;
		if ( unit != null )
		{
			// Units scale the holder by 30 and buildings by 10. Removing the component leaves the
			// instance itself in place.
			this.tr.localScale = Vector3.one * 30f ;
			unit.setupMaterial ( 1 ) ;
			if ( unit.bar != null)
			{
				Destroy ( unit.bar.gameObject ) ;
			}
			Destroy ( unit ) ;
		}
		unit = null ;
		BuildingMain building = this.currentObject.GetComponent ( typeof(BuildingMain) ) as BuildingMain ;
		if ( building != null )
		{
			this.tr.localScale = Vector3.one * 10f ;
			Destroy ( building ) ;
		}
		building = null ;
		instance = null ;
	}
}
