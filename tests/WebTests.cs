/*
 * Tests the downloaded promotion and special-offer files and image sharing. WebServer listens on a
 * free loopback port and points HttpClient's default proxy at it, so while one lives, the game's
 * web requests are answered from a table keyed by file name. Outside its using block the proxy set
 * by TestGame.Reset points at a port with no listener, so the same requests fail. The checks cover
 * offer parsing and the icon, the game-over promo button and click, skipped or collected special
 * offers, and the PNG and Android calls of sharing.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The proxy every web request goes through while it lives: answers plain HTTP on 127.0.0.1 by file name
/// (a 64 x 32 icon beside the given texts), at most 20 requests.</summary>
sealed class WebServer : System.IDisposable
{
	/// <summary>
	/// Port 0 lets the system pick a free port, which is read back from LocalEndpoint once the
	/// listener has started.
	/// </summary>
	readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

	public WebServer(Dictionary<string, string> files)
	{
		Dictionary<string, byte[]> bodies = new Dictionary<string, byte[]>();
		foreach (KeyValuePair<string, string> file in files) bodies[file.Key] = Encoding.UTF8.GetBytes(file.Value);
		bodies["appicon.png"] = new Texture2D(64, 32).EncodeToPNG();
		listener.Start();
		// This has to follow Start, because the port is assigned only when the listener starts.
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		// Connections are served one at a time on a background task, and the loop ends after
		// twenty requests.
		Task.Run(() =>
		{
			for (int i = 0; i < 20; i++)
			{
				using (TcpClient client = listener.AcceptTcpClient())
				using (StreamReader request = new StreamReader(client.GetStream()))
				{
					// The second token of a request line such as "GET /files/appoffer.txt
					// HTTP/1.1" is the path. The headers are then read and dropped up to the blank
					// line.
					string path = request.ReadLine().Split(' ')[1];
					while (!string.IsNullOrEmpty(request.ReadLine())) { }
					byte[] body;
					// Only the part after the last slash is matched, so "/files/appoffer.txt"
					// serves the appoffer.txt entry.
					bool found = bodies.TryGetValue(path.Substring(path.LastIndexOf('/') + 1), out body);
					// Content-Length and Connection: close let the client read the whole body and
					// then end. A missing file gets a 404 with an empty body.
					byte[] head = Encoding.ASCII.GetBytes((found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Length: " + (found ? body.Length : 0) + "\r\nConnection: close\r\n\r\n");
					client.GetStream().Write(head, 0, head.Length);
					if (found) client.GetStream().Write(body, 0, body.Length);
				}
			}
		});
	}

	public void Dispose() { listener.Stop(); }
}

public class PromotionTests
{
	/// <summary>
	/// Five fields separated by '|'. The first is the store id, the second the URL GoPromo opens
	/// and the third the offer text the game exposes.
	/// </summary>
	const string Offer = "1234567|market://details?id=com.example.dive|Try our other game|No Thanks|Get It";

	[Fact]
	public void LaunchFetchesTheOffersAndTheGameOverMenuShowsAndOpensThePromotion()
	{
		TestGame.Reset();
		using (new WebServer(new Dictionary<string, string> { { "appoffer.txt", Offer }, { "special.txt", "gift1|Thanks|Ads removed|true" } }))
		{
			GameControl gc = GameScene.Build();
			Host.Run(3.5f);

			// After launch the offer is ready and fresh but not clicked, and the icon sprite takes
			// the 64 x 32 size of the served PNG.
			Assert.True(ePromo.ready);
			Assert.True(ePromo.fresh);
			Assert.False(ePromo.clicked);
			Assert.Equal("1234567", ePromo.storeID);
			Assert.Equal("Try our other game", gc.GetData("promoOffer"));
			Assert.Equal(64f, ePromo.iconSprite.rect.width);
			Assert.Equal(32f, ePromo.iconSprite.rect.height);
			Assert.True(eSpecial.ready);

			// The promo button appears only with this feature set, and showing it clears fresh.
			gc.feature = "PromoActive";
			TestGame.Do(gc, "GameOver");
			Assert.Contains(Object.FindObjectsOfType(typeof(FeatureButton)), b => b.name == "Promo");
			Assert.Same(ePromo.iconSprite, Object.FindObjectOfType<PromoImage>().GetComponent<Image>().sprite);
			Assert.False(ePromo.fresh);

			TestGame.Do(gc, "GoPromo");
			Assert.Equal(new[] { "market://details?id=com.example.dive" }, Application.openedURLs);
			Assert.True(ePromo.clicked);
			Assert.Equal(1, PlayerPrefs.GetInt("ePromoClicked", 0));
			Assert.Empty(Host.exceptions);
		}
	}

	[Fact]
	public void AMalformedOfferOrNoServerLeavesThePromotionOff()
	{
		TestGame.Reset();
		// An offer with only two fields is rejected, so the promotion is not ready.
		using (new WebServer(new Dictionary<string, string> { { "appoffer.txt", "1234567|only two" } }))
		{
			ePromo.Initialize("dive", "android");
			Host.Run(0.1f);
			Assert.False(ePromo.ready);
		}

		// Launch resets the proxy to the closed port, so both downloads fail, no promo button
		// shows and GoPromo opens nothing.
		GameControl gc = TestGame.Launch();
		Assert.False(ePromo.ready);
		Assert.False(eSpecial.ready);
		TestGame.Do(gc, "GameOver");
		Assert.DoesNotContain(Object.FindObjectsOfType(typeof(FeatureButton)), b => b.name == "Promo");
		TestGame.Do(gc, "GoPromo");
		Assert.Empty(Application.openedURLs);
		Assert.Empty(Host.exceptions);
	}
}

public class SpecialOfferTests
{
	[Fact]
	public void ANewUserOfferSkipsReturningPlayersAndACollectedOfferIsNotOfferedAgain()
	{
		TestGame.Reset();
		// A saved best score marks a returning player, so gift1, whose last field is true, is not
		// offered, while gift2 with false is.
		PlayerPrefs.SetInt("bestScore", 5);
		using (new WebServer(new Dictionary<string, string> { { "special.txt", "gift1|Thanks|Ads removed|true" } }))
		{
			eSpecial.Initialize("dive");
			Host.Run(0.1f);
			Assert.False(eSpecial.ready);
		}
		using (new WebServer(new Dictionary<string, string> { { "special.txt", "gift2|Thanks|Ads removed|false" } }))
		{
			eSpecial.Initialize("dive");
			Host.Run(0.1f);
			Assert.True(eSpecial.ready);

			eSpecial.Collect();
			Assert.False(eSpecial.ready);
			// Collected offer ids are saved as one string, each id preceded by '|'.
			Assert.Equal("|gift2", PlayerPrefs.GetString("eSpecial_collected", string.Empty));

			eSpecial.Initialize("dive");
			Host.Run(0.1f);
			Assert.False(eSpecial.ready);
		}
	}
}

public class ShareTests
{
	[Fact]
	public void CaptureWritesAPngThatSendImageSharesOnTheDevice()
	{
		TestGame.Reset();
		eShare.CaptureImage();
		Host.Step();
		Assert.Equal(Application.persistentDataPath, Path.GetDirectoryName(eShare.destination));
		// Bytes 1 to 3 of a PNG file spell "PNG", after a leading non-ASCII byte.
		Assert.Equal("PNG", Encoding.ASCII.GetString(File.ReadAllBytes(eShare.destination), 1, 3));

		// Outside the editor SendImage goes through Android Java calls, which are recorded as
		// strings.
		Application.isEditor = false;
		AndroidJavaObject.calls.Clear();
		eShare.SendImage("Look at my score", "I scored 42");
		Host.Run(0.1f);
		List<string> calls = AndroidJavaObject.calls.ConvertAll(c => c.ToString());
		Assert.Contains("android.net.Uri.parse(file://" + eShare.destination + ")", calls);
		Assert.Contains("android.content.Intent.putExtra(EXTRA_TEXT, I scored 42)", calls);
		Assert.Contains("android.content.Intent.putExtra(EXTRA_SUBJECT, Look at my score)", calls);
		Assert.Contains(calls, c => c.StartsWith("com.unity3d.player.UnityPlayer.currentActivity.startActivity"));
		Assert.Empty(Host.exceptions);
	}
}
