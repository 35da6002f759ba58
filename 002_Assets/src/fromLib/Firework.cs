/*
 * Plays staggered effects on a set of targets when the chosen trigger fires: enabling, Start, or a
 * window being shown. Each item runs a coroutine on the firework. The coroutine waits for that
 * item's delay, then plays the target's particle system, or tweens the target back from an
 * enlarged, transparent state, or does both, and finally fires the item's sound event. The
 * firework can also freeze game time three seconds after the longest delay. Disabling the firework
 * calls Restore on each item, which undoes a zoom that was cut short during its delay.
 */
using UnityEngine;

using System;
using System.Collections;

public class Firework : MonoBehaviourExt
{
	[Serializable]
	public class Item
	{
		public float				delay = 0;
		public GameObject			target = null;
		public Type					type = Type.ParticleSystem;
		public float				zoomFactor = 2f;

		SFXEvent					sfx = null;
		Firework					parent = null;
		UIWidget					targetWidget = null;
		Vector3						startScale;
		bool						zoomed = false;

		public enum Type
		{
			ParticleSystem,
			Zoom,
			ParticleSystemAndZoom
		};

		public void Play(Firework firework)
		{
			if(target == null)
				return;

			parent = firework;
			targetWidget = target.GetComponent<UIWidget>();
			
			sfx = target.GetComponent<SFXEvent>();
			parent.StartCoroutine(startPlay());
		}

		IEnumerator startPlay()
		{
			startScale = target.transform.localScale;
			var color = Color.white;

			// The zoom types enlarge the target and make it transparent before the delay starts.
			// For example, a scale of 1 with zoomFactor 2 starts at 2 and tweens back to 1 once
			// the delay ends.
			if(type == Type.Zoom || type == Type.ParticleSystemAndZoom)
			{
				target.transform.localScale = startScale * zoomFactor;
				zoomed = true;

				if(targetWidget != null)
				{
					color = targetWidget.color;
					color.a = 0f;
					targetWidget.color = color;
				}
			}

			var time = 0f;
			// The delay is counted with scaled Time.deltaTime, so it runs slower or faster with
			// the time scale. Each yield waits one frame.
			while(time < delay)
			{
				time += Time.deltaTime;
				// If the firework's object is inactive, the zoom is undone and the item ends
				// without playing.
				if(!parent.gameObject.activeSelf)
				{
					if(type == Type.Zoom || type == Type.ParticleSystemAndZoom)
					{
						target.transform.localScale = startScale;

						if(targetWidget != null)
						{
							color.a = 1f;
							targetWidget.color = color;
						}
					}
					yield break;
				}

				yield return false;
			}
			// Clearing zoomed here stops Restore from snapping back a target whose scale and
			// colour tweens have already taken over.
			zoomed = false;

			if(type == Type.ParticleSystem || type == Type.ParticleSystemAndZoom)
			{
				if(target.particleSystem != null)
				{
					target.particleSystem.Play();
				}
			}

			if(type == Type.Zoom || type == Type.ParticleSystemAndZoom)
			{
				if(targetWidget != null)
				{
					// Alpha is reset to 0 here, then tweened to 1 over half a second together with
					// the scale.
					color = targetWidget.color;
					color.a = 0f;
					targetWidget.color = color;

					color.a = 1f;
					TweenColor.Begin(target, 0.5f, color);
				}
				TweenScale.Begin(target, 0.5f, startScale);
			}

			if(sfx != null)
			{
				sfx.OnManual();
			}
		}

		// the firework was disabled during the delay, which stops startPlay: the target gets its size and colour back
		public void Restore()
		{
			if(!zoomed)
				return;

			zoomed = false;
			target.transform.localScale = startScale;
			if(targetWidget != null)
			{
				var color = targetWidget.color;
				color.a = 1f;
				targetWidget.color = color;
			}
		}
	}
	
	public enum Event
	{
		OnEnable,
		OnStart,
		OnWindowShow
	}

	public Event		onEvent = Event.OnEnable;
	public bool			pauseGameAfterAll = false;
	[SerializeField]
	public Item[]		items = null;

	void init()
	{
		if(items != null)
		{
			// Tracks the largest delay. Because it starts at 0, negative delays count as 0.
			var maxTime = 0f;
			foreach(var item in items)
			{
				if(item.delay > maxTime)
				{
					maxTime = item.delay;
				}

				item.Play(this);
			}

			if(pauseGameAfterAll)
			{
				StartCoroutine(pauseGame(maxTime));
			}
		}
	}

	IEnumerator pauseGame(float time)
	{
		// Scaled-time wait. With delays of 0.5 and 1.2, time freezes 4.2 seconds after init.
		yield return new WaitForSeconds(time + 3f);
		Time.timeScale = 0f;
	}

	public void OnShow(WindowExt win)
	{
		if(onEvent == Event.OnWindowShow)
		{
			init();
		}
	}

	/// <summary>
	/// Runs on every enable, so the items replay each time the object is shown again.
	/// </summary>
	public void OnEnable()
	{
		if(onEvent == Event.OnEnable)
		{
			init();
		}
	}

	public void Start()
	{
		if(onEvent == Event.OnStart)
		{
			init();
		}
	}

	public void OnDisable()
	{
		if(items != null)
		{
			foreach(var item in items)
			{
				item.Restore();
			}
		}
	}
}
