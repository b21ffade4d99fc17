using System;


namespace com.pritadex.unicloud.unitysdk {

	public sealed class UCConstants
	{
		public UCConstants ()
		{
		}

		/* Predefined Event Value
		 * -------------------------------
		 */
		
		/* Decimal */
		public sealed class GameCoin
		{
			/// <summary>
			/// Inclusive bounds for a game coin amount: 1 to 10,000,000.
			/// </summary>
			public sealed class Amount
			{
				public const long		MIN				= 1L;			/* Minimum value.	*/
				public const long		MAX				= 10000000L;	/* Maximum value.	*/
			}
		}
	}

}
