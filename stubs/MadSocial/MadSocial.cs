// Stand-in for the studio's social sign-in layer (namespace Mad: MadSocialInterface and its base
// MadSocial, over Facebook, Google Play Games and Game Center). Sign-in answers signed in as a local
// player; what is sent (achievements, scores, events, shares) is kept in memory in `sent` and
// answered through the callbacks on the next frame. Nothing leaves the machine.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Mad
{
	public delegate void MadSocialCallback(bool success);

	public interface MadSocialInterface
	{
		void initialized(MadSocialCallback callback);
		void login(MadSocialCallback callback);
		void share(string url, MadSocialCallback callback);
		void sendTutorailCompleteEvent(int step);
		void sendLevelUpEvent(string name, int level);
		void sendPurchaseEvent(float amount, string currency, string productId);
		void showAchievementUi();
		void showLeaderboardUi();
		void sendAchievement(string name, string id, int value, MadSocialCallback callback);
		void sendLeaderboard(string name, string id, int score, MadSocialCallback callback);
	}

	public abstract class MadSocial : MonoBehaviour, MadSocialInterface
	{
		/// <summary>Everything sent, one line each ("achievement ID VALUE", "leaderboard ID SCORE", ...).</summary>
		public readonly List<string> sent = new List<string>();

		public bool signedIn { get; private set; }

		protected virtual void init() { }

		public void initialized(MadSocialCallback callback) { Answer(callback, true); }

		public void login(MadSocialCallback callback)
		{
			signedIn = true;
			Answer(callback, true);
		}

		public void share(string url, MadSocialCallback callback) { Answer(callback, Keep("share " + url)); }

		public void sendTutorailCompleteEvent(int step) { Keep("tutorialComplete " + step); }

		public void sendLevelUpEvent(string name, int level) { Keep("levelUp " + name + " " + level); }

		public void sendPurchaseEvent(float amount, string currency, string productId) { Keep("purchase " + productId + " " + amount + " " + currency); }

		public void showAchievementUi() { Debug.Log(GetType().Name + ": achievements shown"); }

		public void showLeaderboardUi() { Debug.Log(GetType().Name + ": leaderboards shown"); }

		public void sendAchievement(string name, string id, int value, MadSocialCallback callback)
		{
			Answer(callback, Keep("achievement " + id + " " + value));
		}

		public void sendLeaderboard(string name, string id, int score, MadSocialCallback callback)
		{
			Answer(callback, Keep("leaderboard " + id + " " + score));
		}

		/// <summary>Keeps what a signed-in player sends; without sign-in nothing is sent.</summary>
		bool Keep(string line)
		{
			if (!signedIn) return false;
			sent.Add(line);
			return true;
		}

		/// <summary>Answers on the next frame, as the platforms answer after the request returns.</summary>
		void Answer(MadSocialCallback callback, bool success)
		{
			if (callback != null) StartCoroutine(AnswerNextFrame(callback, success));
		}

		static IEnumerator AnswerNextFrame(MadSocialCallback callback, bool success)
		{
			yield return null;
			callback(success);
		}
	}
}
