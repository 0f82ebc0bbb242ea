using UnityEngine;

namespace EduUtils.Visual
{
	/// <summary>
	/// Raises ParticleSystemDone once, on the first frame no particle system on its object or its
	/// children is alive.
	/// </summary>
	public class ParticleSystemEvent : MonoBehaviour
	{
		public delegate void ParticlySystemDoneDelegate(ParticleSystemEvent target);

		public event ParticlySystemDoneDelegate ParticleSystemDone;

		bool done;

		void Update()
		{
			if (done)
				return;
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
				if (system.IsAlive())
					return;
			done = true;
			if (ParticleSystemDone != null)
				ParticleSystemDone(this);
			finished();
		}

		protected virtual void finished()
		{
		}
	}

	/// <summary>
	/// A ParticleSystemEvent that destroys its object once the effect is done.
	/// </summary>
	public class ParticleSystemCleaner : ParticleSystemEvent
	{
		protected override void finished()
		{
			Destroy(gameObject);
		}
	}
}
