/*
 * Clones the prefab in gameObject createCount times into a grid of rows that each hold up to
 * maxLine copies, and finishes at once if there is no prefab. With a spawn point, the base
 * position is the spawn point's local position plus position, and the rotation comes from rotation
 * or else the spawn point. Without one, position and rotation are used directly. Each copy goes
 * under the optional parent at base plus a row and column offset, and startPos lets filling begin
 * part way into a row. Copies are named by the keys of a JSON object or by their index.
 */
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	
	[ActionCategory(ActionCategory.GameObject)]
	[Tooltip("Creates a Game Object, usually from a Prefab.")]
	public class CreateObjectArray : FsmStateAction
	{
		[RequiredField]
		[Tooltip("GameObject to create. Usually a Prefab.")]
		public FsmGameObject gameObject;
		
		[Tooltip("Optional Spawn Point.")]
		public FsmGameObject spawnPoint;
		
		[Tooltip("Position. If a Spawn Point is defined, this is used as a local offset from the Spawn Point position.")]
		public FsmVector3 position;
		
		[Tooltip("Rotation. NOTE: Overrides the rotation of the Spawn Point.")]
		public FsmVector3 rotation;


		public FsmInt createCount;
		public FsmInt maxLine;

		public FsmGameObject parent;

		public FsmVector3 lineOffset;
		public FsmVector3 localOffset;

		public FsmInt startPos;

		public FsmString nameMatchKeyJS;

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
			GameObject go = gameObject.Value;
			if (go == null)
			{
				return;
			}
			Vector3 pos = Vector3.zero;
			Vector3 angle = Vector3.up;
			
			// use spawnpoint 
			
			if (spawnPoint.Value != null)
			{
				pos = spawnPoint.Value.transform.localPosition;
				
				if (!position.IsNone)
				{
					pos += position.Value;
				}
				
				angle = (rotation.IsNone) ? spawnPoint.Value.transform.eulerAngles : rotation.Value;
			}
				// use world position	
			else
			{
				if (!position.IsNone)
				{
					pos = position.Value;
				}
				
				if (!rotation.IsNone)
				{
					angle = rotation.Value;
				}
			}
			
			Transform p = (parent == null || parent.Value == null)?null:parent.Value.transform;//SetParent

			JSONNode matchJson = JsonPlaymaker.GetJsonFromKey(nameMatchKeyJS.Value, Fsm);
			JSONClass json = matchJson as JSONClass;

			int count = createCount.Value;
			// A zero count ends the action with nothing created; a negative count falls through,
			// and the outer loop never runs.
			if(count == 0) { Finish(); return; }
			// A maxLine of 0 puts every copy in one row. Because count is non-zero here, perLine
			// is never 0 in the divisions below.
			int perLine = (maxLine.Value == 0)? count: maxLine.Value;

			int startIndex = 0;

			// startPos picks the first cell. With perLine 2 and startPos 3, filling starts at row
			// 1, column 1: one copy there, then full rows of two.
			int lineLocation = startPos.Value / perLine;
			int columnLocation = startPos.Value % perLine;

			Vector3 localLineP = lineOffset.Value * lineLocation;
			Vector3 localP = localLineP + localOffset.Value * columnLocation;

			while (startIndex < count)
			{

				// Only the first row starts at columnLocation; later rows start at column 0 (see
				// the reset below).
				int i = columnLocation - 1;
				while (++i < perLine)
				{
					Transform ins = DMScene.InstantiateOnScene(go, pos, Quaternion.Euler(angle)).transform;
					// The parent is set before localPosition, so pos + localP is read in the
					// parent's space. With no parent the copy sits at the scene root, and the
					// value is in world space.
					ins.parent = p;

					//値はLocal
					ins.localPosition = pos + localP;

					//localScaleは元のの大きさにする。親の影響を受けない。
					ins.localScale = go.transform.localScale;

					if (matchJson != null)
					{
						// When the node is a JSON object, the copy takes the key at its running
						// index. When it is some other node, the copy takes the index as a string.
						ins.name = json!=null?json.GetKey(startIndex): startIndex.ToString();
					}
					else
					{
						ins.name = startIndex.ToString();
					}


					// Stops part way through a row once count copies exist; the outer loop then
					// ends too.
					if(++startIndex >= count) { break; }

					// Steps one column along by localOffset.
					localP += localOffset.Value;
				}

				columnLocation = 0;

				// Moves to the next row by lineOffset and rewinds the column offset to that row's
				// start.
				localLineP += lineOffset.Value;
				localP = localLineP;

			}
			Finish();
		}
	}
}
