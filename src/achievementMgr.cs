using UnityEngine;
using System;

using DMSimpleJSON;

public class achievementMgr : MonoBehaviour {

public int levelCount;
public int pageCount;
public int touchCount;
private JSONNode touchNode;
public string[] level = new string[14] {
"CgkIyNe455cDEAIQAQ",
"CgkIyNe455cDEAIQBQ",
"CgkIyNe455cDEAIQBg",
"CgkIyNe455cDEAIQBw",
"CgkIyNe455cDEAIQCA",
"CgkIyNe455cDEAIQCQ",
"CgkIyNe455cDEAIQCg",
"CgkIyNe455cDEAIQCw",
"CgkIyNe455cDEAIQDA",
"CgkIyNe455cDEAIQDQ",
"CgkIyNe455cDEAIQDg",
"CgkIyNe455cDEAIQDw",
"CgkIyNe455cDEAIQEA",
"CgkIyNe455cDEAIQEQ"
};
public string[] page = new string[14] {
"CgkIyNe455cDEAIQEg",
"CgkIyNe455cDEAIQEw",
"CgkIyNe455cDEAIQFA",
"CgkIyNe455cDEAIQFQ",
"CgkIyNe455cDEAIQFg",
"CgkIyNe455cDEAIQFw",
"CgkIyNe455cDEAIQGA",
"CgkIyNe455cDEAIQGQ",
"CgkIyNe455cDEAIQGg",
"CgkIyNe455cDEAIQGw",
"CgkIyNe455cDEAIQHA",
"CgkIyNe455cDEAIQHQ",
"CgkIyNe455cDEAIQHg",
"CgkIyNe455cDEAIQHw"
};
public string[] touch = new string[11] {
"CgkIyNe455cDEAIQIA",
"CgkIyNe455cDEAIQIQ",
"CgkIyNe455cDEAIQIg",
"CgkIyNe455cDEAIQIw",
"CgkIyNe455cDEAIQJA",
"CgkIyNe455cDEAIQJQ",
"CgkIyNe455cDEAIQJg",
"CgkIyNe455cDEAIQJw",
"CgkIyNe455cDEAIQKA",
"CgkIyNe455cDEAIQKQ",
"CgkIyNe455cDEAIQKg"
};
private static achievementMgr _instance = (achievementMgr) null;

  public static achievementMgr instance {
    get {
      if (achievementMgr._instance == null)
        achievementMgr._instance = new GameObject("achievementMgr", new System.Type[1]{ typeof (achievementMgr) }).GetComponent<achievementMgr>();
      return achievementMgr._instance;
    }
  }

  void Awake() {
    achievementMgr._instance = this;
    this.touchNode = CDTables.rootJson["achievement"]["touch"];
    this.touchCount = this.touchNode.Count;
    this.levelCount = CDTables.rootJson["achievement"]["level"].Count;
    this.pageCount = CDTables.rootJson["achievement"]["page"].Count;
  }

  void Start() {
    DMScene.DontDestroyOnScene((UnityEngine.Object) this.gameObject);
  }

  public void completeCheck() {
    if (!(bool) ((UnityEngine.Object) gameMgr.instance))
      return;
    gameMgr.instance.completeCheck();
  }

  public void levelAchievmentCheck(int level) {
    ++level;
    int index1 = -1;
    string taptap = "level";
    JSONArray asArray = CDTables.rootJson["tables"]["user"]["achievement"]["level"].AsArray;
    JSONNode jsonNode = CDTables.rootJson["achievement"]["level"];
    for (int index2 = 0; index2 < jsonNode.Count; ++index2) {
      if (jsonNode[index2]["value"].AsInt <= level && !asArray[index2]["complete"].AsBool) {
        asArray[index2]["complete"].AsBool = true;
        string taptapId = "level" + jsonNode[index2]["value"].AsInt;
        CDsocial.instance.onSendLevleAchievement(taptapId, index2);
      }
    }
    for (int index2 = 0; index2 < jsonNode.Count; ++index2) {
      if (jsonNode[index2]["value"].AsInt == level && !asArray[index2]["complete"].AsBool) {
        taptap += level;
        index1 = index2;
        break;
      }
    }
    if (index1 < 0)
      return;
    CDsocial.instance.onSendLevleAchievement(taptap, index1);
    CDTables.rootJson["tables"]["user"]["achievement"]["level"][index1]["complete"].AsBool = true;
  }

  public void pageAchievmentCheck(int page) {
    ++page;
    int index1 = -1;
    string taptap = "page";
    JSONNode jsonNode = CDTables.rootJson["achievement"]["page"];
    for (int index2 = 0; index2 < jsonNode.Count; ++index2) {
      if (jsonNode[index2]["value"].AsInt == page) {
        taptap += page;
        index1 = index2;
        break;
      }
    }
    if (index1 < 0)
      return;
    CDsocial.instance.onSendPageAchievement(taptap, index1);
    CDTables.rootJson["tables"]["user"]["achievement"]["page"][index1]["complete"].AsBool = true;
  }

  public void touchAchievmentCheck(int touch) {
    int index1 = -1;
    string taptap = "taptap";
    for (int index2 = 0; index2 < this.touchNode.Count; ++index2) {
      if (this.touchNode[index2]["value"].AsInt == touch) {
        taptap += touch;
        index1 = index2;
        break;
      }
    }
    if (index1 < 0)
      return;
    CDsocial.instance.onSendTouchAchievement(taptap, index1);
    CDTables.rootJson["tables"]["user"]["achievement"]["touch"][index1]["complete"].AsBool = true;
  }
}
