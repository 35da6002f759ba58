/*
 * On Do, the scene's single instance destroys the stone object, rewires each from path point so it
 * leads only to its to point, then fires the neutral bot trigger.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;
using Boo.Lang;

[Serializable]
public class LastMapTrigger : MonoBehaviourExt
{
	public GameObject metaballStone;

	public NeutralBotTrigger trigger;

	public LastMapTrigger.PathPointLink[] linkPathPoints;

	[NonSerialized]
	private static LastMapTrigger instance;

	public LastMapTrigger()
	{
	}

	public override void Awake()
	{
		LastMapTrigger.instance = this;
	}

	public static void Do()
	{
		// Relies on Awake having stored an instance; with none, this call throws.
		LastMapTrigger.instance.DoInternal();
	}

	private void DoInternal()
	{
		UnityEngine.Object.Destroy(this.metaballStone);
		LastMapTrigger.PathPointLink[] links = this.linkPathPoints;
		for (int i = 0; i < links.Length; i++)
		{
			LastMapTrigger.PathPointLink pathPointLink = links[i];
			pathPointLink.Link();
		}
		this.trigger.OnTrigger();
	}

	[Serializable]
	public class PathPointLink
	{
		public PathPoint from;

		public PathPoint to;

		public PathPointLink()
		{
		}

		public virtual void Link()
		{
			// Replaces the whole nextPoint array with a single target and sets both size counters
			// to 1.
			this.from.nextPoint = new UnityEngine.Transform[1] { this.to.transform };
			this.from.prevPointSize = 1;
			this.from.nextPointSize = 1;
		}
	}
}
