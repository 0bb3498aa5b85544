// Stand-in for the studio's Facebook sign-in (Mad.MadFb): the MadSocial stand-in under its own
// singleton object "MadFb".
using UnityEngine;

namespace Mad
{
	public class MadFb : MadSocial
	{
		static MadSocialInterface _instance;

		public static MadSocialInterface instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject container = new GameObject("MadFb");
					_instance = container.AddComponent<MadFb>();
					DontDestroyOnLoad(container);
				}
				return _instance;
			}
		}
	}
}
