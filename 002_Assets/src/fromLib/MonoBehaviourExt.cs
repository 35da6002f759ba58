/*
 * Base class for the game's behaviours. It hides Unity's component shortcut properties with
 * versions that look up each component once and keep it. It also declares the usual Unity messages
 * as empty virtual methods for subclasses to override.
 */
using UnityEngine;


public abstract class MonoBehaviourExt : MonoBehaviour
{
	SFXEvent			_sfx = null;
	GameObject			_gameObject = null;
	Transform			_transform = null;
	Camera				_camera = null;
	Animation			_animation = null;
	Renderer			_renderer = null;
	Collider			_collider = null;
	ParticleSystem		_particleSystem = null;

	public SFXEvent sfx
	{
		get
		{
			// The cached field is filled again whenever it compares equal to null. As a result, a
			// missing component is searched for on every access. A destroyed component, which
			// Unity's equality reports as null, is looked up afresh.
			if(this._sfx == null)
			{
				this._sfx = GetComponent<SFXEvent>();
			}
			
			return this._sfx;
		}
	}

	public new GameObject gameObject
	{
		get
		{
			if(this._gameObject == null)
			{
				this._gameObject = base.gameObject;
			}
			
			return this._gameObject;
		}
	}

	public new Transform transform
	{
		get
		{
			if(this._transform == null)
			{
				this._transform = base.transform;
			}
			
			return this._transform;
		}
	}

	public new Camera camera
	{
		get
		{
			if(this._camera == null)
			{
				this._camera = base.camera;
			}

			return this._camera;
		}
	}

	public new Animation animation
	{
		get
		{
			if(this._animation == null)
			{
				this._animation = base.animation;
			}
			
			return this._animation;
		}
	}

	new public Renderer renderer
	{
		get
		{
			if(this._renderer == null)
			{
				this._renderer = base.renderer;
			}
			
			return this._renderer;
		}
	}

	new public Collider collider
	{
		get
		{
			if(this._collider == null)
			{
				this._collider = base.collider;
			}
			
			return this._collider;
		}
	}

	new public ParticleSystem particleSystem
	{
		get
		{
			if(this._particleSystem == null)
			{
				this._particleSystem = base.particleSystem;
			}
			
			return this._particleSystem;
		}
	}

	// Unity messages that subclasses override (the UnityScript-built scripts declare every redefinition `override`);
	// empty here, so calling the base one does nothing.

	public virtual void Awake()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void LateUpdate()
	{
	}

	public virtual void OnEnable()
	{
	}

	public virtual void OnDisable()
	{
	}

	public virtual void Main()
	{
	}

	public virtual void OnDestroy()
	{
	}
}
