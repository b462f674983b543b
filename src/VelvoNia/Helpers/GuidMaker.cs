using UnityEngine;

using VelvoNia.Helpers;

namespace VelvoNia.Helpers
{
	public static class GuidMaker
	{
	    
	    static System.Random random = new System.Random();
	    static string chars = "abcdef0123456789";
	    
	    /// <summary>
	    /// Four random characters from the 16-symbol set.
	    /// </summary>
	    static string	s4()
	    {
	        string result = string.Empty;
	        for (int i = 0; i < 4; i++)
	        {
	            result += chars[random.Next(chars.Length)];
	        }
	        
	        return result;
	    }
	    
	    public static string	GetUniqueID()
	    {
			// Builds an 8-4-4-4-12 layout like a GUID from System.Random, so uniqueness is likely
			// but not guaranteed.
			string id = s4() + s4() + '-' + s4() + '-' + s4() + '-' + s4() + '-' + s4() + s4() + s4();

	        Logger.LogInfo(id);
			
			return id;
	    }
	}
}
