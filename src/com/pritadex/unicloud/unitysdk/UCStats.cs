/*
 * Builds flat string-to-string parameter dictionaries for stats events. The data comes from one
 * lazily created UCStats instance, which holds the shared user and role data and one reusable
 * object per event kind. The Create* methods put the caller's extra entries in the lowest layer,
 * the user and role entries of TrackContent above them, and, where there is one, the event
 * object's entries on top, so on a key clash the higher layer wins. The partner, skill, equipment
 * and game-coin builders fill their object, read it and then reset it, while no builder here
 * resets the purchase-coin object. Partner, Skill and Equipment turn their non-null public fields
 * into one JSON string under a single key.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using MiniJSON;

namespace com.pritadex.unicloud.unitysdk
{
    /// <summary>
    /// 事件資料
    /// </summary>
    public class UCStats
    {
        /// <summary>
        /// Creates every component once; the static properties below return these same objects for
        /// as long as the instance lives, so anything a caller sets on them persists across calls.
        /// </summary>
        protected UCStats()
        {
            trackContent = new UCTrackContent();
            purchaseCoin = new UCTrackContent.PurchaseCoin();
            gameCoin = new UCTrackContent.GameCoin();
            partner = new UCTrackContent.Partner();
            skill = new UCTrackContent.Skill();
            equipment = new UCTrackContent.Equipment();
        }

        /// <summary>
        /// Null until Init or the first access of any static property; once created it is not
        /// replaced anywhere in this class.
        /// </summary>
        private static UCStats instance = null;

        /// <summary>
        /// 取出instance，若為null則自動建立
        /// </summary>
        private static UCStats Instance
        {
            get
            {
                // The first read of TrackContent, PurchaseCoin or any other static property,
                // including through any Create* method, builds the instance, so calling Init
                // beforehand is optional.
                if (instance == null)
                {
                    instance = new UCStats();
                }
                return instance;
            }
        }

        /// <summary>
        /// Stats初始化(只有在主動需要初始化資料時呼叫)
        /// </summary>
        public static void Init()
        {
            // Same check as the Instance getter, so a second Init keeps the existing instance and
            // all data set on it instead of clearing it.
            if (instance == null)
            {
                instance = new UCStats();
            }
        }

        /// <summary>
        /// Holds the user and role data that every builder below places in its output; callers fill
        /// it through TrackContent.user and TrackContent.role.
        /// </summary>
        private UCTrackContent trackContent;
        /// <summary>
        /// stats紀錄基本資料
        /// </summary>
        public static UCTrackContent TrackContent { get { return Instance.trackContent; } }

        /// <summary>
        /// No method in this class resets this object, so fields set by the long
        /// CreatePaymentParameter overload remain and reappear in later payment dictionaries.
        /// </summary>
        private UCTrackContent.PurchaseCoin purchaseCoin;
        /// <summary>
        /// purchase coin基本資料
        /// </summary>
        public static UCTrackContent.PurchaseCoin PurchaseCoin { get { return Instance.purchaseCoin; } }

        /// <summary>
        /// A fresh GameCoin starts with null strings and an amount of 0; after the first
        /// CreateGameCoinParameter call it holds the values of GameCoin.Reset instead.
        /// </summary>
        private UCTrackContent.GameCoin gameCoin;
        /// <summary>
        /// game coin基本資料
        /// </summary>
        public static UCTrackContent.GameCoin GameCoin { get { return Instance.gameCoin; } }

        /// <summary>
        /// Partner, skill and equipment objects are filled, read and reset inside each builder
        /// call, so between calls they hold their reset values unless a caller edits them through
        /// the static properties.
        /// </summary>
        private UCTrackContent.Partner partner;
        /// <summary>
        /// Partner基本資料
        /// </summary>
        public static UCTrackContent.Partner Partner { get { return Instance.partner; } }

        private UCTrackContent.Skill skill;
        /// <summary>
        /// Skill基本資料
        /// </summary>
        public static UCTrackContent.Skill Skill { get { return Instance.skill; } }

        private UCTrackContent.Equipment equipment;
        /// <summary>
        /// Equipment基本資料
        /// </summary>
        public static UCTrackContent.Equipment Equipment { get { return Instance.equipment; } }


        #region 回傳Dictionay<string, string>格式的基本參數
        /// <summary>
        /// stats資訊紀錄用的基本參數
        /// </summary>
        public static Dictionary<string, string> CreateParameter()
        {
            // Returns a new dictionary on each call with only the six user keys and three role
            // keys, so changing it does not affect TrackContent.
            return TrackContent.ToDictionary();
        }

        /// <summary>
        /// stats資訊紀錄用的基本參數
        /// </summary>
        /// <param name="extraParameter">各項額外自訂的stats資訊</param>
        public static Dictionary<string, string> CreateParameter(Dictionary<string, string> extraParameter)
        {
            // The caller's entries are the lower layer: for extra {"EV_ROLE_ID":"x","score":"9"}
            // the result keeps score = "9", but EV_ROLE_ID takes the value from TrackContent.role.
            // A null extra yields just the track content.
            return _MergeParameters(extraParameter, TrackContent.ToDictionary());
        }

        /// <summary>
        /// purchase coin
        /// </summary>
        public static Dictionary<string, string> CreatePaymentParameter(Dictionary<string, string> extraParameter)
        {
            // Three layers from lowest to highest: extra entries, then user and role entries, then
            // the EV_PC_* entries of whatever PurchaseCoin currently holds.
            return _MergeParameters(CreateParameter(extraParameter), PurchaseCoin.ToDictionary());
        }

        /// <summary>
        /// purchase coin
        /// </summary>
        public static Dictionary<string, string> CreatePaymentParameter(string orderNum, string item, double money, int coin, string provide, string currency, Dictionary<string, string> extraParameter)
        {
            // These assignments change the shared PurchaseCoin and are not undone after the
            // dictionary is built, so the values also appear in later calls of the one-argument
            // overload.
            PurchaseCoin.OrderNum = orderNum;
            PurchaseCoin.Item = item;
            PurchaseCoin.Money = money;
            PurchaseCoin.Coin = coin;
            PurchaseCoin.Provide = provide;
            PurchaseCoin.Currency = currency;

            return _MergeParameters(CreateParameter(extraParameter), PurchaseCoin.ToDictionary());
        }

        /// <summary>
        /// 遊戲金流
        /// </summary>
        /// <param name="coinType">遊戲幣種</param>
        /// <param name="coinAmount">遊戲幣數量</param>
        /// <param name="itemType">遊戲物品類型</param>
        /// <param name="item">遊戲物品ID</param>
        /// <param name="extraParameter">附加資訊</param>
        public static Dictionary<string, string> CreateGameCoinParameter(string coinType, long coinAmount, string itemType, string item, Dictionary<string, string> extraParameter)
        {
            // The fields must be set before the merge below, because GameCoin.ToDictionary reads
            // them there.
            GameCoin.CoinType = coinType;
            GameCoin.CoinAmount = coinAmount;
            GameCoin.Item = item;
            GameCoin.ItemType = itemType;

            // Reassigning the parameter only rebinds the local variable; the merge builds a new
            // dictionary, so the caller's extra dictionary is left unchanged.
            extraParameter = _MergeParameters(CreateParameter(extraParameter), GameCoin.ToDictionary());
            // Reset runs only after the values were copied into the result, and it leaves empty
            // strings and an amount of 1 for the next reader of GameCoin.
            GameCoin.Reset();

            return extraParameter;
        }

        /// <summary>
        /// Partner
        /// </summary>
        public static Dictionary<string, string> CreatePartnerParameter(string identifier, string type, string nickname, int? level, bool? isLeader, string myLeader, int? experience, int? combat, string source, List<string> attributes, Dictionary<string, string> extraParameter)
        {
            // Instance.partner is the object that the Partner property returns; the full SetParams
            // overwrites every field, including a fresh Attribute built from the list.
            Instance.partner.SetParams(identifier, type, nickname, level, isLeader, myLeader, experience, combat, source, attributes);

            extraParameter = _MergeParameters(CreateParameter(extraParameter), Instance.partner.ToDictionary());
            // Reset sets every field back to null and the attribute to an empty Attribute, so the
            // next short overload starts without leftovers from this call.
            Instance.partner.Reset();

            return extraParameter;
        }

        /// <summary>
        /// Skill
        /// </summary>
        public static Dictionary<string, string> CreateSkillParameter(string identifier, string type, int? level, bool? isLeader, int? experience, string source, List<string> attributes, Dictionary<string, string> extraParameter)
        {
            // Same fill, merge and reset sequence as the partner builder, producing an EV_SKILL
            // entry.
            Instance.skill.SetParams(identifier, type, level, isLeader, experience, source, attributes);

            extraParameter = _MergeParameters(CreateParameter(extraParameter), Instance.skill.ToDictionary());
            Instance.skill.Reset();

            return extraParameter;
        }

        /// <summary>
        /// Equipment
        /// </summary>
        public static Dictionary<string, string> CreateEquipmentParameter(string identifier, string type, int? level, bool? isLeader, int? experience, int? fray, string source, List<string> attributes, Dictionary<string, string> extraParameter)
        {
            // Same sequence for equipment; fray is written like the other nullable fields and left
            // out of the JSON when null.
            Instance.equipment.SetParams(identifier, type, level, isLeader, experience, fray, source, attributes);

            extraParameter = _MergeParameters(CreateParameter(extraParameter), Instance.equipment.ToDictionary());
            Instance.equipment.Reset();

            return extraParameter;
        }

        /// <summary>
        /// Partner (method overload)
        /// </summary>
        /// <param name="identifier">夥伴ID</param>
        /// <param name="type">夥伴類型</param>
        /// <param name="nickname">夥伴暱稱</param>
        /// <param name="level">夥伴等級</param>
        public static Dictionary<string, string> CreatePartnerParameter(string identifier, string type, string nickname, int level)
        {
            // This overload writes only identifier, type, nickname and level. The other fields
            // keep the values from the last Reset, which are null unless a caller changed them
            // through the Partner property, and null fields are left out of the EV_PARTNER JSON.
            Instance.partner.SetParams(identifier, type, nickname, level);
            // Passing null as extra makes the merge skip the lower layer, so the result is the
            // track content plus EV_PARTNER.
            var ret = _MergeParameters(CreateParameter(null), Instance.partner.ToDictionary());
            Instance.partner.Reset();

            return ret;
        }

        /// <summary>
        /// Skill (method overload)
        /// </summary>
        /// <param name="identifier">技能ID</param>
        /// <param name="type">技能類型</param>
        /// <param name="level">技能等級</param>
        public static Dictionary<string, string> CreateSkillParameter(string identifier, string type, int level)
        {
            // Writes identifier, type and level only; isLeader, experience, source and attribute
            // keep their reset values.
            Instance.skill.SetParams(identifier, type, level);
            var ret = _MergeParameters(CreateParameter(null), Instance.skill.ToDictionary());
            Instance.skill.Reset();

            return ret;
        }

        /// <summary>
        /// Equipment (method overload)
        /// </summary>
        /// <param name="identifier">裝備ID</param>
        /// <param name="type">裝備類型</param>
        /// <param name="level">裝備等級</param>
        public static Dictionary<string, string> CreateEquipmentParameter(string identifier, string type, int level)
        {
            // Fields other than identifier, type and level, fray included, keep their reset
            // values.
            Instance.equipment.SetParams(identifier, type, level);
            var ret = _MergeParameters(CreateParameter(null), Instance.equipment.ToDictionary());
            Instance.equipment.Reset();

            return ret;
        }

        /// <summary>
        /// Partner (method overload)
        /// </summary>
        /// <param name="identifier">夥伴ID</param>
        /// <param name="type">夥伴類型</param>
        /// <param name="nickname">夥伴暱稱</param>
        public static Dictionary<string, string> CreatePartnerParameter(string identifier, string type, string nickname)
        {
            // Without a level argument, level also keeps its reset value, so normally only
            // identifier, type, nickname and the empty attribute reach the JSON.
            Instance.partner.SetParams(identifier, type, nickname);
            var ret = _MergeParameters(CreateParameter(null), Instance.partner.ToDictionary());
            Instance.partner.Reset();

            return ret;
        }

        /// <summary>
        /// Skill (method overload)
        /// </summary>
        /// <param name="identifier">技能ID</param>
        /// <param name="type">技能類型</param>
        public static Dictionary<string, string> CreateSkillParameter(string identifier, string type)
        {
            // Only identifier and type are written; level stays at its reset value.
            Instance.skill.SetParams(identifier, type);
            var ret = _MergeParameters(CreateParameter(null), Instance.skill.ToDictionary());
            Instance.skill.Reset();

            return ret;
        }

        /// <summary>
        /// Equipment (method overload)
        /// </summary>
        /// <param name="identifier">裝備ID</param>
        /// <param name="type">裝備類型</param>
        public static Dictionary<string, string> CreateEquipmentParameter(string identifier, string type)
        {
            // As in the skill overload, only identifier and type are written before the merge.
            Instance.equipment.SetParams(identifier, type);
            var ret = _MergeParameters(CreateParameter(null), Instance.equipment.ToDictionary());
            Instance.equipment.Reset();

            return ret;
        }

        /// <summary>
        /// 合併兩個Parameters，產生Key互補、主要副次Dictionay中Key相同項目以主項目中value取代副項目
        /// </summary>
        /// <param name="subParams">副次訊息</param>
        /// <param name="mainParams">主要訊息</param>
        /// <returns>混合資訊</returns>
        private static Dictionary<string, string> _MergeParameters(Dictionary<string, string> subParams, Dictionary<string, string> mainParams)
        {
            // A new dictionary is returned in every case, so neither input is modified; with both
            // inputs null the result is empty.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            //先copy副次訊息的內容
            if (subParams != null)
            {
                // Add cannot throw here because the target starts empty and the source keys are
                // already unique.
                foreach (KeyValuePair<string, string> pair in subParams)
                {
                    dictionary.Add(pair.Key, pair.Value);
                }
            }

            //將主要訊息置於副次訊息之上.
            if (mainParams != null)
            {
                // Main entries win on a key clash: sub {"a":"1","b":"2"} with main {"b":"3"} gives
                // {"a":"1","b":"3"}.
                foreach (KeyValuePair<string, string> pair in mainParams)
                {
                    if (!(dictionary.ContainsKey(pair.Key)))
                    {
                        dictionary.Add(pair.Key, pair.Value);
                    }
                    else {
                        dictionary[pair.Key] = pair.Value;
                    }
                }
            }

            return dictionary;
        }
        #endregion
    }

    /// <summary>
    /// 追蹤記錄
    /// </summary>
    public class UCTrackContent
    {
        /// <summary>
        /// User and Role are created once and have private setters, so outside code can change
        /// their fields or call Assign but cannot swap the objects.
        /// </summary>
        public UCTrackContent()
        {
            user = new User();
            role = new Role();
        }

        /// <summary>
        /// 使用者資料
        /// </summary>
        public User user
        {
            get;
            private set;
        }

        /// <summary>
        /// 角色資料
        /// </summary>
        public Role role
        {
            get;
            private set;
        }

        /// <summary>
        /// 轉換為Dictionary<string,string>
        /// </summary>
        /// <returns>Dictionary<string,string></returns>
        public Dictionary<string, string> ToDictionary()
        {
            Dictionary<string, string> playParams = new Dictionary<string, string>();

            Dictionary<string, string> userParams = user.ToDictionary();
            foreach (KeyValuePair<string, string> pair in userParams)
            {
                if (!(playParams.ContainsKey(pair.Key)))
                {
                    playParams.Add(pair.Key, pair.Value);
                }
            }

            // Role keys are added after user keys and skipped when already present, so on a clash
            // the user value would be kept; the current EV_USER_* and EV_ROLE_* names never clash.
            Dictionary<string, string> roleParams = role.ToDictionary();
            foreach (KeyValuePair<string, string> pair in roleParams)
            {
                if (!(playParams.ContainsKey(pair.Key)))
                {
                    playParams.Add(pair.Key, pair.Value);
                }
            }

            return playParams;
        }

        /// <summary>
        /// 使用者的內容資料
        /// </summary>
        public class User
        {
            /// <summary>
            /// 使用者性別，Male = 1, Female = 2
            /// </summary>
            public int Gender = 0;

            /// <summary>
            /// 使用者ID，由遊戲開發者自訂，非裝置識別碼
            /// </summary>
            public string ID = String.Empty;

            /// <summary>
            /// 使用者識別碼
            /// </summary>
            public string UUID = String.Empty;

            /// <summary>
            /// 使用者年齡
            /// </summary>
            public int Age = -1;

            /// <summary>
            /// 使用者暱稱，若要習慣使用ID來查找便可以將ID傳入，如要個人化行銷則傳入nickname
            /// </summary>
            public string Nickname = String.Empty;

            /// <summary>
            /// 平台來源，選擇你發行的平台以利產生報表
            /// </summary>
            public string Channel = String.Empty;

            /// <summary>
            /// 初始化內涵資料
            /// </summary>
            public User()
            {
            }

            /// <summary>
            /// 傳遞User的資料
            /// </summary>
            public void Assign(User user)
            {
                // A null source is ignored and leaves all current values in place; otherwise all
                // six fields are copied.
                if (user == null) return;

                this.ID = user.ID;
                this.UUID = user.UUID;
                this.Age = user.Age;
                this.Gender = user.Gender;
                this.Nickname = user.Nickname;
                this.Channel = user.Channel;
            }

            /// <summary>
            /// 轉換為Dictionary<string,string>
            /// </summary>
            /// <returns>Dictionary<string,string></returns>
            public Dictionary<string, string> ToDictionary()
            {
                Dictionary<string, string> userParams = new Dictionary<string, string>();

                userParams.Add("EV_USER_ID", ID);
                userParams.Add("EV_USER_UUID", UUID);
                // -1 is the unset marker and is sent as an empty string; an age of 25 is sent as
                // "25".
                userParams.Add("EV_USER_AGE", Age == -1 ? String.Empty : Age.ToString());
                // Gender is always sent as a number, "0" while unset.
                userParams.Add("EV_USER_GENDER", Gender.ToString());
                userParams.Add("EV_USER_NICKNAME", Nickname);
                userParams.Add("EV_USER_CHANNEL", Channel);

                return userParams;
            }
        }

        /// <summary>
        /// 角色的內容資料
        /// </summary>
        public class Role
        {
            /// <summary>
            /// 角色的編號
            /// </summary>
            public string RoleID = String.Empty;

            /// <summary>
            /// 角色的等級
            /// </summary>
            public int Level = 0;

            /// <summary>
            /// 遊戲伺服器名稱，可供報表查詢遊戲當機的問題
            /// </summary>
            public string Server = String.Empty;

            /// <summary>
            /// 初始化內涵資料
            /// </summary>
            public Role()
            {
            }

            /// <summary>
            /// 傳遞Role的資料
            /// </summary>
            public void Assign(Role role)
            {
                // A null source is ignored; otherwise all three fields are copied.
                if (role == null) return;

                this.RoleID = role.RoleID;
                this.Level = role.Level;
                this.Server = role.Server;
            }

            /// <summary>
            /// 轉換為Dictionary<string,string>
            /// </summary>
            /// <returns>Dictionary<string,string></returns>
            public Dictionary<string, string> ToDictionary()
            {
                Dictionary<string, string> roleParams = new Dictionary<string, string>();

                roleParams.Add("EV_ROLE_ID", RoleID);
                // Level is sent as decimal text, "0" for a new Role.
                roleParams.Add("EV_ROLE_LEVEL", Level.ToString());
                roleParams.Add("EV_ROLE_SERVER", Server);

                return roleParams;
            }
        }

        /// <summary>
        /// 寶物與金流
        /// </summary>
        public class PurchaseCoin
        {
            public int Coin;

            public string Item;

            public double Money;

            public string OrderNum;

            public string Provide;

            public string Currency;

            /// <summary>
            /// ResetAll runs here, so a new instance starts with empty strings, zero amounts and
            /// Currency "USD".
            /// </summary>
            public PurchaseCoin()
            {
                ResetAll();
            }

            /// <summary>
            /// Copies all six fields from pc; a null pc leaves this object unchanged.
            /// </summary>
            public void Assign(PurchaseCoin pc)
            {
                if (pc == null)
                {
                    return;
                }
                Coin = pc.Coin;
                Item = pc.Item;
                Money = pc.Money;
                OrderNum = pc.OrderNum;
                Provide = pc.Provide;
                Currency = pc.Currency;
            }

            /// <summary>
            /// 轉換為Dictionary<string,string>
            /// </summary>
            /// <returns>Dictionary<string,string></returns>
            public Dictionary<string, string> ToDictionary()
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();

                parameters.Add("EV_PC_COIN", Coin.ToString());
                parameters.Add("EV_PC_ITEM", Item);
                // Invariant culture keeps a dot as the decimal separator: 4.99 becomes "4.99" even
                // on a device whose culture writes "4,99".
                parameters.Add("EV_PC_MONEY", Money.ToString(System.Globalization.CultureInfo.InvariantCulture));
                parameters.Add("EV_PC_ORDER_NUM", OrderNum);
                parameters.Add("EV_PC_PROVIDE", Provide);
                parameters.Add("EV_PC_CURRENCY", Currency);

                return parameters;
            }

            /// <summary>
            /// charge部分的Reset
            /// </summary>
            public void ResetPayment()
            {
                // Clears only the amounts, item and order number; unlike ResetAll, it leaves
                // Provide and Currency as they are.
                Coin = 0;
                Item = String.Empty;
                Money = 0;
                OrderNum = String.Empty;
            }

            public void ResetAll()
            {
                Coin = 0;
                Item = String.Empty;
                Money = 0;
                OrderNum = String.Empty;
                Provide = String.Empty;
                // Currency is the only field that is reset to a non-empty value.
                Currency = "USD";	// default is USD
            }
        }

        /// <summary>
        /// 遊戲金流
        /// </summary>
        public class GameCoin
        {
            /// <summary>
            /// The constructor does not call Reset, so these start as null strings and 0, not as
            /// the values Reset sets.
            /// </summary>
            private string type;
            private long amount;
            private string itemType;
            private string item;

            /// <summary>
            /// 建構
            /// </summary>
            public GameCoin()
            {

            }

            /// <summary>
            /// 遊戲幣種
            /// </summary>
            public string CoinType
            {
                get { return type; }
                set { type = value; }
            }

            /// <summary>
            /// 遊戲幣數量
            /// </summary>
            public long CoinAmount
            {
                get { return amount; }
                set { amount = value; }
            }

            /// <summary>
            /// 遊戲物品ID
            /// </summary>
            public string Item
            {
                get { return item; }
                set { item = value; }
            }

            /// <summary>
            /// 遊戲物品類型
            /// </summary>
            public string ItemType
            {
                get { return itemType; }
                set { itemType = value; }
            }

            /// <summary>
            /// 重置
            /// </summary>
            public void Reset()
            {
                // CoinAmount returns to 1 rather than 0, while the three strings become empty.
                CoinType = string.Empty;
                CoinAmount = 1;
                ItemType = string.Empty;
                Item = string.Empty;
            }

            /// <summary>
            /// 賦值
            /// </summary>
            public void Assign(GameCoin gamecoin)
            {
                // A null source leaves this object unchanged.
                if (gamecoin == null)
                {
                    return;
                }

                CoinType = gamecoin.CoinType;
                CoinAmount = gamecoin.CoinAmount;
                ItemType = gamecoin.ItemType;
                Item = gamecoin.Item;
            }

            /// <summary>
            /// 轉換為Dictionary<string,string>
            /// </summary>
            public Dictionary<string, string> ToDictionary()
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();

                // Null strings from a never-reset instance are stored as null values, and
                // ConvertDictionaryToJava later drops such entries.
                parameters.Add("EV_GC_TYPE", type);
                parameters.Add("EV_GC_AMOUNT", amount.ToString());
                parameters.Add("EV_GC_ITEM_TYPE", itemType);
                parameters.Add("EV_GC_ITEM", item);

                return parameters;
            }
        }

        /// <summary>
        /// attribute field for User define util/event track
        /// </summary>
        public class Attribute : Dictionary<string, string>
        {
            /// <summary>
            /// Apply default constructor to preserve serialization feature
            /// </summary>
            public Attribute()
            {
            }

            /// <summary>
            /// Constructor to initialize attributes.
            /// </summary>
            public Attribute(List<string> attributes)
            {
                // A null list yields an empty dictionary.
                if (attributes == null) return;

                // Keys are 1-based: ["a","b"] becomes val1 = "a" and val2 = "b".
                int pos = 1;
                foreach (string s in attributes)
                {
                    this.Add(string.Format("val{0}", pos), s);
                    // pos goes past 20 right after the twentieth value is added, so at most val1
                    // through val20 are stored and the rest of the list is ignored.
                    if (++pos > 20) break;
                }
            }

            /// <summary>
            /// store each value into dictionary if array is allowed.
            /// </summary>
            public void Insert(string value)
            {
                // The next key comes from Count, so after val1 to val3 the value goes to val4.
                // Keys stay unique only while entries are added in order, and Add throws if the
                // computed key already exists.
                if (this.Count >= 20) return;

                //只能用val+num(num從1開始)做key否則會超出範圍
                this.Add(string.Format("val{0}", this.Count + 1), value);
            }

            /// <summary>
            /// Convert
            /// </summary>
            public string ToJSON()
            {
                // Serializes the valN entries through MiniJSON into one JSON object string.
                return Json.Serialize(this);
            }
        }


        /// <summary>
        /// Partner (夥伴資訊)
        /// </summary>
        public class Partner
        {
            /// <summary>
            /// identifier: 用來代表這個角色在遊戲中唯一辨認值
            /// </summary>
            public string identifier;

            /// <summary>
            /// type: 角色的識類型
            /// </summary>
            public string type;

            /// <summary>
            /// nickname: 角色暱稱
            /// </summary>
            public string nickname;

            /// <summary>
            /// 角色的等級
            /// </summary>
            public int? level;

            /// <summary>
            /// 是否為隊長
            /// </summary>
            public bool? isLeader = false;

            /// <summary>
            /// my_leader:角色所屬的隊長
            /// </summary>
            public string myLeader;

            /// <summary>
            /// 當前經驗值
            /// </summary>
            public int? experience;

            /// <summary>
            /// 戰力值
            /// </summary>
            public int? combat;

            /// <summary>
            /// 取得來源
            /// </summary>
            public string source;

            /// <summary>
            /// 參數
            /// </summary>
            public Attribute attribute;

            /// <summary>
            /// Constructor
            /// </summary>
            public Partner()
            {
                // Reset overwrites the field initializers, so a default-constructed Partner has
                // every field null, isLeader included, and an empty Attribute.
                Reset();
            }

            /// <summary>
            /// Constructor
            /// </summary>
            public Partner(string identifier, string type, string nickname, int? level, bool? isLeader, string myLeader, int? experience, int? combat, string source, List<string> attributes)
            {
                // Builds a standalone Partner with the same assignments as the full SetParams;
                // list entries past the twentieth are dropped by Attribute.
                this.identifier = identifier;
                this.type = type;
                this.nickname = nickname;
                this.level = level;
                this.isLeader = isLeader;
                this.myLeader = myLeader;
                this.experience = experience;
                this.combat = combat;
                this.source = source;
                this.attribute = new Attribute(attributes);
            }

            /// <summary>
            /// Replaces every field, so no value from an earlier call survives; a null attributes
            /// list gives an empty Attribute.
            /// </summary>
            public void SetParams(string identifier, string type, string nickname, int? level, bool? isLeader, string myLeader, int? experience, int? combat, string source, List<string> attributes)
            {
                this.identifier = identifier;
                this.type = type;
                this.nickname = nickname;
                this.level = level;
                this.isLeader = isLeader;
                this.myLeader = myLeader;
                this.experience = experience;
                this.combat = combat;
                this.source = source;
                this.attribute = new Attribute(attributes);
            }

            /// <summary>
            /// Leaves isLeader, myLeader, experience, combat, source and attribute as they are.
            /// </summary>
            public void SetParams(string identifier, string type, string nickname, int? level)
            {
                this.identifier = identifier;
                this.type = type;
                this.nickname = nickname;
                this.level = level;
            }

            /// <summary>
            /// Leaves level and all later fields as they are.
            /// </summary>
            public void SetParams(string identifier, string type, string nickname)
            {
                this.identifier = identifier;
                this.type = type;
                this.nickname = nickname;
            }

            /// <summary>
            /// Reset
            /// </summary>
            public void Reset()
            {
                // The nullable fields go to null so that ToDictionary omits them; attribute gets a
                // new empty Attribute rather than null, so it is always emitted.
                this.identifier = null;
                this.type = null;
                this.nickname = null;
                this.level = null;
                this.isLeader = null;
                this.myLeader = null;
                this.experience = null;
                this.combat = null;
                this.source = null;
                this.attribute = new Attribute();
            }

            /// <summary>
            /// 轉換為Dictionary<string,string>
            /// </summary>
            public Dictionary<string, string> ToDictionary()
            {
                // Collects the object's public fields by reflection, keyed by field name, so
                // renaming or adding a public field changes the JSON keys that are sent.
                Dictionary<string, object> defaultFields = new Dictionary<string, object>();
                FieldInfo[] myFieldInfo = this.GetType().GetFields();
                foreach (FieldInfo fi in myFieldInfo)
                {
                    object v = fi.GetValue(this);
                    // Null strings, and int? or bool? fields without a value, box to null and are
                    // skipped; a level of 3 is kept as the number 3.
                    if (v != null)
                    {
                        defaultFields.Add(fi.Name, v);
                    }
                }

                string result = Json.Serialize(defaultFields);

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                // The whole object travels as one JSON string under EV_PARTNER; after Reset and
                // SetParams("p1","hero","n1") it holds identifier, type, nickname and an empty
                // attribute object.
                parameters.Add("EV_PARTNER", result);
                return parameters;
            }
        }

        /// <summary>
        /// Skill
        /// </summary>
        public class Skill
        {
            public string identifier;

            public string type;

            /// <summary>
            /// Reset in the parameterless constructor overwrites this initializer with null, so
            /// level has a value only after the parameterized constructor or a SetParams overload
            /// that takes it.
            /// </summary>
            public int? level = 0;

            public bool? isLeader;

            public int? experience;

            public string source;

            public Attribute attribute;

            /// <summary>
            /// Constructor
            /// </summary>
            public Skill()
            {
                // As with Partner, a default Skill has all fields null and an empty attribute.
                Reset();
            }

            /// <summary>
            /// Constructor (填參數的方式)
            /// </summary>
            public Skill(string identifier, string type, int? level, bool? isLeader, int? experience, string source, List<string> attributes)
            {
                this.identifier = identifier;
                this.type = type;
                this.level = level;
                this.isLeader = isLeader;
                this.experience = experience;
                this.source = source;
                this.attribute = new Attribute(attributes);
            }

            /// <summary>
            /// Overwrites every field and rebuilds attribute from the list, keeping at most twenty
            /// entries.
            /// </summary>
            public void SetParams(string identifier, string type, int? level, bool? isLeader, int? experience, string source, List<string> attributes)
            {
                this.identifier = identifier;
                this.type = type;
                this.level = level;
                this.isLeader = isLeader;
                this.experience = experience;
                this.source = source;
                this.attribute = new Attribute(attributes);
            }

            /// <summary>
            /// Leaves isLeader, experience, source and attribute untouched.
            /// </summary>
            public void SetParams(string identifier, string type, int? level)
            {
                this.identifier = identifier;
                this.type = type;
                this.level = level;
            }

            public void SetParams(string identifier, string type)
            {
                this.identifier = identifier;
                this.type = type;
            }

            /// <summary>
            /// Reset
            /// </summary>
            public void Reset()
            {
                this.identifier = null;
                this.type = null;
                this.level = null;
                this.isLeader = null;
                this.experience = null;
                this.source = null;
                this.attribute = new Attribute();
            }

            /// <summary>
            /// 轉換為Dictionary<string,string>
            /// </summary>
            public Dictionary<string, string> ToDictionary()
            {
                // Same reflection-based JSON as Partner.ToDictionary: only non-null public fields
                // are emitted, named as the fields are.
                Dictionary<string, object> defaultFields = new Dictionary<string, object>();
                FieldInfo[] myFieldInfo = this.GetType().GetFields();
                foreach (FieldInfo fi in myFieldInfo)
                {
                    object v = fi.GetValue(this);
                    if (v != null)
                    {
                        defaultFields.Add(fi.Name, v);
                    }
                }

                string result = Json.Serialize(defaultFields);

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                // The JSON is stored under the single key EV_SKILL.
                parameters.Add("EV_SKILL", result);
                return parameters;
            }
        }

        /// <summary>
        /// Equipment
        /// </summary>
        public class Equipment
        {
            public string identifier;

            public string type;

            public int? level;

            public bool? isLeader;

            public int? experience;

            public int? fray;

            public string source;

            public Attribute attribute;

            /// <summary>
            /// Constructor
            /// </summary>
            public Equipment()
            {
                // All fields start null and attribute starts empty, as with Partner and Skill.
                Reset();
            }

            /// <summary>
            /// Constructor
            /// </summary>
            public Equipment(string identifier, string type, int? level, bool? isLeader, int? experience, int? fray, string source, List<string> attributes)
            {
                this.identifier = identifier;
                this.type = type;
                this.level = level;
                this.isLeader = isLeader;
                this.experience = experience;
                this.fray = fray;
                this.source = source;
                this.attribute = new Attribute(attributes);
            }

            /// <summary>
            /// Overwrites every field, fray included, and rebuilds attribute from the list.
            /// </summary>
            public void SetParams(string identifier, string type, int? level, bool? isLeader, int? experience, int? fray, string source, List<string> attributes)
            {
                this.identifier = identifier;
                this.type = type;
                this.level = level;
                this.isLeader = isLeader;
                this.experience = experience;
                this.fray = fray;
                this.source = source;
                this.attribute = new Attribute(attributes);
            }

            /// <summary>
            /// Leaves isLeader, experience, fray, source and attribute untouched.
            /// </summary>
            public void SetParams(string identifier, string type, int? level)
            {
                this.identifier = identifier;
                this.type = type;
                this.level = level;
            }

            public void SetParams(string identifier, string type)
            {
                this.identifier = identifier;
                this.type = type;
            }

            /// <summary>
            /// Reset
            /// </summary>
            public void Reset()
            {
                this.identifier = null;
                this.type = null;
                this.level = null;
                this.isLeader = null;
                this.experience = null;
                this.fray = null;
                this.source = null;
                this.attribute = new Attribute();
            }

            /// <summary>
            /// 轉換為Dictionary<string,string>
            /// </summary>
            public Dictionary<string, string> ToDictionary()
            {
                // Same reflection-based JSON as Partner.ToDictionary, so null fields are left out.
                Dictionary<string, object> defaultFields = new Dictionary<string, object>();
                FieldInfo[] myFieldInfo = this.GetType().GetFields();
                foreach (FieldInfo fi in myFieldInfo)
                {
                    object v = fi.GetValue(this);
                    if (v != null)
                    {
                        defaultFields.Add(fi.Name, v);
                    }
                }

                string result = Json.Serialize(defaultFields);

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                // The JSON is stored under the single key EV_EQUIPMENT.
                parameters.Add("EV_EQUIPMENT", result);
                return parameters;
            }
        }
    }
}
