using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The scenes of their own, built plainly here as a scene would hold them: the storybook, the end
/// screen, the code lock and the ball thrower; and the analytics hits, read by a listener on this
/// machine that http_proxy points at.
/// </summary>
public class SceneTests : GameTest
{
	const int Other = 20;

	/// <summary>Boots to the menu with a profile (clicks play at its volume), then loads the scene that build makes.</summary>
	void Open(Action build)
	{
		host.Start();
		Profile();
		Player.Scenes[Other] = build;
		Application.LoadLevel(Other);
		host.Run(0.3f);
	}

	/// <summary>A developer scene: nothing else, no game state.</summary>
	void Boot(Action build)
	{
		Player.Scenes[Other] = build;
		host.Boot(Other, Other);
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

	static PageCurl Page(int i)
	{
		GameObject go = new GameObject("Page" + i, typeof(MeshFilter));
		go.GetComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 0, 1), new Vector3(1, 0, 1) }, triangles = new[] { 0, 2, 1, 1, 2, 3 } };
		PageCurl page = go.AddComponent<PageCurl>();
		Scenes.Fill(page);
		page.pageAnimationPoints = new[]
		{
			new PageCurl.PageAnimationPoints { time = 0.5f, theta = 60, apex = -1, speed = 1, easePowerTheta = 1 },
			new PageCurl.PageAnimationPoints { time = 1, theta = 30, apex = -2, speed = 1, easePowerTheta = 1 },
			new PageCurl.PageAnimationPoints { time = 1, theta = 10, apex = -3, speed = 1, easePowerTheta = 1 },
		};
		page.pageClosedPosition = new Vector3(-1, 0, 0);
		return page;
	}

	[Fact]
	public void StorybookTurnsPagesForwardAndBackThenShowsTheEnd()
	{
		SceneGUI book = null;
		GameObject end = null;
		Open(() =>
		{
			end = new GameObject("End");
			end.SetActive(false);
			book = Scenes.Add<SceneGUI>("Book");
			book.pages = new[] { Page(0), Page(1), Page(2) };
			book.endSceneObject = end;
			book.currentCamera = new GameObject("Camera", typeof(Camera)).GetComponent<Camera>();
			book.toCaameraPosition = new Vector3(0, 5, -3);
			book.toCaameraRotation = new Vector3(60, 0, 0);
			book.fromFOV = 60;
			book.toFOV = 40;
			book.Speed = 2;
		});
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
		Open(() => Scenes.Add<FinalGUI>("Final").nextLevel = Scenes.Menu);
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
		Assert.Equal(Other, Application.loadedLevel);
		host.Run(0.2f);
		Assert.Equal(Scenes.Menu, Application.loadedLevel);
	}

	[Fact]
	public void CodeLockJudgesTheOrderOfTheFourCollidersAfterItsWindow()
	{
		Camera camera = null;
		Boot(() =>
		{
			camera = new GameObject("Camera", typeof(Camera)).GetComponent<Camera>();
			Code code = camera.gameObject.AddComponent<Code>();
			code.colliders = new Collider[4];
			for (int i = 0; i < 4; i++)
			{
				Ray ray = camera.ScreenPointToRay(new Vector3(200 + 200 * i, 384, 0));
				code.colliders[i] = new GameObject("Colour" + i, typeof(BoxCollider)).GetComponent<Collider>();
				code.colliders[i].transform.position = ray.origin + ray.direction * 10;
			}
		});
		foreach (int i in new[] { 1, 0, 2, 3 })
		{
			Input.mousePosition = new Vector3(200 + 200 * i, 384, 0);
			host.Frame();
		}
		Input.mousePosition = new Vector3(100, 700, 0);
		Assert.Contains("Label: Failed", Run("wait 5"));
		foreach (int i in new[] { 0, 1, 2, 3 })
		{
			Input.mousePosition = new Vector3(200 + 200 * i, 384, 0);
			host.Frame();
		}
		Input.mousePosition = new Vector3(100, 700, 0);
		Assert.DoesNotContain("Label: Success", Run("wait 1"));
		Assert.Contains("Label: Success", Run("wait 5"));
	}

	[Fact]
	public void MouseFireThrowsOneBallWithTheSliderForceAndRemovesItAfterTheDelay()
	{
		TestMouseFire fire = null;
		Boot(() =>
		{
			fire = new GameObject("Camera", typeof(Camera)).AddComponent<TestMouseFire>();
			fire.ballprefab = new GameObject("Ball", typeof(SphereCollider), typeof(Rigidbody));
			fire.ballprefab.transform.position = new Vector3(0, -100, 0);
			fire.delayToDestroy = 1;
		});
		GUI.ClickAt(new Vector2(40 + 1004 * 0.1f, 768 - 21 + 15));
		host.Frame();
		GUI.ClickAt(new Vector2(40 + 1004 * 0.2f, 768 - 81 + 15));
		host.Frame();
		Assert.True(Vector3.Distance(new Vector3(10000, 0, 20000), fire.force) < 1);

		Input.mousePosition = new Vector3(512, 384, 0);
		Input.mouseDown = true;
		host.Frame();
		GameObject ball = fire.lastBall;
		Vector3 from = ball.transform.position;
		host.Frame();
		host.Frame();
		Input.mouseDown = false;
		Assert.Same(ball, fire.lastBall);
		Assert.True(Vector3.Distance((ball.transform.position - from).normalized, fire.force.normalized) < 0.001f);
		host.Run(1.1f);
		Assert.True(fire.lastBall == null);
		Assert.True(ball == null);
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

	/// <summary>Runs frames for half a second of real time, so that web requests in flight come back.</summary>
	void Settle()
	{
		for (int i = 0; i < 50; i++) { host.Frame(); Thread.Sleep(10); }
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
