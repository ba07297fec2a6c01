/*
 * Holds inspector-assigned references for a loaded stage: the camera, the object, dynamic and UI
 * roots, and the canvas. Init sets its back-link to the owning SceneBase.
 */
using UnityEngine;
using Game.Battles.Datas;
using Game.Battles.Scenes;
using Game.Data;

namespace Game
{
	public class SceneRoot : MonoBehaviour
	{

		[SerializeField]
		public Camera mainCamera;

		[SerializeField]
		public Transform objectRoot;

		[SerializeField]
		public Transform dynamicRoot;

		[SerializeField]
		public Transform uiRoot;

		[SerializeField]
		public Canvas uiCanvas;

		[SerializeField]
		public GameObject bowPC;

		[SerializeField]
		public SceneBase scene;


		public void Init(SceneBase _scene)
		{
			scene = _scene;
		}

	}
}
