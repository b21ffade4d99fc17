// Stand-in for MiniJSON, which no registry serves: Serialize hands the work to LitJson.
using LitJson;

namespace MiniJSON
{
	public static class Json
	{
		public static string Serialize (object obj)
		{
			return JsonMapper.ToJson (obj);
		}
	}
}
