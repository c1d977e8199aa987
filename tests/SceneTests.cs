using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The example's scenes of their own, opened by build index: the storybook, the end screen, the
/// code lock and the ball thrower; and the analytics hits, read by a listener on this machine that
/// http_proxy points at.
/// </summary>
public class SceneTests : GameTest
{
	/// <summary>Boots to the menu with a profile (clicks play at its volume), then opens the scene at that build index; its T.</summary>
	T Open<T>(int scene) where T : Component
	{
		host.Start();
		Profile();
		Run("open " + scene);
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	static string Printed(Action run)
	{
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try { run(); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}

	[Fact]
	public void StorybookTurnsPagesForwardAndBackThenShowsTheEnd()
	{
		SceneGUI book = Open<SceneGUI>(Scenes.Storybook);
		GameObject end = book.endSceneObject;
		Vector3[] flat = book.pages[0].GetComponent<MeshFilter>().mesh.vertices;
		Assert.DoesNotContain("Button: prevPage", Run("click nextPage"));
		host.Run(0.5f);
		Camera camera = book.currentCamera;
		Assert.Equal(40, camera.fieldOfView);
		Assert.True(Vector3.Distance(camera.transform.position, book.toCaameraPosition) < 0.01f);
		Assert.True(Vector3.Distance(camera.transform.rotation * Vector3.forward, Quaternion.Euler(60, 0, 0) * Vector3.forward) < 0.01f);
		Assert.NotEqual(flat[1], book.pages[0].GetComponent<MeshFilter>().mesh.vertices[1]);

		Assert.Contains("Button: prevPage", Run("click nextPage"));
		host.Run(1f);
		Assert.Equal(1, book.pages[1].t);
		Run("click prevPage");
		host.Run(1f);
		Assert.Equal(0, book.pages[1].t);
		Assert.Equal(1, book.pages[0].t);

		Run("click nextPage", "click nextPage");
		Assert.False(end.activeSelf);
		host.Run(0.5f);
		Assert.True(end.activeSelf);
		Assert.False(book.gameObject.activeSelf);
	}

	[Fact]
	public void EndScreenShowsItsMessagesOpensItsLinksAndLoadsTheNextLevelASecondLater()
	{
		Open<FinalGUI>(Scenes.EndScreen);
		string shown = string.Join("\n", Host.Drawn());
		Assert.Contains("Label: Congratulations!", shown);
		Assert.Contains("Label: Thanks for playing!", shown);
		Assert.Contains("Label: To see what", shown);
		string printed = Printed(() => Run("click facebook", "click twitter", "click calnozo"));
		Assert.Contains("OpenURL http://www.facebook.com/", printed);
		Assert.Contains("OpenURL http://www.twitter.com/", printed);
		Assert.Contains("OpenURL http://www.studio.example", printed);
		Run("click nextButton");
		host.Run(0.8f);
		Assert.Equal(Scenes.EndScreen, Application.loadedLevel);
		host.Run(0.2f);
		Assert.Equal(Scenes.Menu, Application.loadedLevel);
	}

	[Fact]
	public void CodeLockJudgesTheOrderOfTheFourCollidersAfterItsWindow()
	{
		// Colliders 0 to 3 lie under x 200, 400, 600 and 800 across the middle of the screen; the window
		// starts at the first hit, so a code entered five seconds after the scene opened is judged whole.
		Open<Code>(Scenes.CodeLock);
		Run("wait 4.6", "mouse 400 384", "mouse 200 384", "wait 0.4", "mouse 600 384", "mouse 800 384", "mouse 100 700");
		Assert.Contains("Label: Failed", Run("wait 5"));
		Run("mouse 200 384", "mouse 400 384", "mouse 600 384", "mouse 800 384", "mouse 100 700");
		Assert.DoesNotContain("Label: Success", Run("wait 1"));
		Assert.Contains("Label: Success", Run("wait 5"));
	}

	[Fact]
	public void MouseFireThrowsOneBallWithTheSliderForceAndRemovesItAfterTheDelay()
	{
		// The X and Z sliders run 0 to 100000 from x 40 to 1044, at 6 and 66 up from the bottom; each click also throws a ball, gone a second later.
		TestMouseFire fire = Open<TestMouseFire>(Scenes.BallThrower);
		Run("mouse 140.4 6 press", "wait 1.1", "mouse 240.8 66 press", "wait 1.1");
		Assert.True(Vector3.Distance(new Vector3(10000, 0, 20000), fire.force) < 1);

		Run("mouse 512 384 press");
		GameObject ball = fire.lastBall;
		Vector3 from = ball.transform.position;
		Run("mouse 512 384 press");
		Assert.Same(ball, fire.lastBall);
		Assert.True(Vector3.Distance((ball.transform.position - from).normalized, fire.force.normalized) < 0.001f);
		host.Run(1.1f);
		Assert.True(fire.lastBall == null);
		Assert.True(ball == null);

		// A click in a frame with no physics step throws a ball too.
		Time.timeScale = 0;
		Run("mouse 512 384 press");
		Assert.True(fire.lastBall != null);
	}

	[Fact]
	public void PoseCopyPairsEachDestMeshWithOneCopyMeshOfItsNameInAnyOrder()
	{
		// Dest lists Stick, Boom, Stick; the copy Boom and three Sticks, the last with no match, so it stays.
		Action build = Player.Scenes[Scenes.PoseCopy];
		Transform[] own = null, dest = null;
		Player.Scenes[Scenes.PoseCopy] = () =>
		{
			build();
			Experiment pose = (Experiment)UnityEngine.Object.FindObjectOfType(typeof(Experiment));
			Transform boom = pose.dest.GetComponentsInChildren<MeshFilter>()[0].transform, stick = pose.transform.GetComponentsInChildren<MeshFilter>()[1].transform;
			boom.parent = null;
			boom.parent = pose.dest;
			Copy(stick, pose.dest, new Vector3(0, 9, 0));
			Copy(stick, pose.transform, Vector3.one);
			Copy(stick, pose.transform, Vector3.one);
			own = Array.ConvertAll(pose.GetComponentsInChildren<MeshFilter>(), f => f.transform);
			dest = Array.ConvertAll(pose.dest.GetComponentsInChildren<MeshFilter>(), f => f.transform);
		};
		Open<Experiment>(Scenes.PoseCopy);
		Assert.Equal(dest[1].position, own[0].position);
		Assert.Equal(dest[0].position, own[1].position);
		Assert.Equal(dest[2].position, own[2].position);
		Assert.Equal(Vector3.one, own[3].position);
	}

	static void Copy(Transform part, Transform parent, Vector3 at)
	{
		Transform copy = ((GameObject)UnityEngine.Object.Instantiate(part.gameObject)).transform;
		copy.parent = parent;
		copy.position = at;
	}

	/// <summary>A web proxy on this machine: answers every request with an empty 200 and keeps its request line.</summary>
	sealed class Listener : IDisposable
	{
		readonly TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
		readonly List<string> lines = new List<string>();

		public Listener()
		{
			tcp.Start();
			new Thread(() =>
			{
				try
				{
					while (true)
						using (TcpClient client = tcp.AcceptTcpClient())
						{
							StreamReader reader = new StreamReader(client.GetStream());
							string line = reader.ReadLine();
							while (!string.IsNullOrEmpty(reader.ReadLine())) { }
							lock (lines) lines.Add(line);
							client.GetStream().Write(System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
						}
				}
				catch (Exception) { }
			}) { IsBackground = true }.Start();
		}

		public string Hits { get { lock (lines) return string.Join("\n", lines); } }
		public string Proxy { get { return "http://127.0.0.1:" + ((IPEndPoint)tcp.LocalEndpoint).Port; } }
		public void Dispose() { tcp.Stop(); }
	}

	/// <summary>Runs frames for a second and a half of real time, so that web requests in flight come back on a busy machine too.</summary>
	void Settle()
	{
		for (int i = 0; i < 150; i++) { host.Frame(); Thread.Sleep(10); }
	}

	[Fact]
	public void AnalyticsSendsTheJobStartEscapedOnlyWhenTheProbeWasAnswered()
	{
		using (Listener listener = new Listener())
		{
			// The probe meets the closed port, so even with the listener up the job start sends nothing.
			host.Start();
			Profile();
			Environment.SetEnvironmentVariable("http_proxy", listener.Proxy);
			StartJob();
			Assert.Equal("", listener.Hits);

			// A new start: the listener answers the probe, then gets the job start.
			host.Start();
			Settle();
			StartJob();
			Assert.Contains("GET http://www.google-analytics.com/collect?v=1&", listener.Hits);
			Assert.Contains("&cd=Starting+JobJob1&", listener.Hits);
		}
	}

	void StartJob()
	{
		Run("click Play", "click Level1", "click  Job 1", "wait 4");
		Settle();
	}
}
