using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test: the stand-in server in-process on a free loopback port, a fresh engine and data
/// folder, DataManager pointed at the server, and the host's console over the scene table.
/// </summary>
public abstract class AppTest : IDisposable
{
	protected readonly HostConsole host = new HostConsole();
	protected readonly WebApplication server;
	protected readonly string url;

	protected AppTest()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		url = "http://127.0.0.1:" + port;
		server = StandInServer.Start(url);

		EngineHost.Reset();
		EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "garment-test-" + Guid.NewGuid().ToString("N"));
		typeof(DataManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		DataManager.MainURL = url;
		DataManager.BaseURL = url;
		HostConsole.Setup();
	}

	/// <summary>Runs each line through the console, returning all it printed.</summary>
	protected string Run(params string[] lines)
	{
		string all = "";
		foreach (string line in lines)
			all += host.Run(line);
		return all;
	}

	public void Dispose()
	{
		EngineHost.Reset();
		server.StopAsync().Wait();
		try { Directory.Delete(EngineHost.DataPath, true); } catch (IOException) { }
	}
}
