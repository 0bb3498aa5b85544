using System;
using System.Diagnostics;
using System.IO;
using DMSimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>The device, network and gif actions against the local stand-ins.</summary>
public class DeviceNetworkActionTests : GameTest
{
	/// <summary>
	/// Takes only the port from the server's url; the UDP node pairs it with the loopback host.
	/// </summary>
	static int ServerPort() { return new Uri(Services.server.url).Port; }

	static void SetUdpNode()
	{
		// Writes the UDP connection settings into CDTables under "udp"; DMUDPManager reads them
		// through send=/DB/udp.
		CDTables.instance.SetData("udp", JSON.Parse("{\"server\":\"127.0.0.1\",\"port\":" + ServerPort() + ",\"platform\":\"android\"}"));
	}

	[Fact]
	public void ApplicationClearAllData_wipes_prefs_and_top_level_files_only()
	{
		PlayerPrefs.SetInt("score", 3);
		var dir = Application.persistentDataPath;
		File.WriteAllText(Path.Combine(dir, "a.txt"), "x");
		Directory.CreateDirectory(Path.Combine(dir, "sub"));
		File.WriteAllText(Path.Combine(dir, "sub", "b.txt"), "y");
		// The clear removes the pref and the top-level file but leaves a file inside a
		// subdirectory.
		Assert.Contains("finished true", Run("action ApplicationClearAllData"));
		Assert.False(PlayerPrefs.HasKey("score"));
		Assert.False(File.Exists(Path.Combine(dir, "a.txt")));
		Assert.True(File.Exists(Path.Combine(dir, "sub", "b.txt")));
	}

	[Fact]
	public void ApplicationQuit_kills_the_example_before_it_answers()
	{
		// Standard input and output are redirected so commands can be written to the child and its
		// replies read back.
		var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
		};
		// The child uses the same persistent data directory, and GAME_SERVER is removed from its
		// environment.
		start.Environment["GAME_DATA_DIR"] = Application.persistentDataPath;
		start.Environment.Remove("GAME_SERVER");
		using (var p = Process.Start(start))
		{
			p.StandardInput.WriteLine("action DMGetSystemPlatform store=x");
			p.StandardInput.WriteLine("action ApplicationQuit");
			// Closing input ends the command stream, and ReadToEnd then waits until the child
			// closes its output.
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			// Within 20 s the child exits with a nonzero code, having printed the scene line and
			// the platform result but no ApplicationQuit result line.
			Assert.True(p.WaitForExit(20000));
			Assert.NotEqual(0, p.ExitCode);
			Assert.StartsWith("scene mainTitle\nDMGetSystemPlatform: events [] finished true", output);
			Assert.DoesNotContain("ApplicationQuit:", output);
		}
	}

	[Fact]
	public void DMGetSystemPlatform_stores_android()
	{
		// The platform action overwrites the value given in store with android.
		Assert.Contains("store = android", Run("action DMGetSystemPlatform store=x"));
	}

	[Fact]
	public void DMWebMakePacket_then_DMWebSendPacket_store_the_servers_answer_and_the_times()
	{
		// The made packet carries method hello and a code, which is read back next to compare with
		// the reply.
		Run("action DMWebMakePacket method=hello storeJs=/DB/send");
		string code = Run("db send/code");
		// Sending fires done; the stored reply echoes the method and code, its currentTime is
		// copied to time/server, and time/local lands within a day of the test's clock.
		Assert.Contains("events [done]", Run("action DMWebSendPacket sendJs=/DB/send finishEvent=done"));
		Assert.Equal("hello", Run("db web/method"));
		Assert.Equal(code, Run("db web/code"));
		Assert.Equal(Run("db web/currentTime"), Run("db time/server"));
		long local = long.Parse(Run("db time/local"));
		Assert.InRange(local - DateTimeOffset.Now.ToUnixTimeSeconds(), -86400, 86400);
	}

	[Fact]
	public void DMWWW_posts_a_form_and_gets_and_stores_the_answers()
	{
		string url = Services.server.url;
		// keys and data pair up by order (method=hello, code=9); a second call without keys
		// fetches the answer and stores it with a currentTime.
		Assert.Contains("events [ok]", Run("action DMWWW urlJs=" + url + " keys=method keys=code data=hello data=9 storeJs=/DB/www successEvent=ok failedEvent=ng"));
		Assert.Equal("hello", Run("db www/method"));
		Assert.Equal("9", Run("db www/code"));
		Assert.Contains("events [ok]", Run("action DMWWW urlJs=" + url + " storeJs=/DB/get successEvent=ok failedEvent=ng"));
		Assert.NotEqual("null", Run("db get/currentTime"));
	}

	[Fact]
	public void DMUDPManager_connects_and_DMUDPSendPacket_gets_the_answer_to_its_code()
	{
		SetUdpNode();
		// ConnectEx with wait and dead check finishes true, and UdpManager then reports itself
		// connected.
		Assert.Contains("finished true", Run("action DMUDPManager func=ConnectEx send=/DB/udp isFinishWait=true isDeadCheck=true"));
		Assert.True(UdpManager.instance.Connected);
		Run("action DMUDPMakePacket method=iv storeJs=/DB/packet");
		int code = int.Parse(Run("db packet/code"));
		// Each DMUDPMakePacket raises the code by one, so the second packet carries code + 1.
		Run("action DMUDPMakePacket method=iv storeJs=/DB/packet");
		Assert.Equal((code + 1).ToString(), Run("db packet/code"));
		// The reply carries the same code and method as the packet sent, which shows the answer
		// was matched to its packet.
		Assert.Contains("events [done]", Run("action DMUDPSendPacket sendJs=/DB/packet storeResultJs=/DB/reply finishEvent=done"));
		Assert.Equal((code + 1).ToString(), Run("db reply/code"));
		Assert.Equal("iv", Run("db reply/method"));
		Assert.NotEqual("null", Run("db reply/currentTime"));
		Assert.Contains("finished true", Run("action DMUDPManager func=Reconnect send=/DB/udp"));
	}

	[Fact]
	public void DMUDPRecvPacket_takes_packets_of_its_method_until_DMUDPRecvDel()
	{
		SetUdpNode();
		Run("action DMUDPManager func=ConnectEx send=/DB/udp isFinishWait=true");
		// Registers a receiver for method push that stores what arrives in /DB/pushed.
		Assert.Contains("finished true", Run("action DMUDPRecvPacket methodJs=push storeResultJs=/DB/pushed"));
		Run("action DMUDPMakePacket method=push storeJs=/DB/packet");
		// Sent without waiting; the 5 frames let the answer arrive and the receiver store it.
		Run("action DMUDPSendPacket sendJs=/DB/packet showLoadingBar=false finishWait=false deadCheck=false");
		Run("frames 5");
		Assert.Equal(Run("db packet/code"), Run("db pushed/code"));
		// After DMUDPRecvDel a new push packet, with a new code, is no longer stored, so pushed
		// keeps the old code.
		Assert.Contains("finished true", Run("action DMUDPRecvDel methodJs=push"));
		Run("action DMUDPMakePacket method=push storeJs=/DB/packet");
		Run("action DMUDPSendPacket sendJs=/DB/packet showLoadingBar=false finishWait=false deadCheck=false");
		Run("frames 5");
		Assert.NotEqual(Run("db packet/code"), Run("db pushed/code"));
	}

	[Fact]
	public void Without_the_server_the_web_and_udp_actions_take_their_failure_branch()
	{
		SetUdpNode();
		string url = Services.server.url;
		Run("server stop");
		try
		{
			Run("action DMWebMakePacket storeJs=/DB/send");
			// Without the server the web send still fires done, but it stores method DmError and
			// writes no time node.
			Assert.Contains("events [done]", Run("action DMWebSendPacket sendJs=/DB/send finishEvent=done"));
			Assert.Equal("DmError", Run("db web/method"));
			Assert.Equal("null", Run("db time"));
			Assert.Contains("events [ng]", Run("action DMWWW urlJs=" + url + " storeJs=/DB/www successEvent=ok failedEvent=ng"));
			// Connect finishes false and the manager stays disconnected.
			Assert.Contains("finished false", Run("action DMUDPManager func=Connect send=/DB/udp isFinishWait=true"));
			Assert.False(UdpManager.instance.Connected);
		}
		finally
		{
			Run("server start");
		}
	}

	[Fact]
	public void DMNativeSend_stores_the_answer_of_its_method_and_billing_answers_unpaid()
	{
		// Charge answers with the method, the productId from the pay node and result unpaid,
		// stored in temp.
		CDTables.instance.SetData("pay", JSON.Parse("{\"productId\":\"gem1\"}"));
		Assert.Contains("events [done]", Run("action DMNativeSend methodJs=Charge sendJs=/DB/pay finishEvent=done"));
		Assert.Equal("Charge", Run("db temp/method"));
		Assert.Equal("gem1", Run("db temp/productId"));
		Assert.Equal("unpaid", Run("db temp/result"));
		// classJs selects DMGooglePlus, whose ConnectCheck answer stores result ok.
		Assert.Contains("events [done]", Run("action DMNativeSend classJs=DMGooglePlus methodJs=ConnectCheck storeJs=/DB/gp finishEvent=done"));
		Assert.Equal("ok", Run("db gp/result"));
	}

	[Fact]
	public void DMNativeRecv_takes_only_the_answer_of_its_method()
	{
		Run("action DMNativeSend classJs=DMGooglePlus methodJs=ConnectCheck finishWait=false showLoadingBar=false");
		// The ConnectCheck answer does not match ChargeInit, so no event fires; the bare
		// DMNativeSend that follows produces an answer the matcher takes, with result unpaid.
		Assert.Contains("events []", Run("action DMNativeRecv matchMethod=ChargeInit recvEvent=got storeJs=/DB/recv"));
		Run("action DMNativeSend finishWait=false showLoadingBar=false");
		Assert.Contains("events [got]", Run("action DMNativeRecv matchMethod=ChargeInit recvEvent=got storeJs=/DB/recv"));
		Assert.Equal("unpaid", Run("db recv/result"));
	}

	[Fact]
	public void DMNativeSendMessage_and_DMFsmNative_ask_the_device_for_its_store()
	{
		Assert.Contains("finished true", Run("action DMNativeSendMessage method=InitLocale"));
		// Through SendMessage the market is set only after a frame; DMFsmNative sets it with no
		// frame run.
		Run("frames 1");
		Assert.Equal("google", Run("db platform/market"));
		Assert.Contains("finished true", Run("action DMFsmNative method=InitLocale"));
		Assert.Equal("google", Run("db platform/market"));
	}

	[Fact]
	public void DMLoadGif_plays_the_shipped_gif_and_DMIsPlayGif_stops_at_its_end()
	{
		Assert.Contains("finished true", Run("action DMLoadGif target=/gif pathJs=Assets/Resources/Gif/sample.gif"));
		// Playback fires stop at the end with frame index 2 last set; the path without Resources
		// loads and plays to its end as well.
		Assert.Contains("events [stop]", Run("action DMIsPlayGif target=/gif stop=stop"));
		Assert.Equal(2, GameObject.Find("/gif").GetComponent<zneGifComponent>()._last_set_frame_index);
		Run("action DMLoadGif target=/gif pathJs=Assets/Gif/sample.gif");
		Assert.Contains("events [stop]", Run("action DMIsPlayGif target=/gif stop=stop"));
	}
}
