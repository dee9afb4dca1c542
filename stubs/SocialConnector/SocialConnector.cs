// Stand-in for the SocialConnector plugin: the phone's share sheet, which here only logs what is shared.
using UnityEngine;

namespace SocialConnector
{
    public static class SocialConnector
    {
        public static void Share(string text, string url = null, string textureUrl = null)
        {
            Debug.Log("Share: " + text + " | " + url + " | " + textureUrl);
        }
    }
}
