/*
 * Unity asset that stores the SDK API key plus per-platform app IDs and reward unit IDs; the
 * sample component reads only the Android values from it.
 */
using UnityEngine;

namespace RalvarenService
{
	public class MobvistaInfo : ScriptableObject
	{

		[SerializeField]
		public string MVSDKApiKey = "YOUR_MVSDK_API_KEY";

		[SerializeField]
		public string MVSDKAppIDForiOS = "YOUR_MVSDK_APP_ID_IOS";

		[SerializeField]
		public string MVSDKAppIDForAndroid = "YOUR_MVSDK_APP_ID_ANDROID";

		[SerializeField]
		public string KRewardUnitIDForiOS = "YOUR_REWARD_UNIT_ID_IOS";

		[SerializeField]
		public string KRewardUnitIDForAndroid = "YOUR_REWARD_UNIT_ID_ANDROID";
	}
}
