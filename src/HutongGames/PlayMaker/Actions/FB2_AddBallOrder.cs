/*
 * Adds one mark to a row of numbered child objects: the shown count rises by one up to maxCount,
 * each shown child moves into the place of the one before it, the children get textures counting
 * down from the count, and the first child is placed at the ball target.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/Game")]
	[Tooltip("Hit Position Judgment. foul/single/homerun")]
	public class FB2_AddBallOrder : FsmStateAction {
        
		[RequiredField]
		public FsmGameObject gameObject;
        [RequiredField]
        public FsmGameObject ballTarget;
        [RequiredField]
        public FsmInt markCount;
        [RequiredField]
        public FsmInt maxCount;
   
		public override void Reset() {
			gameObject = null;
            ballTarget = null;
            markCount = null;
		}
   
		public override void OnEnter() {

            Transform root = gameObject.Value.transform;
            int _maxCount = maxCount.Value;
            // Clamped at maxCount: with maxCount 5 and markCount already 5 it stays 5, so the last
            // position is simply overwritten.
            int _markCount = markCount.Value + 1;
            if (_markCount > _maxCount)
                _markCount = _maxCount;
            markCount.Value = _markCount;

            Transform[] detailItems = new Transform[_maxCount];
            // Every child's name must be an integer from 0 to maxCount-1; it is used as that
            // child's slot index.
            foreach (Transform t in root)
            {
                int _slot = int.Parse(t.name);
                detailItems[_slot] = t;
            }

            int order = _markCount;
            // Walks from the highest shown slot down, so each slot copies its neighbour's position
            // before that neighbour moves; with count 3, slot 2 takes slot 1's place, then slot 1
            // takes slot 0's.
            while (--order > 0)
            {
                Transform t = detailItems[order];
                Transform previous = detailItems[order - 1];
                t.localPosition = previous.localPosition;
            }
            order = -1;
            while (++order < _markCount)
            {
                detailItems[order].gameObject.SetActive(true);
                // The texture comes from the FSM texture variable named count minus slot: with
                // count 3, slots 0, 1 and 2 get "3", "2" and "1".
                detailItems[order].GetComponent<Renderer>().material.mainTexture = Fsm.Variables.FindFsmTexture((_markCount - order).ToString()).Value;
            }
            Vector3 _target = ballTarget.Value.transform.position;
            // Keeps the first child's own z, so only its x and y follow the target.
            _target.z = detailItems[0].position.z;
            detailItems[0].position = _target;
			Finish ();
		}
	}
}
