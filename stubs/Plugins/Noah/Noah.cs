// Stands in for the Noah ad SDK: NoahUnity.Noah. There is no ad service here: each call is logged, and
// each request is answered one frame later, through the scene's NoahHandlerInterface and the given
// callback, with the result Failed (not done). No ID, rewards or offers exist.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NoahUnity
{
	public class Noah
	{
		public enum Orientation
		{
			NONE,
			Portrait,
			Landscape,
			BottomLeft,
			AUTO_ROTATION
		}

		public enum ResultState
		{
			None,
			Succeed,
			Failed,
			Connect,
			InvalidAdsID,
			Conduction,
			Click,
			DidDisapper,
			BannerClosed,
			Success,
			SUCCESS,
			Frequency,
			OutOfCycle,
			NSAServerError
		}

		static Noah sInstance;

		public static Noah Instance
		{
			get
			{
				if (sInstance == null)
				{
					sInstance = new Noah();
				}
				return sInstance;
			}
		}

		/// <summary>
		/// Called by the game's handler with what a widget reports.
		/// </summary>
		public Action<Hashtable> widgetCallback;

		public static ResultState ConvertResultState(int result)
		{
			return Enum.IsDefined(typeof(ResultState), result) ? (ResultState)result : ResultState.None;
		}

		public void SetDebugMode(bool debug)
		{
			Log("SetDebugMode " + debug);
		}

		public void Connect(string consumerKey, string secretKey)
		{
			Connect(consumerKey, secretKey, null);
		}

		public void Connect(string consumerKey, string secretKey, string actionId)
		{
			Log("Connect");
			Answer((h, json) => h.OnConnect(json), null, null);
		}

		public void Commit(string actionId)
		{
			Commit(actionId, null);
		}

		public void Commit(string actionId, Action<Hashtable> callback)
		{
			Log("Commit " + actionId);
			Answer((h, json) => h.OnCommit(json), actionId, callback);
		}

		public void Offer(string userId, Orientation orientation, Action<Hashtable> callback)
		{
			Log("Offer " + orientation);
			Answer((h, json) => h.OnOffer(json), null, callback);
		}

		public void Widget(string userId, Orientation orientation, Action<Hashtable> callback)
		{
			Log("Widget " + orientation);
			Answer(null, null, callback);
		}

		public void Review(Action<Hashtable> callback)
		{
			Log("Review");
			Answer((h, json) => h.OnReview(json), null, callback);
		}

		public void GetRewardView(int offset, int count)
		{
			Log("GetRewardView");
			Answer((h, json) => h.OnRewardView(json), null, null);
		}

		public void WidgetView()
		{
			Log("WidgetView");
		}

		public void CloseBanner()
		{
			Log("CloseBanner");
		}

		public void Suspend()
		{
			Log("Suspend");
		}

		public void Resume()
		{
			Log("Resume");
		}

		public void Close()
		{
			Log("Close");
		}

		// No ID: null, as before the service has given one.
		public string GetNoahID()
		{
			return null;
		}

		public bool IsConnecting()
		{
			return false;
		}

		public bool GetOfferFlag()
		{
			return false;
		}

		public bool GetReviewFlag()
		{
			return false;
		}

		public int GetRewardNum()
		{
			return 0;
		}

		static void Log(string text)
		{
			Debug.Log("[Noah] " + text + ": not done (no ad service)");
		}

		/// <summary>
		/// Next frame, tells the handler (through toHandler) and the callback that the request failed.
		/// </summary>
		static void Answer(Action<NoahHandlerInterface, string> toHandler, string actionId, Action<Hashtable> callback)
		{
			Dictionary<string, object> answer = new Dictionary<string, object>();
			answer["result"] = (int)ResultState.Failed;
			if (actionId != null)
			{
				answer["action_id"] = actionId;
			}
			string json = System.Text.Json.JsonSerializer.Serialize(answer);
			MonoBehaviour handler = null;
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
			{
				if (o is NoahHandlerInterface)
				{
					handler = (MonoBehaviour)o;
					break;
				}
			}
			if (handler == null)
			{
				if (callback != null)
				{
					callback((Hashtable)NewJSON.JsonDecode(json));
				}
				return;
			}
			handler.StartCoroutine(AnswerLater(handler as NoahHandlerInterface, toHandler, json, callback));
		}

		static IEnumerator AnswerLater(NoahHandlerInterface handler, Action<NoahHandlerInterface, string> toHandler, string json, Action<Hashtable> callback)
		{
			yield return null;
			if (toHandler != null)
			{
				toHandler(handler, json);
			}
			if (callback != null)
			{
				callback((Hashtable)NewJSON.JsonDecode(json));
			}
		}
	}
}
