/*
 * Tests drive the game through the Play harness. Each test boots a scene or starts a level,
 * advances it with Play.Run steps, reads objects by name or path and lines from Play.log, then
 * calls Play.Clean. The install-report test runs a local HttpListener on a free loopback port and
 * sends the game's web requests to it through the WWW_REDIRECT environment variable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>Jobs 29 to 32: screen ratio, spinner, platform extenders and viewport print, install reports.</summary>
public class SmallPartsTests
{
	[Fact]
	public void RatioFixersScaleWidthByNativeOverScreenRatio()
	{
		Play.Boot(1);
		Play.Run("wait 0.05");
		Assert.Equal(1.125f, GuiRatioFixerMenu.scale.x, 4);
		// The menu object's own scale is expected at zero, even though the shared static scale
		// holds the 1.125 factor.
		Assert.Equal(Vector3.zero, Play.Find("ratioFixerMenu").transform.localScale);
		Play.Boot(3);
		Play.Run("wait 0.05");
		// In scene 3 the pause button's x scale is expected at one tenth of the menu factor:
		// 0.1125 against 1.125.
		Assert.Equal(0.1125f, Play.Find("pauseButton").transform.localScale.x, 4);
		Play.Clean();
	}

	[Fact]
	public void TallScreensGetTheLargerUiCameraAndMovedLabels()
	{
		Play.Boot(1, RuntimePlatform.Android, 600, 1000);
		Play.Run("wait 0.1");
		Assert.Equal(1.08f, Play.Find("UIRoot/Camera").camera.orthographicSize);
		Assert.Equal(325.5f, Play.Find("storeSectionLabel").transform.localPosition.y);

		Play.Boot(3, RuntimePlatform.Android, 600, 1000);
		Play.Run("wait 0.1");
		Assert.Equal(1.08f, Play.Find("Chin Meter/Camera").camera.orthographicSize);
		Assert.Equal(196.46f, Play.Find("score text").transform.localPosition.y);

		Play.Boot(1);
		// The label is moved to y 300 before stepping. On the default screen both the camera size
		// (1) and the label's y (300) must come out unchanged.
		Play.Find("storeSectionLabel").transform.localPosition = new Vector3(0, 300, 0);
		Play.Run("wait 0.1");
		Assert.Equal(1, Play.Find("UIRoot/Camera").camera.orthographicSize);
		Assert.Equal(300, Play.Find("storeSectionLabel").transform.localPosition.y);
		Play.Clean();
	}

	[Fact]
	public void SpinnerTurnsOnRealTimeUntilTheRunEnds()
	{
		Levels.Start(3);
		appleLoader spinner = Play.Get<appleLoader>("Main Camera");
		// targetAngle is private, so the test reads it through reflection.
		FieldInfo angle = typeof(appleLoader).GetField("targetAngle", BindingFlags.Instance | BindingFlags.NonPublic);
		float before = (float)angle.GetValue(spinner);
		// With game time nearly stopped, the 150 gain asserted after the wait ties the spinner's
		// turning to real time.
		Time.timeScale = 0.000001f;
		Play.Run("wait 1");
		Assert.Equal(before + 150, (float)angle.GetValue(spinner));
		Time.timeScale = 1;
		// The static end flag is set, and 0.3 s passes before sampling, so the spinner can react.
		// One more second must leave the angle unchanged.
		controller.endGame = true;
		Play.Run("wait 0.3");
		float stopped = (float)angle.GetValue(spinner);
		Play.Run("wait 1");
		Assert.Equal(stopped, (float)angle.GetValue(spinner));
		Play.Clean();
	}

	[Fact]
	public void ExtendersFollowTheirHostsAndTheViewportPointIsPrinted()
	{
		Levels.Start(3);
		// The log lines are joined with newlines so the two printed viewport coordinates match
		// only as consecutive lines.
		Assert.Contains("0.5\n0.234375", string.Join("\n", Play.log));
		Play.Run("swipe 100 300");
		Assert.Equal(Play.Find("Platform/LeftExtenderHost").transform.position, Play.Find("LeftExtender").transform.position);
		Assert.Equal(Play.Find("Platform/RightExtenderHost").transform.eulerAngles, Play.Find("RightExtender").transform.eulerAngles);
		// This guards against the rotation check above passing only because both angles are zero.
		Assert.NotEqual(Vector3.zero, Play.Find("RightExtender").transform.eulerAngles);
		Play.Clean();
	}

	[Fact]
	public void InstallReportsGoOutOnAnIPhoneOnly()
	{
		var requests = new List<string>();
		int port = FreePort();
		var server = new HttpListener();
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		Task serving = Task.Run(() =>
		{
			// The loop serves exactly two requests, then ends the task. GetContext blocks until
			// each request arrives.
			for (int i = 0; i < 2; i++)
			{
				HttpListenerContext context = server.GetContext();
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				// The list is filled on the worker thread, so additions are locked.
				lock (requests) requests.Add(context.Request.HttpMethod + " " + context.Request.RawUrl + " " + body);
				byte[] answer = System.Text.Encoding.ASCII.GetBytes("tracked");
				context.Response.OutputStream.Write(answer, 0, answer.Length);
				context.Response.Close();
			}
		});
		Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:" + port);
		try
		{
			Play.Boot(0, RuntimePlatform.IPhonePlayer, 640, 960, ("PlayCount", 1));
			// The splash loads the menu after 6 s of game time, which would end the reports' coroutines: step only
			// once the server has answered.
			Play.Run("wait 0.025");
			// The test waits up to 20 s for both requests. It then steps, at most 200 times, until
			// two WWW results are logged.
			System.Threading.SpinWait.SpinUntil(() => serving.IsCompleted, TimeSpan.FromSeconds(20));
			for (int i = 0; i < 200 && Play.log.FindAll(l => l.Contains("WWW ")).Count < 2; i++)
			{
				Play.Run("wait 0.025");
				System.Threading.Thread.Sleep(10);
			}
		}
		finally
		{
			// The variable is cleared in finally so later boots are not redirected to the closed
			// server.
			Environment.SetEnvironmentVariable("WWW_REDIRECT", null);
			server.Close();
		}
		string udid = SystemInfo.deviceUniqueIdentifier;
		Assert.Contains(requests, r => r.StartsWith("GET /ws/sdk/dltracker.php?udid=" + udid + "&appid=YOUR_APPSFIRE_APP_ID&source="));
		Assert.Contains("POST /? campaign_id=YOUR_FAD_CAMPAIGN_ID&udid=" + udid + "&newuser=1", requests);
		Assert.Contains("AppsFireConnect: WWW Ok!: tracked", Play.log);
		Assert.Contains("FADConnect WWW Ok!: tracked", Play.log);

		// This boot has no PlayCount and the server is closed, so the report is expected to log an
		// error.
		Play.Boot(0, RuntimePlatform.IPhonePlayer, 640, 960);
		Play.Run("wait 0.1");
		Assert.Contains(Play.log, l => l.StartsWith("AppsFireConnect: WWW Error: "));

		Play.Boot(0);
		Play.Run("wait 0.05");
		// Without a platform argument, both reporters must refuse, and their refusals must be the
		// first two log lines.
		Assert.Equal(new[] { "AppsFireConnect - Wrong Platform: Android", "FADConnect - Wrong Platform: Android" }, Play.log.GetRange(0, 2));
		Play.Clean();
	}

	static int FreePort()
	{
		// Binding to port 0 lets the system pick a free port. The port is released at once so
		// HttpListener can bind it.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}
}
