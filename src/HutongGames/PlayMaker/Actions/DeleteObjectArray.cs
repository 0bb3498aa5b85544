/*
 * Removes the child at deleteIndex under parent, closes the gap by moving the later children, and
 * then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameObject)]
    public class DeleteObjectArray : FsmStateAction
    {
        [RequiredField]
        public FsmGameObject parent;
        public FsmBool variableObjectSize;
        public FsmInt deleteIndex;
        public override void Reset()
        {
            parent = null;
            deleteIndex = 0;
            variableObjectSize = false;
        }

        public override void OnEnter()
        {
            var r = parent.Value.transform;
            int count = r.childCount;
            int i = -1;
            // An index outside the range of children leaves everything unchanged.
            while (++i < count)
            {
                if (i != deleteIndex.Value) continue;
                var t_delTarget = r.GetChild(i);

                // Example: a deleted child at (0,0) with the next at (0,-100) gives off (0,100),
                // which moves every later child up 100; for the last child off is zero.
                if (variableObjectSize.Value == true)
                {
                    var off = ( i + 1 < count ) ? t_delTarget.localPosition - r.GetChild(i + 1).localPosition : Vector3.zero;
                    int find = i;
                    while (++find < count)
                    {
                        r.GetChild(find).localPosition += off;
                    }
                }
                else
                {
                    int find = count;
                    // Walking backward, each later child takes its predecessor's position before
                    // that one is overwritten.
                    while (--find > i)
                    {
                        r.GetChild(find).localPosition = r.GetChild(find - 1).localPosition;
                    }
                }
                // Unparenting first removes the child from the list at once, since Destroy takes
                // effect later.
                t_delTarget.parent = null;
                Object.Destroy(t_delTarget.gameObject);
                --count;
                --i;
                break;
            }


            Finish();
        }

	}
}
