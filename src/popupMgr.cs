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

	/// <summary>The names of the open popups in opening order; the last is on top. A popup adds its
	/// name when it opens and removes it when it is destroyed (noticePopup, nickNameCreateCheck).</summary>
	public List<string> popoupNameList = new List<string>();

	void Awake(){
		_instance = this;
	}
}
