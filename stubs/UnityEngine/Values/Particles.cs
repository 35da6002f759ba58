// Stand-in for UnityEngine.ParticleSystem (Shuriken), ParticleEmitter and ParticleAnimator (legacy): their settings, whether they play, and how many particles were asked for.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public float lifetime;
			public float startLifetime;
			public float size;
			public Color32 color;
		}

		public Color startColor = Color.white;
		public float startLifetime = 5f;
		public float startSize = 1f;
		public float startSpeed = 5f;
		public bool isPlaying;
		// particles emitted by Emit so far
		public int emitted;

		// like Unity, Play and Stop also reach the particle systems below this one
		public void Play()
		{
			foreach (ParticleSystem ps in GetComponentsInChildren(typeof(ParticleSystem))) ps.isPlaying = true;
		}

		public void Stop()
		{
			foreach (ParticleSystem ps in GetComponentsInChildren(typeof(ParticleSystem))) ps.isPlaying = false;
		}
		public void Emit(int count) { emitted += count; }

		// Unity 4's Component.active (obsolete there): the active state of the GameObject.
		public bool active
		{
			get { return gameObject.activeInHierarchy; }
			set { gameObject.SetActive(value); }
		}
	}

	public class ParticleEmitter : Component
	{
		public float minSize = 0.1f;
		public float maxSize = 0.1f;
	}

	public class ParticleAnimator : Component
	{
		public Color[] colorAnimation = { Color.white, Color.white, Color.white, Color.white, Color.white };
	}
}
