using VelvoNia.Helpers;

namespace VelvoNia.Wrappers
{
	/// <summary>
	/// The game's connection to its Parse backend. SocialEx waits for Instance and calls Init once
	/// the connection check and internet time are ready; requests then go through ParseDBAdapter.
	/// </summary>
	public class ParseWrapper
	{
		static ParseWrapper s_instance = null;
		public static ParseWrapper Instance
		{
			get
			{
				if (s_instance == null)
					s_instance = new ParseWrapper();
				return s_instance;
			}
		}

		bool m_initialized;

		/// <summary>
		/// Sets up the connection once; later calls change nothing. The backend here is the
		/// in-process Parse stand-in, which needs no application keys.
		/// </summary>
		public void Init()
		{
			if (m_initialized)
				return;
			m_initialized = true;
			Logger.LogInfo("ParseWrapper Init");
		}
	}
}
