using UnityEngine;
using DMSimpleJSON;

public partial class gameMgr : MonoBehaviour
{
	/// <summary>
	/// Runs the completion check of the current event step (at the start and every 180 s beside
	/// hotTimeCheck). Step N+1 checks the user data eventStepN, as localCurrentTime pairs them:
	/// eventStep1 eventStep0's missions, eventStep2 the costume days, eventStep3 the fellow days,
	/// eventStep4 the supply rewards. A finished step moves the event on.
	/// </summary>
	void checkAllEvent()
	{
		switch (eventMgr.instance.currentEventStep)
		{
		case eventMgr.EEVENTSTEP.eventStep1:
			eventPopupCompleteCheck0();
			break;
		case eventMgr.EEVENTSTEP.eventStep2:
			eventPopupCompleteCheck1();
			break;
		case eventMgr.EEVENTSTEP.eventStep3:
			eventPopupCompleteCheck2();
			break;
		case eventMgr.EEVENTSTEP.eventStep4:
			eventPopupCompleteCheck3();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Refreshes the mission rows of eventPopup0 (panel/&lt;type&gt;, one a mission type) after a reward
	/// is taken: the row's button shows the state of its current step (0 wait, 1 gift, 2 complete), and
	/// complete once every step of the type is taken. Then, on eventStep1, step 0 ends when every type
	/// is done.
	/// </summary>
	void updateEventPopStep0()
	{
		GameObject popupObj = GameObject.Find("eventPopup0");

		if( popupObj != null )
		{
			string path = "/DB/eventInfo/eventStepInfo0".Substring(4);
			JSONNode stepInfo = CDTables.instance.GetData(path);

			path = "/DB/tables/user/eventInfo/eventStep0".Substring(4);
			JSONNode rootData = CDTables.instance.GetData(path);

			for( int i=0; i<=(int)eventMgr.EEVENTSTEP1_TYPE.cfView; i++ )
			{
				string type = ((eventMgr.EEVENTSTEP1_TYPE)i).ToString();

				Transform target = popupObj.transform.FindChild(string.Format("panel/{0}", type));

				if( target == null )
				{
					continue;
				}

				int tblStep = rootData[type]["step"].AsInt;
				int state = (int)eventMgr.EEVENTSTATE.complete;

				if( tblStep < stepInfo[type].Count )
				{
					state = rootData[type]["state"][tblStep].AsInt;
				}

				eventRewardBtnInit( target, state == (int)eventMgr.EEVENTSTATE.wait,
					state == (int)eventMgr.EEVENTSTATE.gift, state == (int)eventMgr.EEVENTSTATE.complete );
			}
		}

		if( eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep1 )
		{
			eventPopupCompleteCheck0();
		}
	}

	/// <summary>
	/// Refreshes the two supply rewards of eventPopup3 (panel/0 mileage, panel/1 cash, as
	/// eventPopStep3Reward numbers them): the amount kept for each and its button by mileageState and
	/// cashState (0 wait, 1 gift, 2 complete), so a taken reward cannot be taken again. When both are
	/// taken the event moves on.
	/// </summary>
	void updateEventPopStep3()
	{
		string path = "/DB/tables/user/eventInfo/eventStep3".Substring(4);
		JSONNode rootData = CDTables.instance.GetData(path);

		int mileageState = rootData["mileageState"].AsInt;
		int cashState = rootData["cashState"].AsInt;

		GameObject popupObj = GameObject.Find("eventPopup3");

		if( popupObj != null )
		{
			Transform mileageTr = popupObj.transform.FindChild("panel/0");
			Transform cashTr = popupObj.transform.FindChild("panel/1");

			if( mileageTr != null )
			{
				gameObjectSetMgr.instance.setGameObjectLabel( mileageTr.FindChild("value"), rootData["mileage"].Value );
				eventRewardBtnInit( mileageTr, mileageState == (int)eventMgr.EEVENTSTATE.wait,
					mileageState == (int)eventMgr.EEVENTSTATE.gift, mileageState == (int)eventMgr.EEVENTSTATE.complete );
			}

			if( cashTr != null )
			{
				gameObjectSetMgr.instance.setGameObjectLabel( cashTr.FindChild("value"), rootData["cash"].Value );
				eventRewardBtnInit( cashTr, cashState == (int)eventMgr.EEVENTSTATE.wait,
					cashState == (int)eventMgr.EEVENTSTATE.gift, cashState == (int)eventMgr.EEVENTSTATE.complete );
			}
		}

		if( mileageState == (int)eventMgr.EEVENTSTATE.complete && cashState == (int)eventMgr.EEVENTSTATE.complete
			&& eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep4 )
		{
			eventMgr.instance.eventStepUp();
		}
	}
}
