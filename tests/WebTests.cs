using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using mylib;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Job 17: with a web code base the game reads its stages and images over HTTP, here from a
	/// server on this machine serving the data folder.
	/// </summary>
	public class WebTests
	{
		[Fact]
		public void WithAWebCodeBaseStagesAndImagesLoadOverHttp()
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			string codeBase = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
			free.Stop();
			HttpListener http = new HttpListener();
			http.Prefixes.Add(codeBase);
			http.Start();
			List<string> asked = new List<string>();
			Thread server = new Thread(() => {
				try
				{
					while (true)
					{
						HttpListenerContext c = http.GetContext();
						string path = c.Request.Url.AbsolutePath.TrimStart('/');
						lock (asked) asked.Add(path);
						string file = Path.Combine(Play.Folder, path);
						if (File.Exists(file))
						{
							byte[] b = File.ReadAllBytes(file);
							c.Response.OutputStream.Write(b, 0, b.Length);
						}
						else c.Response.StatusCode = 404;
						c.Response.Close();
					}
				}
				catch (Exception) { }
			});
			server.IsBackground = true;
			server.Start();
			try
			{
				Play g = new Play(codeBase);
				g.Env.LoadStage("stage1-1.txt");
				Assert.Equal("GRASSLAND", g.Env.GameStage.InfoText1);
				Assert.Equal(14, g.Env.GameStage.Rows);
				Assert.NotSame(g.Env.GetImageData(0), g.Env.GetImage("img/PLstandR.gif"));
				lock (asked)
				{
					Assert.Contains("stage1-1.txt", asked);
					Assert.Contains("img/PLstandR.gif", asked);
				}
				// a stage the server does not have leaves an empty map and no error
				Assert.True(g.Env.LoadStage("stage99.txt"));
				Assert.Equal(0, g.Env.GameStage.Rows);
			}
			finally
			{
				http.Stop();
			}
		}
	}
}
