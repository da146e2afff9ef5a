using UnityEngine;

namespace galladex.assetStore.sailingRace
{
	/// <summary>
	/// Keeps one particle on the body. Each physics step, the velocity the particle gained is added
	/// to the Rigidbody, then cleared.
	/// </summary>
	[RequireComponent(typeof(ParticleSystem))]
	public class RigidbodyParticleWind : MonoBehaviour
	{
		public Transform obj;
		
		private ParticleSystem particlesSystem;
		private ParticleSystem.Particle[] particles;
		private Rigidbody myRigidbody;
		
		void Start ()
		{
			particlesSystem = gameObject.GetComponent<ParticleSystem>();
			particles = new ParticleSystem.Particle[1];
			
			SetupParticleSystem();
			
			// A Rigidbody is not required by attribute. Without one, FixedUpdate throws.
			myRigidbody = gameObject.GetComponent<Rigidbody>();
		}
		
		void FixedUpdate ()
		{
			//I copy the particle to a local variable
			particlesSystem.GetParticles(particles);
			
			//I take the velocity of the particle
			myRigidbody.velocity += particles[0].velocity;
			
			//I copy the position of the rigitbody to the particle
			particles[0].position = myRigidbody.position;
			
			//I reset the particle velocity
			particles[0].velocity = Vector3.zero;
			
			//I set the particle I've modified and copied as the only particle on the system
			particlesSystem.SetParticles(particles, 1);
			
			
		}
		
		void SetupParticleSystem ()
		{
			// Infinite lifetime and zero speed keep the single particle alive and still.
			// maxParticles = 1 prevents any others.
			particlesSystem.startLifetime = Mathf.Infinity;
			particlesSystem.startSpeed = 0;
			particlesSystem.simulationSpace = ParticleSystemSimulationSpace.World;
			
			particlesSystem.maxParticles = 1;
			particlesSystem.emissionRate = 1;
			
			particlesSystem.Emit(1);
			
			particlesSystem.GetParticles(particles);
			particles[0].position = Vector3.zero;
			particlesSystem.SetParticles(particles, 1);
		}
		
	}
}
