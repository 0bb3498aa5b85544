/*
 * Instantiates a prefab found by path, then places it under the optional parent with a local
 * position, rotation and scale. It also plays the instance's particles and stores it in
 * storeObject. Paths containing /Resources/ load through Resources.Load, with the folder prefix
 * and extension stripped; other paths go through FB2Resources.assetMng. Any transform part left
 * unset keeps the value the instance already has.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Creates a Game Object, usually from a Prefab.")]
	public class LoadAssetObjectEx : FsmStateAction
	{
		[RequiredField]
		public FsmString path;
		public FsmGameObject parent;
		public FsmVector3 position;
		public FsmVector3 rotation;
		public FsmVector3 scale;
		public FsmBool checkNullLoad;
		public FsmBool dontDestroyOnLoad;
		public FsmBool destroyOnLoad;
		[UIHint(UIHint.Variable)]
		[Tooltip("Optionally store the created object.")]
		public FsmGameObject storeObject;

		public override void Reset()
		{
			path = "Assets/name.prefab";
			position = new FsmVector3 { UseVariable = true };
			rotation = new FsmVector3 { UseVariable = true };
			scale = new FsmVector3 { UseVariable = true };
			storeObject = null;
			// Unlike LoadAssetObject, the null check defaults to on, so a storeObject that already
			// holds an object skips loading.
			checkNullLoad = true;
			dontDestroyOnLoad = false;
			destroyOnLoad = false;
		}

		Vector3 GetSpawnPoint(Transform src)
		{
			if ( position.IsNone )
			{
				return src.localPosition;
			}
			else
			{
				return position.Value;	
			}
		}

		Quaternion GetSpawnAngle(Transform src)
		{
			if ( rotation.IsNone )
			{
				return src.localRotation;
			}
			else
			{
				return Quaternion.Euler(rotation.Value);	
			}
		}

		Vector3 GetSpawnScale(Transform src)
		{
			if ( scale.IsNone )
			{
				return src.localScale;
			}
			else
			{
				return scale.Value;	
			}
		}

		public override void OnEnter()
		{
			if (checkNullLoad.Value && storeObject.Value != null)
			{
				Finish();
				return;
			}

			string strPath = path.Value;
			GameObject obj;
			if (strPath.Contains("/Resources/") == true)
			{
				string strLoadPath = strPath.Substring(strPath.IndexOf("/Resources/") + "/Resources/".Length);

				int lastDot = strLoadPath.LastIndexOf('.');
				strLoadPath = lastDot == -1 ? strLoadPath : strLoadPath.Substring(0, lastDot);

				obj = Resources.Load<GameObject>(strLoadPath);
				if (obj == null)
				{
					Finish();
					return;
				}
				obj = DMScene.InstantiateOnScene(obj);
				obj.name = obj.name;
			}
			else
			{
				DMAssetObject assetObj = FB2Resources.assetMng.LoadAsset<DMAssetObject>(strPath);
				if (assetObj == null)
				{
					Finish();
					return;
				}
				obj = assetObj.Instantiate().gameObject;
			}

			DMResource.instance.PlayParticle(obj);

			// A null parent is passed when none is given. The Get helpers read the instance's own
			// local values before SetChild applies them.
			DMTransform.SetChild(parent.Value == null ? null : parent.Value.transform, obj.transform, GetSpawnPoint(obj.transform), GetSpawnAngle(obj.transform), GetSpawnScale(obj.transform));


			// dontDestroyOnLoad takes precedence over destroyOnLoad.
			if (dontDestroyOnLoad.Value == true)
			{
				DMScene.DontDestroyOnScene(obj);
			}
			else if (destroyOnLoad.Value == true)
			{
				DMScene.AddDestroyOnScene(obj);
			}
			// storeObject is assigned last, after placement and the scene flags.
			storeObject.Value = obj;
			Finish();
		}
	}
}
