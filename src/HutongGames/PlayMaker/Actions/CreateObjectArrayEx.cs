/*
 * Spawns an optional title row followed by a grid of item copies under a parent, laying the items
 * out in rows of maxLine. The start slot is given as one flat index, which is split into a row and
 * a column, and every placement is a local offset from the spawn position. Item names come from
 * the keys or values of a JSON node, or else from their running index.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.GameObject)]
	[Tooltip("Creates a Game Object, usually from a Prefab.")]

	public class CreateObjectArrayEx : FsmStateAction
	{
		[RequiredField]
		[Tooltip("GameObject to create. Usually a Prefab.")]
		public FsmGameObject gameObject;
		
		[Tooltip("Optional Spawn Point.")]
		public FsmGameObject spawnPoint;
		public FsmGameObject titleObject;
		
		[Tooltip("Position. If a Spawn Point is defined, this is used as a local offset from the Spawn Point position.")]
		public FsmVector3 position;
		
		[Tooltip("Rotation. NOTE: Overrides the rotation of the Spawn Point.")]
		public FsmVector3 rotation;

		/// <summary>
		/// Number of items to spawn; a count of zero still creates the title.
		/// </summary>
		public FsmInt createCount;

		/// <summary>
		/// Items per row; zero puts every item in one row.
		/// </summary>
		public FsmInt maxLine;
		public FsmGameObject parent;
		public FsmVector3 lineOffset;
		public FsmVector3 localOffset;
		public FsmInt startPos;
		public FsmString nameMatchKeyJS;


		public CreateObjectArrayEx(){}

		public override void Reset()
		{
			createCount = 1;
			maxLine = 1;

			gameObject = null;
			spawnPoint = null;
			parent = null;

			nameMatchKeyJS = null;

			position = new FsmVector3 { UseVariable = true };
			rotation = new FsmVector3 { UseVariable = true };
			startPos = 0;
			localOffset = Vector3.zero;
			lineOffset = Vector3.zero;
		}

		public override void OnEnter()
		{
			GameObject itemPrefab = gameObject.Value;
			if( itemPrefab == null )
			{
				return;
			}
			GameObject titlePrefab = titleObject.Value;



			Vector3 pos = Vector3.zero;
			Vector3 rot = Vector3.up;
			if( spawnPoint.Value != null )
			{
				pos = spawnPoint.Value.transform.localPosition;
				if( !position.IsNone ) pos += position.Value;
				rot = rotation.IsNone ? spawnPoint.Value.transform.eulerAngles : rotation.Value ;
			}
			else
			{
				if( !position.IsNone ) pos = position.Value;
				if( !rotation.IsNone ) rot = rotation.Value;
			}
			Transform parentTransform = parent == null || parent.Value == null ? null : parent.Value.transform;


			var node = JsonPlaymaker.GetJsonFromKey(nameMatchKeyJS.Value,Fsm);
			var json = node as DMSimpleJSON.JSONClass;
			var in_createCount = createCount.Value;
			int _maxLine  = maxLine.Value==0?Mathf.Max(in_createCount,1):maxLine.Value;
			int count=0;
			// Example: startPos 5 with maxLine 3 gives row 1 and column 2, so the title lands at 2
			// line offsets plus 2 local offsets from its prefab position.
			int line = startPos.Value/ _maxLine;
			int offsetline = startPos.Value % _maxLine;
			Vector3 loff = lineOffset.Value * line;
			Vector3 off =  loff+localOffset.Value * offsetline;
			
			if( titlePrefab != null )
			{
				// The title, when given, is created from titleObject before the zero-count check below.
				Transform t = DMScene.InstantiateOnScene( titlePrefab, titlePrefab.transform.localPosition
				                                         ,Quaternion.Euler( titlePrefab.transform.eulerAngles) ).transform;

				t.parent = parentTransform;
				t.localPosition = titlePrefab.transform.localPosition + off + loff;
				t.localScale=titlePrefab.transform.localScale;
				t.name = titlePrefab.name;
			}
			// Items start one line below the title row, from the start column.
			loff += lineOffset.Value;
			off = loff+localOffset.Value * offsetline;
			if(in_createCount==0){
				Finish();
				return;
			}
			while(count<in_createCount){
					// Runs i from offsetline up to maxLine-1, so only the first row starts partway
					// along; later rows reset offsetline to 0.
					for(int i=offsetline-1;++i<_maxLine;){
						Transform t = DMScene.InstantiateOnScene( itemPrefab, pos, Quaternion.Euler(rot) ).transform;
						t.parent = parentTransform;
						t.localPosition = pos + off;
						t.localScale=itemPrefab.transform.localScale;
						// A JSON object names each item by its key at that index and an array by
						// its value; without a node the index is used.
						if( node !=null) t.name = json != null ? json.GetKey(count):node[count].Value;
						else t.name = count.ToString();
						if(++count>=in_createCount) break;
						off +=localOffset.Value;
					}
				offsetline=0;
				loff+=lineOffset.Value; off=loff;

			}


			
			Finish();
		}
	}
	


}
