/*
 * A MonoBehaviour whose Awake and Init methods have empty bodies.
 */
using UnityEngine;
namespace Game.Battles.Scenes
{
	public class SceneInfo : MonoBehaviour
	{
		private void Awake()
		{
			
		}

		public void Init()
		{
			
		}
	}
}
