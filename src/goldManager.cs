/*
 * Holds a gold amount too large for an int as a list of three-digit groups, lowest first, so
 * goldList[0] holds the ones to hundreds. setDBLoadGold fills the list from a digit string, and
 * getDBSaveGold writes it back. goldPlus and goldMinus take amounts in the letter-unit form such
 * as "1.5B", carry or borrow between groups, and return the display text from getUserGoldStr.
 * goldPlus with a bare number reads goldList[0], so the list needs at least one group first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;

public class goldManager : MonoBehaviour {

	public static goldManager instance;
	/// <summary>
	/// Index i holds the digits for 1000 to the power i; after a load no entry is above 999.
	/// </summary>
	List<int> goldList = new List<int> ( );
	
	void Awake(){
		instance = this;
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void setDBLoadGold(string goldStr)
	{
		goldList.Clear ();
		
		string gStr = string.Empty;

		int len = goldStr.Length;
		int origin = 0;
		int gold;

		// Cuts three digits at a time from the right: "1234567" gives 567, then 234, then the
		// leftover 1, so the list becomes [567, 234, 1]. An empty string leaves the list empty.
		while (true) {
			origin = len - 3; 
			if (origin < 0)
			{
				origin += 3;
				if ( origin <= 0)
					break;
				else
				{
					gStr = goldStr.Substring(0, origin);
					// int.Parse throws on any non-digit, so the string must hold digits only.
					gold = int.Parse(gStr);
					goldList.Add(gold);
					break;
				}
			}
			
			gStr = goldStr.Substring(origin, 3);
			gold = int.Parse(gStr);	
			goldList.Add(gold);				
			
			len = origin;
			
		}
	}

	public string getDBSaveGold()
	{
		string retStr = "0";
		int count = goldList.Count;
		
		if (count > 0) {
			retStr = string.Empty;
			for (int i = count - 1; i >= 0; i--) {
				// Every group, including the top one, is padded to three digits: [567, 234, 1]
				// gives "001234567", and an empty list gives "0".
				retStr += string.Format ("{0:000}", goldList [i] );
			}
		}
		
		return retStr;
	}
	
	public string getUserGoldStr()
	{
		string resultUserGStr = string.Empty;
		string result = string.Empty;
		
		// count is the top group's index, which picks the unit letter: index 2 gives "C" and index
		// 0 gives "A".
		int count = goldList.Count-1;
		
		if ( count < 0 )
			return resultUserGStr;
		
		// Past Z the letters stack. count 26 gives "AA" and 27 "AB", which getSearchIndex reads
		// back as 26 and 27.
		if (count >= 26)
		{
			int calcValue = count / 26;
			if ( calcValue > 26)
			{
				result += (char)((calcValue % 26) + 'A');
			}
			result += (char)((count / 26 - 1) + 'A');
		}

		result += (char)((count % 26) + 'A');
		
		// Shows the top group and one tenths digit taken from the group below. [567, 234, 1] gives
		// "1.2C", while a lower group of 45 (that is 045) gives "1.0C".
		if (count > 0) 
		{
			
			string resultNum = goldList[count - 1].ToString ();				
			if (goldList [count - 1] >= 100) {
				
				
				resultUserGStr = goldList [count].ToString () + "." + resultNum.Substring (0, 1) + result;
			}  
			else {
				
				resultUserGStr = goldList [count].ToString () + ".0" + result;
			}
		} 
		else {
			resultUserGStr = goldList [count].ToString () + ".0" + result;
		}
		return resultUserGStr;
	}

	
	/// <summary>
	/// Reads the unit letters as a group index: "C" gives 2, "BA" gives 0 + 2 × 26 = 52, and an
	/// empty string gives 0.
	/// </summary>
	int getSearchIndex(string unitStr)
	{
		char unitSubStr;
		int findUnitIndex = 0;
		
		int strLen = unitStr.Length;
		string str;
		if (strLen >= 1) {
			str = unitStr.Substring (strLen - 1, 1);
			
			unitSubStr = char.Parse (str);
			findUnitIndex = unitSubStr - 'A';
		}
		
		if (strLen >= 2) {
			str = unitStr.Substring (strLen - 2, 1);
			
			unitSubStr = char.Parse (str);
			findUnitIndex += (unitSubStr - 'A' + 1) * 26; //AB = 29
		}
		
		if (strLen >= 3) {
			str = unitStr.Substring (strLen - 3, 1);
			
			unitSubStr = char.Parse (str);
			findUnitIndex += (unitSubStr - 'A' + 1) * 26 * 26; //ABC = 1407
		}
		
		return findUnitIndex;
	}
	
	/// <summary>
	/// Carries when the combined two-group value reaches 1,000,000. The millions go into the group
	/// above, which is added if missing, and the call recurses with that group's sum times 1000, so
	/// a carry can climb further.
	/// </summary>
	void goldplusCheck(int resultNum, int index)
	{
		int gold = 0;
		int num = 0;
		if (resultNum >= 1000000) {
			int cal = resultNum / 1000000;
			if (goldList.Count <= index + 1) {
				gold = 0;
			} else {
				gold = goldList [index + 1];
			}
			
			num = cal;

			resultNum = (gold + num);

			goldplusCheck ( resultNum * 1000, index + 1 );
			
			if (goldList.Count <= index + 1) {
				goldList.Add (resultNum % 1000);
				
			} else {
				goldList [index + 1] = resultNum % 1000;
			}
		}
	}

	public string goldPlus(string gold)
	{
		
		// "1.5B" splits into unit "B" and digits "15". Without a point a 0 is appended, so "3B"
		// becomes 30 tenths of the unit.
		string unitStr = Regex.Replace (gold, "[0-9|.| ]", string.Empty);
		string numStr = Regex.Replace (gold, "[A-Z|.| ]", string.Empty);
		
		string getPoint = Regex.Replace (gold, "[0-9|A-Z| ]", string.Empty);
		if (getPoint.Length == 0)
			numStr += "0";
		
		int findUnitIndex = getSearchIndex (unitStr); 
		
		int groupValue = 0;
		int amount = 0;
		if (findUnitIndex == 0) {
			// At index 0 the group is scaled by 1000 so the tenths still line up: "5" is 50
			// tenths, or 5000, which adds 5 to goldList[0].
			groupValue = goldList [findUnitIndex] * 1000;
			amount = int.Parse (numStr) * 100;
			
		} else {

			if ( goldList.Count <= findUnitIndex )
			{
				int count = findUnitIndex - goldList.Count + 1;
				for ( int i = 0;  i < count ; i ++ )
				{
					goldList.Add (0);
				}
			}
			
			groupValue = goldList[findUnitIndex] * 1000 + goldList[findUnitIndex - 1];
			amount = int.Parse (numStr) * 100;
		} 
		
		// Worked case on [567, 234, 1] adding "1.5B": the index is 1 and groupValue is 234 × 1000
		// + 567 = 234567. The amount is 1500 and the result 236067, so group 1 becomes 236 and
		// group 0 becomes 67.
		int resultNum = groupValue + amount;		
		goldplusCheck (resultNum, findUnitIndex);
						
		int upperGroup = resultNum / 1000 % 1000;
		int lowerGroup = resultNum % 1000;
		
		goldList[findUnitIndex] = upperGroup;
		if (findUnitIndex > 0) {
			goldList [findUnitIndex - 1] = lowerGroup;
		}
		
		string userGStr = getUserGoldStr ();
		return userGStr;
	}
	
	/// <summary>
	/// Acts only when resultNum is negative. It returns false when there is no group above to
	/// borrow from, and goldMinus then returns string.Empty.
	/// </summary>
	bool goldMinusCheck(int resultNum, int index, int val)
	{
		int gold = 0;
		int num = 0;
		if (resultNum < 0) {
			
			if ( goldList.Count <= index + 1 )
				return false;

			if ( index == 0 )
			{
				gold = goldList [index + 1] * 1000000 + goldList [index] * 1000;
			}
			else {
				gold = goldList [index + 1] * 1000000 + goldList [index] * 1000 + goldList [index - 1];
			}
			int resultLast = gold - val;
			num = resultLast / 1000;
			resultNum = num;
			
			if ( goldMinusCheck ( resultLast , index + 1 , 1000 ) == false )
				return false;

			if (goldList.Count <= index+1)
				return false;
			
			// Below zero, the group above was empty and has lent 1000 of this group through the step above.
			if (resultLast < 0) {
				num = (resultLast + 1000000) / 1000;
				goldList [index] = num;
			} else {
				goldList [index] = resultNum % 1000;
				
				goldList [index + 1] = goldList [index + 1] - 1;
				// Drops the top group once the borrow empties it.
				if (goldList.Count - 1 == index + 1 && goldList [index + 1] <= 0) {
					goldList.RemoveAt (index + 1);
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Unlike goldPlus, spaces are not stripped here. It returns string.Empty when the amount
	/// cannot be covered: a borrow with no higher group, or a unit above the highest group held.
	/// </summary>
	public string goldMinus(string gold)
	{		
		string unitStr = Regex.Replace (gold, "[0-9|.]", string.Empty);
		string numStr = Regex.Replace (gold, "[A-Z|.]", string.Empty);
		
		string getPoint = Regex.Replace (gold, "[0-9|A-Z]", string.Empty);
		
		if (getPoint.Length == 0) {
			numStr += "0";
		}
		
		int findUnitIndex = getSearchIndex (unitStr);
		if ( goldList.Count <= findUnitIndex )
			return string.Empty;
		
		int groupValue = 0;
		int amount = 0;
		
		if (findUnitIndex == 0) {
			groupValue = goldList [findUnitIndex] * 1000;
			amount = int.Parse (numStr) * 100;
		} else {
			groupValue = goldList [findUnitIndex] * 1000 + goldList [findUnitIndex - 1];
			amount = int.Parse (numStr) * 100;
		}
		
		
		int resultNum = groupValue - amount;

		// Worked borrow on [500, 0, 1] minus "1B": resultNum is 500 - 1000 = -500. goldMinusCheck
		// takes 1 from group 2, which empties and is dropped, and sets group 1 to 999. The lower
		// group then becomes (-500 + 1000) % 1000 = 500, leaving 999,500.
		if ( goldMinusCheck ( resultNum, findUnitIndex , amount ) == false )
			return string.Empty;

		int upperGroup = resultNum / 1000 % 1000;
		int lowerGroup = resultNum % 1000;
		
		// goldMinusCheck has written a borrow's groups from this one up; the group below takes the
		// result's last three digits, and emptied top groups are dropped.
		if (resultNum >= 0) {
			goldList [findUnitIndex] = upperGroup;
		}
		if (findUnitIndex > 0) {
			goldList [findUnitIndex - 1] = (lowerGroup + 1000) % 1000;
		}
		while (goldList.Count > 1 && goldList [goldList.Count - 1] <= 0) {
			goldList.RemoveAt (goldList.Count - 1);
		}
		
		string userGStr = getUserGoldStr ();
		return userGStr;
	}
}
