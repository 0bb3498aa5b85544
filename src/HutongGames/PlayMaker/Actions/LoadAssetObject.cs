/*
 * Instantiates a prefab found by path, stores the instance in storeObject, plays its particles and
 * sets how it behaves across scene loads. Paths containing /Resources/ load through
 * Resources.Load, with the folder prefix and extension removed. Other paths load a DMAssetObject
 * through FB2Resources.assetMng. GetSpawnPoint and GetSpawnAngle combine the optional spawn
 * objects with the offset vectors to place the instance. When checkNullLoad is on and storeObject
 * already holds an object, nothing is loaded.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Creates a Game Object, usually from a Prefab.")]
	public class LoadAssetObject : FsmStateAction
	{
		[RequiredField]
		public FsmString path;
		[Tooltip("Optional Spawn Point.")]
		public FsmGameObject spawnPoint;
		[Tooltip("Position. If a Spawn Point is defined, this is used as a local offset from the Spawn Point position.")]
		public FsmVector3 position;
		[Tooltip("Optional Spawn Rotation.")]
		public FsmGameObject spawnRotation;
		[Tooltip("Rotation. NOTE: Overrides the rotation of the Spawn Point.")]
		public FsmVector3 rotation;
		public FsmBool checkNullLoad;
		public FsmBool dontDestroyOnLoad;
		public FsmBool destroyOnLoad;
		[UIHint(UIHint.Variable)]
		[Tooltip("Optionally store the created object.")]
		public FsmGameObject storeObject;
		
		public override void Reset()
		{
			path = "Assets/name.prefab";
			spawnPoint = null;			
			spawnRotation = null;
			position = new FsmVector3 { UseVariable = true };
			rotation = new FsmVector3 { UseVariable = true };
			storeObject = null;
			checkNullLoad = false;
			dontDestroyOnLoad = false;
			destroyOnLoad = false;
		}

		/// <summary>
		/// Picks the position from four cases. With neither input set, it uses the prefab's own
		/// position. With only position set, that value is used as a world position. With only
		/// spawnPoint set, it uses that object's position. With both set, position is added as an
		/// offset, e.g. a spawn point at (1,0,0) plus (0,2,0) gives (1,2,0).
		/// </summary>
		Vector3 GetSpawnPoint( GameObject src )
		{
			if ( spawnPoint.Value == null && position.IsNone )
			{
				return src.transform.position;
			} 
			
			if ( spawnPoint.Value == null )
			{
				return position.Value;
			} 			
			
			if ( position.IsNone )
			{
				return spawnPoint.Value.transform.position;
			}
			
			return spawnPoint.Value.transform.position + position.Value;
		}
		
		/// <summary>
		/// Uses the same four cases for rotation; with both set, the Euler angles are summed, so a
		/// spawn yaw of 90 plus rotation (0,30,0) gives yaw 120.
		/// </summary>
		Quaternion GetSpawnAngle( GameObject src )
		{
			if ( spawnRotation.Value == null && rotation.IsNone )
			{
				return src.transform.rotation;
			} 
			
			if ( spawnRotation.Value == null )
			{
				return Quaternion.Euler( rotation.Value );
			} 			
			
			if ( rotation.IsNone )
			{
				return spawnRotation.Value.transform.rotation;
			}
			
			return Quaternion.Euler( spawnRotation.Value.transform.eulerAngles + rotation.Value );
		}
		
		public override void OnEnter()
		{	
			if ( checkNullLoad.Value && storeObject.Value != null )
			{
				Finish();
				return;
			}

			string strPath = path.Value;
			if ( strPath.Contains( "/Resources/" ) == true )
			{			
				string strLoadPath = strPath.Substring( strPath.IndexOf("/Resources/") + "/Resources/".Length );
				
				int lastDot = strLoadPath.LastIndexOf( '.' );
				strLoadPath = lastDot == -1 ? strLoadPath : strLoadPath.Substring( 0, lastDot ); 

				GameObject obj = Resources.Load<GameObject>( strLoadPath );
				if ( obj == null )
				{
					Finish();
					return;
				}
				// The placement overload is used only when a spawn point, spawn rotation, position or
				// rotation is given.
				if ( spawnPoint.Value != null || spawnRotation.Value != null || !position.IsNone || !rotation.IsNone )
				{
					storeObject.Value = DMScene.InstantiateOnScene( obj, GetSpawnPoint(obj), GetSpawnAngle(obj) );
				}
				else
				{
					storeObject.Value = DMScene.InstantiateOnScene( obj );
				}
				// Names the instance after the loaded prefab; the asset-manager branch does not
				// rename it.
				storeObject.Value.name = obj.name;
			}
			else
			{		
				DMAssetObject obj = FB2Resources.assetMng.LoadAsset<DMAssetObject>( strPath );
				if ( obj == null )
				{
					Finish();
					return;
				}
				
				if ( spawnPoint.Value != null || spawnRotation.Value != null || !position.IsNone || !rotation.IsNone )
				{
					storeObject.Value = obj.Instantiate( GetSpawnPoint( obj.gameObject ), GetSpawnAngle( obj.gameObject ) ).gameObject;
				}
				else
				{
					storeObject.Value = obj.Instantiate().gameObject;
				}				
			}
			
			// Both branches reach this point with storeObject holding the new instance.
			DMResource.instance.PlayParticle( storeObject.Value );
			// When both flags are set, dontDestroyOnLoad wins and destroyOnLoad is ignored.
			if ( dontDestroyOnLoad.Value == true )
			{
				DMScene.DontDestroyOnScene( storeObject.Value );
			}
			else if ( destroyOnLoad.Value == true )
			{
				DMScene.AddDestroyOnScene( storeObject.Value );
			}
			Finish();
		}
	}
}
