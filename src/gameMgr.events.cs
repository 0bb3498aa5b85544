using UnityEngine;
using DMSimpleJSON;

public partial class gameMgr : MonoBehaviour
{
	// TODO(issue 10): re-evaluate the current event step (run by Start and every 180 s beside
	// hotTimeCheck): the completion check of the step's popup for eventMgr.currentEventStep.
	void checkAllEvent()
	{
	}

	// TODO(issue 10): refresh eventPopup0 (the step-1 mission list) after a reward is taken.
	void updateEventPopStep0()
	{
	}

	// TODO(issue 10): refresh eventPopup3 (the cash and mileage reward buttons by their state).
	void updateEventPopStep3()
	{
	}
}
