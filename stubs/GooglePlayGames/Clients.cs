// Stand-in for the sign-in, leaderboards, achievements, events and quests plug-in: the editor client and the device client (both share PlayGamesServiceClient).
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi {
	public class DummyClient : PlayGamesServiceClient {
	}
}

namespace GooglePlayGames.Android {
	// The device's platform bridge handed to the native client.
	public class AndroidClient {
	}
}

namespace GooglePlayGames.Native {
	public class NativeClient : PlayGamesServiceClient {
		public NativeClient(PlayGamesClientConfiguration configuration, GooglePlayGames.Android.AndroidClient androidClient) {
			OurUtils.Logger.d("NativeClient created");
		}
	}
}
