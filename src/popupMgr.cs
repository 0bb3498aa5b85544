using UnityEngine;
using System.Collections.Generic;

public class popupMgr : MonoBehaviour {

	private static popupMgr _instance = null;

	public static popupMgr instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = new GameObject( typeof(popupMgr).ToString(), typeof(popupMgr) ).GetComponent<popupMgr>();
			}
			return _instance;
		}
	}

	/// <summary>The names of the open popups in opening order; the last is on top.</summary>
	public List<string> popoupNameList = new List<string>();

	void Awake(){
		_instance = this;
	}

	// TODO(issue 9): the popups register their names here when they open and leave the list when
	// destroyed.
}
