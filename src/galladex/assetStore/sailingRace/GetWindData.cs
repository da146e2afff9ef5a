using GallaDexHeliproject;
using UnityEngine;

namespace galladex.assetStore.sailingRace
{
	/// <summary>
	/// Only holds an inspector WindZone reference. Start and Update do nothing.
	/// </summary>
	public class GetWindData : MonoBehaviour
	{
		public WindZone wind;
		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void Update ()
		{

		}
	}
}
