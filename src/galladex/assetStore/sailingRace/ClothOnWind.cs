using UnityEngine;

namespace galladex.assetStore.sailingRace
{
	/// <summary>
	/// Pushes the cloth horizontally away from the WindZone's position, with strength windMain *
	/// windPowerMultiplier.
	/// </summary>
	public class ClothOnWind : MonoBehaviour
	{
		private Cloth clothMod;
		private Vector3 TargetWindForce;
		public Vector3 MaxWindForce;
		public Vector3 NegativeWindForce;
		public float WindForceIntervals = 1.0f;
		public WindZone wind;
		
		public float windPowerMultiplier=200;
		
		//Effects only if (useMaxDistConstrain=TRUE)
		//With Max Dist Contraint unchecked, the cloth is more realistic, but the motor boat graphics coloud misbehave
		public bool useMaxDistConstrain=false;
		public float maxDist=4f;
		public int contrainIdx_1=1;
		public int contrainIdx_2=8;

		// Use this for initialization
		void Start()
		{
			clothMod = GetComponent<Cloth>();
			// This overwrites any inspector value with the first WindZone found. If there is none,
			// Update returns immediately.
			wind = GameObject.FindObjectOfType<WindZone>();
		}
		
		
		// Update is called once per frame
		void Update()
		{
			if(!wind)return;
			
			
			
			
			
			if(useMaxDistConstrain)
			{
				// coefficients returns a copy, so the edited array must be assigned back. Both
				// indices must be below the cloth's vertex count.
				ClothSkinningCoefficient[] _coefficients=clothMod.coefficients;
				_coefficients[contrainIdx_1].maxDistance=maxDist;
				_coefficients[contrainIdx_2].maxDistance=maxDist;
				clothMod.coefficients=_coefficients;
			}
			
			
			
			
			
				Vector3 go_windDir=(transform.position -wind.transform.position).normalized;
				// y is zeroed after normalizing, so a tilted direction gives a weaker push. For
				// example, windMain 1 with multiplier 200 and a flat direction gives 200. Equal
				// positions give zero.
				clothMod.externalAcceleration = new Vector3(go_windDir.x,0,go_windDir.z)*wind.windMain*windPowerMultiplier;
				
		}
	}
}
