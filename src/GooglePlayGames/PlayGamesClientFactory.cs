/*
 * Chooses the Play Games client implementation: a DummyClient in the Unity editor, and everywhere
 * else a NativeClient built from the configuration and a new AndroidClient. The configuration is
 * passed on only in the second case; the editor client is created without it.
 */
using GooglePlayGames.OurUtils;

namespace GooglePlayGames
{
    internal class PlayGamesClientFactory
    {
        public PlayGamesClientFactory()
        {
        }

        /// <summary>Creates the client for the current platform.</summary>
        /// <returns>The platform Play Games client.</returns>
        /// <param name="config">Configuration.</param>
        internal static GooglePlayGames.BasicApi.IPlayGamesClient
        GetPlatformPlayGamesClient(GooglePlayGames.BasicApi.PlayGamesClientConfiguration config)
        {
            // Application.isEditor is true only inside the Unity editor, so player builds always
            // take the native path.
            if (UnityEngine.Application.isEditor)
            {
                GooglePlayGames.OurUtils.Logger.d("Creating IPlayGamesClient in editor, using DummyClient.");
                return new GooglePlayGames.BasicApi.DummyClient();
            }


            GooglePlayGames.OurUtils.Logger.d("Creating Android IPlayGamesClient Client");
            return new GooglePlayGames.Native.NativeClient(config, new GooglePlayGames.Android.AndroidClient());
        }
    }
}
