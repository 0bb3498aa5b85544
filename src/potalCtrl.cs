/*
 * An empty component that resourceLoadMgr.getPrefab adds to the gargoyle prefab.
 */
using UnityEngine;

public class potalCtrl : MonoBehaviour {
}
