/*
 * Edits the three-slot regular line-up array stored under regularString, then finishes. In change
 * mode it writes changeRegularResult into the slot named by selectSlot; otherwise it exchanges two
 * neighbouring slots chosen by changeSlot.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("FB3")]
	[Tooltip("changeRegular setting : FB3 Only Action.")]
	public class changeRegular : FsmStateAction
	{
		[RequiredField]
		public FsmString regularString;
		[RequiredField]
		public FsmInt changeSlot;
		public FsmString selectSlot;
		public FsmString changeRegularResult;

		[RequiredField]
		public FsmBool changeMode;


		public override void Reset()
		{
			regularString = "/DB/user/athlete/regular";
			selectSlot = string.Empty;

			changeRegularResult = string.Empty;

			changeSlot = 0;
			changeMode = true;
		}
		
		public override void OnEnter()
		{
			JSONNode jsonRegular = JsonPlaymaker.GetJsonFromKey(regularString.Value, Fsm);
			JSONArray groupJsonRegular = jsonRegular.AsArray;

			if(changeMode.Value)
			{
				// selectSlot is parsed as an integer. A value outside 0 to 2 ends the action
				// without any change, and text that is not numeric makes int.Parse throw.
				int selectValue = int.Parse( selectSlot.Value );

				if( selectValue > 2 || selectValue < 0 )
				{
					Finish();
					return;
				}

				// 数据替换
				jsonRegular[ selectValue ] = changeRegularResult.Value;
			}
			else
			{
				string temp;
				// A changeSlot other than 1 or 2 leaves the line-up unchanged. The swaps exchange
				// the Value strings of the existing nodes, not the nodes themselves.
				if( changeSlot.Value == 1 )
				{
					// swap 0 and 1 array
					temp = groupJsonRegular[0].Value;
					groupJsonRegular[ 0 ].Value = groupJsonRegular[ 1 ].Value;
					groupJsonRegular[ 1 ].Value = temp;

				}
				else if( changeSlot.Value == 2)
				{
					// swap 1 and 2 array
					temp = groupJsonRegular[ 1 ].Value;
					groupJsonRegular[ 1 ].Value = groupJsonRegular[2].Value;
					groupJsonRegular[ 2 ].Value = temp;
				}
				else
				{

				}
			}
			
			Finish();
		}
	}
}
