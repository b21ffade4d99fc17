public class ServerStringDefine
{
	/// <summary>
	/// The key of the server's replies: the same placeholder that requests are encrypted with.
	/// </summary>
	public static string ENC_KEY ()
	{
		return "YOUR_3DES_KEY_PLACEHOLDER";
	}
}
