/*
 * Keeps one persistent MonoBehaviour that sends queued requests to the game server one at a time.
 * Each request's Hashtable is serialized to JSON, encrypted into a single "s" form field and
 * posted with a custom user-agent. The reply is decrypted, parsed and checked against registered
 * exception handlers before the request's own callbacks run. A single request is in flight at a
 * time, guarded by isWaitReceive, and cacheInfo keeps the last dispatched one so it can be resent.
 * Handlers registered under server codes or the local keys "TimeUp", "LongTimeNoRequest" and
 * "ConnectError" can resend the request or clear the queue.
 */
using System;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ServerCommunicate : MonoBehaviour
{
	/// <summary>
	/// Receives the decrypted response text, or a short status string when used as an exception
	/// handler.
	/// </summary>
	public delegate void OnReceive(string data);
	private static bool isDestroy = false;
	public class SendInfo
	{
		public string name = string.Empty;
		public string url = string.Empty;
		public Hashtable data;
		/// <summary>
		/// Add and ReSendData remove each delegate before adding it, so no delegate is attached
		/// twice; all attached callbacks run on a successful, unhandled response.
		/// </summary>
		public event OnReceive callback;
		public void Send(string data)
		{
			if (callback != null)
				callback(data);
		}
	}

	/// <summary>
	/// Ties one exception key to an action in code: "ReSend" puts the last request back at the
	/// front of the queue, "ClearSend" empties it, and any other value only runs the callback.
	/// </summary>
	public class ExceptionsInfo
	{
		public string code = string.Empty;
		public OnReceive callback;
	}

	/// <summary>
	/// Endpoint addresses are rebuilt from the base on every read, so a changed override applies to
	/// the next request built.
	/// </summary>
	public static class URL
	{
		public static int environment;
		public static int dlEnvironment;
		public static string folder_ab = string.Empty;
		public static string url_db = string.Empty;
		public static string url_ab = string.Empty;

		//正式機網址
		public static string daldario
		{
			get
			{
				string str = GameSetting.URLServer;
				// A non-empty "URL" entry in PlayerPrefs replaces the configured server base for
				// every endpoint.
				string urlTest = PlayerPrefs.GetString("URL", string.Empty);
				if (!string.IsNullOrEmpty(urlTest))
				{
					str = urlTest;
				}
				return str;
			}
		}

		//註冊
		public static string Register { get { return daldario + "look/register"; } }

		//一般登入
		public static string Login { get { return daldario + "look/login"; } }
		
		//取得分享碼
		public static string InviteCode { get { return daldario + "member/invite_code"; } }

		//撈取member_profile
		public static string MemberProfile { get { return daldario + "member/member_profile"; } }

		//修改密碼
		public static string ChangePW { get { return daldario + "member/change_passwd"; } }

		//daldario註冊
		public static string RegisterDaldario { get { return daldario + "look/register_168"; } }

		//daldario登入
		public static string LoginDaldario { get { return daldario + "look/login_fenvevia"; } }

		//重設密碼
		public static string ResetPW { get { return daldario + "look/reset_passwd"; } }

		//提示密碼
		public static string RemindPW { get { return daldario + "look/remind_passwd"; } }

		//daldario改名
		public static string NickName { get { return daldario + "member/daldario_nickname"; } }

		//skyPlayNow註冊
		public static string SkyPlayNowRegister { get { return daldario + "look/playnow_register"; } }

		//skyPlayNow登入
		public static string SkyPlayNowLogin { get { return daldario + "look/playnow_login"; } }

		//skyPlayNow綁定
		public static string SkyPlayNowBind { get { return daldario + "look/playnow_bind"; } }

		//取得角色資料
		public static string CharacterInfo { get { return daldario + "role/role_info"; } }

		//購買角色
		public static string PurchaseCharacter { get { return daldario + "role/role_available"; } }

		//購買PitCat 結界
		public static string PurchaseShield { get { return daldario + "role/buy_arcane_shield"; } }

		//搜尋好友
		public static string SearchFriend { get { return daldario + "friend/search_friend"; } }

		//請好友
		public static string AskFriend { get { return daldario + "friend/send_ask"; } }

		//同意好友
		public static string AgreeFriend { get { return daldario + "friend/agree_friend_ask"; } }

		//取得推薦好友
		public static string GetRecommendFriend { get { return daldario + "friend/get_recommend"; } }

		//取得好友資料
		public static string FriendProfile { get { return daldario + "friend/profiles"; } }

		//取得好友訊息
		public static string FriendMessage { get { return daldario + "friend/message_list"; } }

		//取得好友列表
		public static string FriendList { get { return daldario + "friend/friend_list"; } }

		//送出緣份餽贈
		public static string DoTask { get { return daldario + "friend/do_task"; } }

		//公告列表
		public static string Announcement { get { return daldario + "announce/announcement_list"; } }

		//取得IAP清單
		public static string IapList { get { return daldario + "transaction/ipa_list"; } }

		//Android購買
		public static string IapBuyAndroid { get { return daldario + "transaction/buy_ipa"; } }

		//iOS購買
		public static string IapBuyiOS { get { return daldario + "transaction/buy_ipa_ios"; } }

		//Ucube購買
		public static string IapBuyFenvevia { get { return daldario + "transaction/buy_iap_pay168"; } }

		//購買道具
		public static string PurchaseProps { get { return daldario + "props/buy_props"; } }

		//購買 封印之道具
		public static string EquipProps { get { return daldario + "props/equip_props"; } }

		//關卡挑戰  Server端用於檢查角色存在
		public static string StageChallenge { get { return daldario + "stage/stage_challenge"; } }

		//關卡結算
		public static string StageSettle { get { return daldario + "stage/stage_settle"; } }

		//角色復活
		public static string RoleRevive { get { return daldario + "member/revive"; } }

		//世界排行榜
		public static string WorldRank { get { return daldario + "stage/stage_world_rank"; } }

		//友人排行榜
		public static string FriendRank { get { return daldario + "stage/stage_friend_rank"; } }

		//個人關卡排行
		public static string StageStar { get { return daldario + "stage/member_stage_rank"; } }

		//關卡Script
		public static string StageScripts { get { return daldario + "stage/scripts"; } }

		//取得任務資訊
		public static string TaskInfo { get { return daldario + "scripts/task"; } }

		//挑戰任務關卡
		public static string TaskChallenge { get { return daldario + "task/challenge"; } }

		//結算任務
		public static string TaskSettle { get { return daldario + "task/settle"; } }

		//任務挑戰次數
		public static string TaskChallengeCount { get { return daldario + "task/daily_challenged"; } }

		//領取任務獎勵
		public static string TaskGetAward { get { return daldario + "task/get_award"; } }

		//取得獎勵清單
		public static string AwardList { get { return daldario + "award/member_award_list"; } }

		//取得獎勵列表
		public static string AwardTable { get { return daldario + "award/award_list"; } }

		//領取獎勵
		public static string GetAward { get { return daldario + "award/get_award"; } }

		//每日登入獎勵
		public static string AwardDaily { get { return daldario + "award/daily_award"; } }

		//每日獎勵列表
		public static string DailyAwardTable { get { return daldario + "award/daily_award_list"; } }

		//特性清單
		public static string TraitList { get { return daldario + "scripts/skill"; } }

		//特性裝備
		public static string TraitEquip { get { return daldario + "role/equip_skills"; } }

		//學習特性
		public static string TraitLearning { get { return daldario + "role/learn_skill"; } }

		//購買特性欄位
		public static string TraitSlotPurchase { get { return daldario + "role/buy_skill_slot"; } }

		//購買特性等級上限
		public static string TraitPointPurchase { get { return daldario + "role/buy_skill_point_lv"; } }

		//指導
		public static string Teach { get { return daldario + "skill/teaching"; } }

		//User換Token
		public static string ChangeToken { get { return daldario + "look/change_token"; } }

		//詢問Token是否有效
		public static string CheckToken { get { return daldario + "look/check_token"; } }

		//特性升級
		public static string SkillUp { get { return daldario + "skill/specail_skill_escalate"; } }

		//工坊
		public static string WeaponHouse { get { return daldario + "weapon/upgrades"; } }

		//製造武器
		public static string WeaponCraft { get { return daldario + "weapon/make_weapon"; } }

		//武器升級
		public static string WeaponUpgrade { get { return daldario + "weapon/upgrade_weapon"; } }

		//武器裝備
		public static string WeaponEquip { get { return daldario + "weapon/equip_weapon"; } }

		//武器Script
		public static string WeaponScript { get { return daldario + "weapon/scripts"; } }

		//裝備合成
		public static string WeaponCompose { get { return daldario + "weapon/compose"; } }

		//強化武器
		public static string WeaponEnhance { get { return daldario + "weapon/enhance"; } }

		//活動類腳本
		public static string EventUpdate { get { return daldario + "event/event_update"; } }

		//遊戲時數條
		public static string GameTime { get { return daldario + "member/play_time"; } }

		//購買體力
		public static string BuyStrength { get { return daldario + "member/power_restore"; } }

		//常數資訊
		public static string GameConst { get { return daldario + "event/gameconst"; } }


		//購買VIP
		public static string VIPPurchase { get { return daldario + "vip/upgrade"; } }

		//領取VIP寶石
		public static string VIPFetchGem { get { return daldario + "vip/bonus_diamond"; } }

		//領取VIP荒野蜘蛛網
		public static string VIPFetchSpiderWeb { get { return daldario + "vip/bonus_spiderweb"; } }

		//FS類活動
		public static string FSActivity { get { return daldario + "activity/overview"; } }

		//兌換禮碼
		public static string Redeem { get { return daldario + "award/redeem_giftcode"; } }

		//遺跡頁面資訊
		public static string MemberRuin { get { return daldario + "ruin/member_ruins"; } }

		//遺跡國度列表
		public static string RuinScript { get { return daldario + "ruin/scripts"; } }

		//進入遺跡關卡
		public static string RuinChallenge { get { return daldario + "ruin/challenge"; } }

		//結算遺跡關卡
		public static string RuinSettle { get { return daldario + "ruin/settle"; } }

		//遺跡道具清單
		public static string RuinInventory { get { return daldario + "ruin/inventory"; } }

		//購買配件道具
		public static string PurchaseAccessory { get { return daldario + "ruin/buy_accessory"; } }

		//武裝配件道具
		public static string EquipAccessory { get { return daldario + "ruin/equip_accessories"; } }

		//購買封印
		public static string PurchaseSeal { get { return daldario + "ruin/buy_seals"; } }

		//購買機率事件選項
		public static string PurchaseIncident { get { return daldario + "ruin/buy_odds"; } }

		//購買角色休息
		public static string PurchaseRoleRest { get { return daldario + "role/rest_reduce"; } }

		//遺跡世界排行
		public static string RuinWorldRank { get { return daldario + "ruin/world_ranks"; } }

		//遺跡友人排行
		public static string RuinFriendRank { get { return daldario + "ruin/friend_ranks"; } }

		//傳單資訊
		public static string LeafletScript { get { return daldario + "award/bundle_scripts"; } }

		//購買傳單
		public static string LeafletPurchase { get { return daldario + "award/buy_bundle_leaflet"; } }

		//掃蕩戰資訊
		public static string AutoFight { get { return daldario + "scripts/autofight"; } }

		//掃蕩戰角色詢問
		public static string AutoFightRole { get { return daldario + "scripts/role"; } }

		//請求掃蕩戰
		public static string StageRaid { get { return daldario + "stage/stage_raid"; } }

		//非法修改數值
		public static string IllegalValue { get { return daldario + "member/unusual_log"; } }
	}

	private static ServerCommunicate self;

	public string UserAgent
	{
		get
		{
			if (string.IsNullOrEmpty(_userAgent))
			{
				// Built once and cached in the form "GameID/Version (OS; language; device model)",
				// from GameSetting and SystemInfo.
				_userAgent = string.Format("{4}/{0} ({1}; {2}; {3})",
					GameSetting.Version, SystemInfo.operatingSystem,
					GameSetting.LanguageTypeToString(), SystemInfo.deviceModel, GameSetting.GameID);
			}
			return _userAgent;
		}
	}
	private List<SendInfo> listSend = new List<SendInfo>();
	/// <summary>
	/// Keyed by server response code or local key; AddException keeps the first registration for
	/// each key.
	/// </summary>
	private Dictionary<string, ExceptionsInfo> exceptions = new Dictionary<string, ExceptionsInfo>();
	private string _userAgent = string.Empty;

	public static ServerCommunicate instance
	{
		get
		{
			// Once the object has been destroyed the static flag stays set, so later static calls
			// return early instead of creating a new object.
			if (isDestroy)
				return null;
			if (self == null)
			{
				// Created lazily on first use; Awake keeps it alive across scene loads.
				GameObject go = new GameObject("Communicate#");
				self = go.AddComponent<ServerCommunicate>();
			}
			return self;
		}
	}


	/// <summary>
	/// The most recently dispatched request. It is kept after leaving the queue so that "ReSend"
	/// and ReSendData can queue it again, and HaveSend reports whether it is set.
	/// </summary>
	private SendInfo cacheInfo;
	/// <summary>
	/// 等待Server回應中
	/// </summary>
	private bool isWaitReceive = false;
	private bool isTimeUp = false;
	/// <summary>
	/// 連上後超過10秒沒有回應
	/// </summary>
	private bool isLongTimeNoRequest = false;
	/// <summary>
	/// The last parsed response, overwritten each time CheckException runs.
	/// </summary>
	public JsonData json;
	private void OnDestroy()
	{
		isDestroy = true;
	}
	private void ClearSend()
	{
		listSend.Clear();
		cacheInfo = null;
	}
	private bool CheckException(string data)
	{
		json = JsonMapper.ToObject(data);
		if (json["data"].GetJsonType() == JsonType.Object)
		{
			var temp = (IDictionary)json["data"];
			// A new token in any response is copied into every queued request and the cached one
			// that already carry a "token" key, so later and resent requests use it.
			if (temp.Contains("token"))
			{
				for (int i = 0; i < listSend.Count; i++)
				{
					if (listSend[i].data.ContainsKey("token"))
					{
						listSend[i].data["token"] = json["data"]["token"].ToString();
					}
				}
				if (cacheInfo != null && cacheInfo.data.ContainsKey("token"))
				{
					cacheInfo.data["token"] = json["data"]["token"].ToString();
				}
			}
		}
		// The response code itself is the lookup key: a response with code 5 runs the handler
		// registered under "5". True means a handler took the response and the request's normal
		// callbacks are skipped.
		return ExceptionCall(json["code"].ToString(), "code : " + json["code"].ToString());
	}

	private bool ExceptionCall(string exception, string sendStr)
	{
		// Dictionary keys are unique, so at most one handler runs.
		foreach (KeyValuePair<string, ExceptionsInfo> kv in exceptions)
		{
			if (kv.Key.Equals(exception))
			{
				switch (kv.Value.code)
				{
					case "ReSend":
						if (cacheInfo != null)
						{
							// Only requeues the request. Nothing is sent until SendImmediately,
							// ReSendData or CreateCommunicate with immediately set starts the
							// queue again.
							listSend.Insert(0, cacheInfo);
						}
						break;
					case "ClearSend":
						ClearSend();
						break;
				}
				kv.Value.callback(sendStr);
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 依照排序加入，可呼叫多次
	/// </summary>
	/// <param name="index"></param>
	/// <param name="name"></param>
	/// <param name="url"></param>
	/// <param name="data"></param>
	/// <param name="callback"></param>
	/// <returns></returns>
	private SendInfo Add(int index, string name, string url, Hashtable data, params OnReceive[] callback)
	{
		SendInfo sendInfo = new SendInfo();
		sendInfo.url = url;
		sendInfo.data = data;
		for (int i = 0; i < callback.Length; i++)
		{
			if (callback[i] == null)
			{
				continue;
			}
			// Removing before adding keeps a delegate that is passed twice, or is already
			// attached, from running twice.
			sendInfo.callback -= callback[i];
			sendInfo.callback += callback[i];
		}
		sendInfo.name = name;

		// A non-negative index inserts at that position and must not exceed the queue length; -1
		// appends.
		if (index >= 0)
		{
			listSend.Insert(index, sendInfo);
		}
		else
		{
			listSend.Add(sendInfo);
		}
		return sendInfo;
	}
	private void StartSend()
	{
		// Does nothing while a reply is awaited; the queue moves on after the next successful
		// response instead.
		if (listSend.Count > 0 && !isWaitReceive)
		{
			// The coroutine runs up to its first yield inside this call, so isWaitReceive is
			// already true when this returns.
			StartCoroutine("SendData", new object[] { listSend[0] });
			cacheInfo = listSend[0];
			listSend.RemoveAt(0);
		}
		else if (listSend.Count == 0)
		{
			// An empty queue clears the cached request, so HaveSend turns false after the last
			// successful response.
			cacheInfo = null;
		}
	}

	private IEnumerator WaitCheck(object[] parms)
	{
        // parms[0] holds the request name, which is not used here; parms[1] holds the wait in
        // seconds.
        float time = (float)parms[1];
		yield return new WaitForSeconds(time);
		// Stops the SendData coroutines started by name on this object and frees the queue for a
		// later send.
		StopCoroutine("SendData");
		isWaitReceive = false;
		ExceptionCall("TimeUp", "Connect Time up");
	}
	private IEnumerator LongTimeNoRequestNotice(object[] parms)
	{
        float time = (float)parms[1];
		yield return new WaitForSeconds(time);
		// Records that the notice was raised, so SendData can send the matching "cancel" when the
		// reply arrives.
		isLongTimeNoRequest = true;
		ExceptionCall("LongTimeNoRequest", "Connect long time");
	}
	private IEnumerator SendData(object[] parms)
	{
        SendInfo info = (SendInfo)parms[0];
		WWWForm form = new WWWForm();
		Hashtable data = ClientDataTransformToServer(info.data);
		foreach (DictionaryEntry entry in data)
		{
			form.AddField(entry.Key.ToString(), entry.Value.ToString());
		}
		// Field "a" holds the millisecond part of the current time, from 0 to 999.
		form.AddField("a", DateTime.Now.Millisecond);
		// Two timers run for each request: a notice after 10 seconds and a hard timeout after 120
		// seconds.
		StartCoroutine("LongTimeNoRequestNotice", new object[] { info.name, 10f });
		StartCoroutine("WaitCheck", new object[] { info.name, 120f });
		isWaitReceive = true;
		Hashtable headers = form.headers;
		headers["user-agent"] = UserAgent;

		// Passing form data makes this a POST.
		WWW www = new WWW(info.url, form.data, headers);
		yield return www;
		StopCoroutine("LongTimeNoRequestNotice");
		StopCoroutine("WaitCheck");
		// The "LongTimeNoRequest" handler first gets "Connect long time" and then "cancel" here,
		// so its argument tells the start of a long wait from its end.
		if (isLongTimeNoRequest)
		{
			isLongTimeNoRequest = false;
			ExceptionCall("LongTimeNoRequest", "cancel");
		}
		isWaitReceive = false;

		if (www.error == null)
		{
			string strReceive = ServerDataTransformToClient(www.text);

			// When a handler takes the response, the queue is not advanced and cacheInfo still
			// holds this request.
			if (!CheckException(strReceive))
			{
				// The next request is dispatched before this one's callbacks run, so a callback
				// sees cacheInfo already set to the next request, or to null if there is none.
				StartSend();
				info.Send(strReceive);
			}
		}
		else
		{
			Debug.LogWarning(this.gameObject.name + info.name + " ServerCommunicate Warning - " + www.error + "\nurl = " + www.url);
			// The failed request stays in cacheInfo and the queue stays paused until something
			// restarts it, such as ReSendData.
			ExceptionCall("ConnectError", "network");
		}
	}


	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);

	}

	/// <summary>
	/// 加入例外處理
	/// </summary>
	/// <param name="exceptionCode"></param>
	/// <returns></returns>
	public static void AddException(string code, string exceptionCode, OnReceive callback)
	{
		if (instance == null)
		{
			return;
		}
		// code is the key looked up from responses or local events; exceptionCode is the action,
		// such as "ReSend" or "ClearSend".
		if (instance.exceptions.ContainsKey(code))
		{
			Debug.LogWarning("*ServerCommunicate AddException warning - same exception code : " + code);
		}
		else if (exceptionCode == null || callback == null)
		{
			Debug.LogWarning("*ServerCommunicate AddException warning - exceptionCode &  callback can not be null");
		}
		else
		{
			ExceptionsInfo info = new ExceptionsInfo();
			info.code = exceptionCode;
			info.callback = callback;
			instance.exceptions.Add(code, info);
		}

	}

	/// <summary>
	/// 加入處理隊列，可呼叫多次
	/// </summary>
	/// <param name="type"></param>
	/// <param name="data"></param>
	/// <returns></returns>
	public static SendInfo CreateCommunicate(string name, string type, Hashtable data, params OnReceive[] callback)
	{
		// Appends to the end of the queue and tries to send at once.
		return CreateCommunicate(name, type, data, true, callback);
	}
	/// <summary>
	/// 加入處理隊列，可呼叫多次
	/// </summary>
	/// <param name="type"></param>
	/// <param name="data"></param>
	/// <param name="immediately">建立完是否馬上發送 發送中或此已發送此參數無意義，將被丟棄，直接依照序發送下一個</param>
	/// <returns></returns>
	public static SendInfo CreateCommunicate(string name, string type, Hashtable data, bool immediately, params OnReceive[] callback)
	{
		return CreateCommunicate(-1, name, type, data, immediately, callback);
	}
	/// <summary>
	/// 加入處理隊列，可呼叫多次
	/// </summary>
	/// <param name="index">改變預設隊列狀態</param>
	/// <param name="type"></param>
	/// <param name="data"></param>
	/// <param name="immediately">建立完是否馬上發送</param>
	/// <returns></returns>
	public static SendInfo CreateCommunicate(int index, string name, string type, Hashtable data, bool immediately, params OnReceive[] callback)
	{
		if (instance == null)
		{
			return null;
		}
		SendInfo sendInfo = instance.Add(index, name, type, data, callback);
		// Sending at once has no effect while a reply is awaited; the new entry waits its turn.
		if (immediately)
		{
			SendImmediately();
		}
		return sendInfo;
	}

	/// <summary>
	/// 當有尚未發送的命令
	/// </summary>
	/// <returns></returns>
	public static bool HaveSend()
	{
		if (instance == null)
		{
			return false;
		}
		// True from dispatch until the queue empties after a success or ClearSend runs; a failure
		// or a handled exception leaves it set.
		return instance.cacheInfo != null;
	}
	/// <summary>
	/// 將隊列中的訊息清空，有立即處理需求呼叫
	/// </summary>
	public static void ClearSendInfo()
	{
		if (instance == null)
		{
			return;
		}
		// Drops the queued and cached requests; a request already in flight still runs its
		// callbacks when its reply arrives.
		instance.ClearSend();
	}
	/// <summary>
	/// 馬上發送隊列 (除了正在發送中)
	/// </summary>
	public static void SendImmediately()
	{
		if (instance == null)
		{
			return;
		}
		instance.StartSend();
	}

	public static Hashtable ClientDataTransformToServer(Hashtable ht)
	{
		Hashtable sendData = new Hashtable();

		string strKey = "YOUR_3DES_KEY_PLACEHOLDER";
		string strJsonData = JsonMapper.ToJson(ht);
		// Requests are encrypted with the key string set here, while responses are decrypted with
		// the key from ServerStringDefine.ENC_KEY().
		string strCryptData = ServerVerifyTool.Encrypt3DES(strJsonData, strKey);

		sendData.Add("s", strCryptData);

		return sendData;
	}
	public static string ServerDataTransformToClient(string str)
	{
		string strKey = ServerStringDefine.ENC_KEY();
		str = ServerVerifyTool.Decrypt3DES(str, strKey);
		return str.Replace("\0", string.Empty);
	}

	/// <summary>
	/// 將最後發送的指令重新發送一次 寄存指令無效 成功回傳true 失敗或寄存回傳false
	/// </summary>
	/// <returns></returns>
	public static bool ReSendData(params OnReceive[] callback)
	{
		if (instance == null)
		{
			return false;
		}
		// With no cached request nothing is queued and false is returned.
		if (instance.cacheInfo != null)
		{
			SendInfo cacheInfo = instance.cacheInfo;
			if (callback != null)
			{
				for (int i = 0; i < callback.Length; i++)
				{
					cacheInfo.callback -= callback[i];
					cacheInfo.callback += callback[i];
				}
			}
			// The cached request may already be back in the queue after a "ReSend" handler, so it
			// is inserted only if it is missing.
			if (!instance.listSend.Contains(cacheInfo))
			{
				instance.listSend.Insert(0, cacheInfo);
			}
			// If a reply is still awaited this does not send yet, though true is still returned.
			SendImmediately();
			return true;
		}
		return false;
	}
}
