using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using mylib;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// With a web code base the game reads its stages and images over HTTP, here from a
	/// server on this machine serving the data folder. The code base names the machine by its host
	/// name, where only two connections to it may be open at once.
	/// </summary>
	public class WebTests
	{
		[Fact]
		public void WithAWebCodeBaseStagesAndImagesLoadOverHttp()
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			string codeBase = "http://" + Dns.GetHostName() + ":" + port + "/";
			free.Stop();
			HttpListener http = new HttpListener();
			http.Prefixes.Add("http://+:" + port + "/");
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
							c.Response.ContentLength64 = b.Length;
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
				Task load = Task.Run(() => {
					Play g = new Play(codeBase);
					foreach (string stage in new[] { "stage1-2.txt", "stage2-1.txt", "stage1-1.txt" })
						Assert.True(g.Env.LoadStage(stage));
					Assert.Equal("GRASSLAND", g.Env.GameStage.InfoText1);
					Assert.Equal(14, g.Env.GameStage.Rows);
					foreach (string image in new[] { "img/hiroyuko.gif", "img/lynch.gif", "img/pinch.gif" })
						Assert.NotSame(g.Env.GetImageData(0), g.Env.GetImage(image));
					lock (asked)
					{
						Assert.Contains("stage2-1.txt", asked);
						Assert.Contains("img/pinch.gif", asked);
					}
					// a stage the server does not have leaves an empty map and no error
					Assert.True(g.Env.LoadStage("stage99.txt"));
					Assert.Equal(0, g.Env.GameStage.Rows);
				});
				Assert.True(load.Wait(30000), "the loads did not end within 30 s");
			}
			finally
			{
				http.Stop();
			}
		}
	}
}
