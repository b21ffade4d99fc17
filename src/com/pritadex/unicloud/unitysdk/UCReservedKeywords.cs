/*
 * Groups string constants: event name values in Event, and parameter keys in nested classes for
 * each topic. Every key value starts with "EV_", and the trailing comments give the value type
 * each key expects. All members are const, so their values are compiled into any code that uses
 * them. After a value changes, that code must be rebuilt.
 */
namespace com.pritadex.unicloud.unitysdk {
	public sealed class UCReservedKeywords
	{
		public UCReservedKeywords ()
		{
		}
		
		/// <summary>
		/// Event values are lowercase with underscores, and some reverse the word order of their
		/// constant names. For example, EV_SKILL_USE holds "use_skill", so matching must be done on
		/// the value, not on the name.
		/// </summary>
		public sealed class Event
		{
			public const string	EV_REGISTRATION			= "registration";
			public const string	EV_SINGIN				= "signin";
			public const string	EV_LOGOUT				= "logout";
			
			/// <summary>
			/// The value is "purchase_coin" even though the constant is named EV_PAYMENT.
			/// </summary>
			public const string	EV_PAYMENT				= "purchase_coin";
			
			public const string	EV_ROLE_CREATE			= "role_create";
			public const string	EV_ROLE_LEVELUP			= "role_levelup";
			public const string	EV_CONSUME_COIN			= "consume_coin";
			public const string	EV_OBTAIN_COIN			= "obtain_coin";
			
			public const string	EV_PARTNER_CREATE		= "partner_create";
			public const string	EV_PARTNER_LEVELUP		= "partner_levelup";
			public const string	EV_PARTNER_ADVANCED		= "partner_advanced";
			public const string	EV_PARTNER_STRENGTHEN	= "partner_strengthen";
			public const string	EV_PARTNER_USE			= "use_partner";
			
			public const string	EV_SKILL_LEARN				= "learn_skill";
			public const string	EV_SKILL_LEVELUP			= "skill_levelup";
			public const string	EV_SKILL_ADVANCED			= "skill_advanced";
			public const string	EV_SKILL_STRENGTHEN			= "skill_strengthen";
			public const string	EV_SKILL_USE				= "use_skill";
			
			public const string	EV_EQUIPMENT_LEVELUP		= "equipment_levelup";
			public const string	EV_EQUIPMENT_ADVANCED		= "equipment_advanced";
			public const string	EV_EQUIPMENT_STRENGTHEN		= "equipment_strengthen";
			public const string	EV_EQUIPMENT_GET			= "get_equipment";
			public const string	EV_EQUIPMENT_ABORT			= "abort_equipment";
			public const string	EV_EQUIPMENT_USE			= "use_equipment";
		}
		
		/// <summary>
		/// The trailing comments give each key's expected value type: K_AGE and K_GENDER take ints,
		/// and the rest take strings.
		/// </summary>
		public sealed class User
		{
			public const string	K_ID		= "EV_USER_ID";		/* type UCUtil.UserId string 	*/
			public const string	K_UUID		= "EV_USER_UUID";	/* type UCUtil.UserUuid string 	*/
			public const string	K_AGE		= "EV_USER_AGE";	/* type int						*/
			public const string	K_GENDER	= "EV_USER_GENDER";	/* type UCUtil.UserGender int 	*/
			public const string	K_NICKNAME	= "EV_USER_NICKNAME";/* type UCUtil.UserNickname string*/
			public const string	K_CHANNEL	= "EV_USER_CHANNEL";/* type UCUtil.UserChannel string*/
		}
		
		public sealed class Role
		{
			public const string	K_ROLE_ID		= "EV_ROLE_ID";			/* type UCUtil.RoleId string		 */
			/// <summary>
			/// The level is noted as a string, not a number.
			/// </summary>
			public const string	K_ROLE_LEVEL	= "EV_ROLE_LEVEL";		/* type UCUtil.RoleLevel string		 */
			public const string	K_ROLE_SERVER	= "EV_ROLE_SERVER";		/* type UCUtil.RoleServer string	 */
		}
		
		/// <summary>
		/// All of these keys use the EV_PC_ prefix, and three of them have no type comment.
		/// </summary>
		public sealed class PurchaseCoin
		{
			public const string	K_COIN 		= "EV_PC_COIN";			/*	Value, UCUtil.COIN_xxxxx 		*/
			public const string	K_ITEM 		= "EV_PC_ITEM";			/* 	Any other description			*/
			public const string	K_MONEY 	= "EV_PC_MONEY";		/* 	double 							*/
			public const string	K_ORDERNUM 	= "EV_PC_ORDER_NUM";
			public const string	K_PROVIDE 	= "EV_PC_PROVIDE";		/* 	android or iso 					*/
			public const string	K_CURRENCY 	= "EV_PC_CURRENCY";
		}
		
		/// <summary>
		/// UCConstants.GameCoin.Amount declares a range of 1 to 10000000 for amounts, and nothing
		/// shown here checks K_AMOUNT against it.
		/// </summary>
		public sealed class GameCoin
		{
			public const string	K_TYPE		= "EV_GC_TYPE";			/* 	enum UCUtil.GameCoinType */
			public const string	K_AMOUNT	= "EV_GC_AMOUNT";		/* 	long int				 */
			public const string	K_ITEM_TYPE	= "EV_GC_ITEM_TYPE";	/* 	string					 */
			public const string	K_ITEM		= "EV_GC_ITEM";			/* 	string					 */
		}
		
		/// <summary>
		/// Partner, Skill and Equipment each hold a single key, whose value is an id string
		/// according to its comment.
		/// </summary>
		public sealed class Partner
		{
			public const string	K_PARTNER	= "EV_PARTNER";			/* 	UCUtil.PartnerId string  */
		}
		
		public sealed class Skill
		{
			public const string	K_SKILL 	= "EV_SKILL";			/* 	UCUtil.SkillId string	 */
		}
		
		public sealed class Equipment
		{
			public const string	K_EQUIPMENT 	= "EV_EQUIPMENT";		/* 	UCUtil.EquipmentId string	 */
		}
	}

}
