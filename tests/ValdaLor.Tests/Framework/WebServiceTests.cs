/*
 * Runs WebService and WebServiceManager against a local HttpListener server. Server takes a free
 * loopback port and answers each request on its own task. It records each request as one line:
 * method and raw URL, then the X-Test header and the body, separated by "|". Requests to /slow
 * wait for Release before they are answered. Call wires OnSuccess and OnFailure into a result that
 * tests poll through FrameworkRig.Until. The tests cover query encoding, POST bodies and headers,
 * cache busting, timeouts, error statuses, rejected answers, retries, forced outcomes and the
 * manager's queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Altetia.Net;
using Xunit;

namespace ValdaLor.Tests
{
	public class WebServiceTests
	{
		// A service as callers write them: the body, and a response that must read "ok".
		class TestService : WebService
		{
			public byte[] Body;
			public string Response;

			public TestService(string url) { Url = url; }
			protected override byte[] GetParamsBytes() { return Body; }
			protected override bool ValidateResponseData()
			{
				// Only a real response is read from m_Request; forced outcomes fill Response
				// through the Prep overrides below.
				if (ResponseOverrideBehaviour == OverrideBehaviour.NORMAL) Response = m_Request.text;
				return Response == "ok";
			}
			protected override void PrepOverriddenSuccessResponseData() { Response = "ok"; }
			protected override void PrepOverriddenFailureResponseData() { Response = "forced"; }
		}

		// Answers on 127.0.0.1 only: /fail with 500, /slow once released, /bad with "bad", the rest with "ok".
		sealed class Server : IDisposable
		{
			readonly HttpListener m_Listener = new HttpListener();
			public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
			public readonly ManualResetEventSlim Release = new ManualResetEventSlim();
			public readonly string Url;

			public Server()
			{
				// Port 0 lets the system choose a free port; the probe is stopped so that
				// HttpListener can take that port.
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
				probe.Stop();
				m_Listener.Prefixes.Add(Url);
				m_Listener.Start();
				Task.Run(async () =>
				{
					while (true)
					{
						HttpListenerContext c;
						// GetContextAsync throws once the listener is closed, which ends the loop.
						try { c = await m_Listener.GetContextAsync(); } catch { return; }
						// Each request is answered on its own task, so a held /slow does not stop
						// other answers.
						_ = Task.Run(() => Answer(c));
					}
				});
			}

			void Answer(HttpListenerContext c)
			{
				string path = c.Request.Url.AbsolutePath;
				Requests.Enqueue(c.Request.HttpMethod + " " + c.Request.RawUrl + "|" + c.Request.Headers["X-Test"] + "|" + new StreamReader(c.Request.InputStream).ReadToEnd());
				// Waits at most 10 seconds; Dispose sets Release, so no answer stays held after
				// the test.
				if (path == "/slow") Release.Wait(10000);
				c.Response.StatusCode = path == "/fail" ? 500 : 200;
				byte[] body = Encoding.UTF8.GetBytes(path == "/bad" ? "bad" : "ok");
				// The write can fail when the client has already given up, for example after a
				// timeout; that failure is ignored.
				try { c.Response.OutputStream.Write(body, 0, body.Length); c.Response.Close(); } catch { }
			}

			/// <summary>
			/// Splitting on space, "?" and "|" leaves the bare path at index 1: "GET /ok?a=1||"
			/// gives "/ok".
			/// </summary>
			public int Count(string path) { return Requests.Count(r => r.Split(' ', '?', '|')[1] == path); }

			public void Dispose()
			{
				Release.Set();
				m_Listener.Close();
			}
		}


		static Func<string> Call(WebService s)
		{
			string result = null;
			s.OnSuccess += w => result = "success";
			s.OnFailure += w => result = "failure";
			s.Call();
			return () => result;
		}

		[Fact]
		public void GetCallsTheServerWithItsParametersAndSucceeds()
		{
			using (Server server = new Server())
			{
				TestService service = new TestService(server.Url + "ok");
				service.AddParam("a", "1");
				service.AddParam("b", "2");
				service.AddParam("c", "x y&z=1#");
				Func<string> outcome = Call(service);
				FrameworkRig.Until(() => outcome() != null);
				Assert.Equal("success", outcome());
				// Parameters keep their order. The space becomes %20 and &, = and # are escaped.
				// There is no header and the body is empty, so the line ends in "||".
				Assert.Equal(new[] { "GET /ok?a=1&b=2&c=x%20y%26z%3D1%23||" }, server.Requests);
			}
		}

		[Fact]
		public void PostSendsBodyAndHeadersAndCacheBustingAddsAFreshNumber()
		{
			using (Server server = new Server())
			{
				TestService post = new TestService(server.Url + "ok?x=1") { Method = WebService.WebMethod.POST, UseCacheBusting = true, Body = Encoding.UTF8.GetBytes("k=v") };
				post.AddHeaderParam("X-Test", "h");
				TestService get = new TestService(server.Url + "ok") { UseCacheBusting = true };
				Func<string> postOutcome = Call(post), getOutcome = Call(get);
				FrameworkRig.Until(() => postOutcome() == "success" && getOutcome() == "success");
				// Requests arrive in any order; sorting the text puts GET before POST.
				string[] seen = server.Requests.OrderBy(r => r).ToArray();
				Assert.Matches(@"^GET /ok\?cb=(\d+)\|\|$", seen[0]);
				Assert.Matches(@"^POST /ok\?x=1&cb=(\d+)\|h\|k=v$", seen[1]);
				// Splitting the GET line on "=" and "|" puts its number at index 1. Splitting the
				// POST line gives POST /ok?x, 1&cb, the number, h, k and v, so its number is at
				// index 2. The two numbers must differ.
				Assert.NotEqual(seen[0].Split('=', '|')[1], seen[1].Split('=', '|')[2]);
			}
		}

		[Fact]
		public void TimeoutsErrorsAndInvalidAnswersAreRetriedThenFail()
		{
			using (Server server = new Server())
			{
				TestService slow = new TestService(server.Url + "slow") { TimeoutThreshold = 0.3f, MaxAttempts = 2 };
				TestService error = new TestService(server.Url + "fail");
				TestService bad = new TestService(server.Url + "bad") { MaxAttempts = 2 };
				Func<string> slowOutcome = Call(slow), errorOutcome = Call(error), badOutcome = Call(bad);
				FrameworkRig.Until(() => slowOutcome() != null && errorOutcome() != null && badOutcome() != null);
				Assert.Equal(new[] { "failure", "failure", "failure" }, new[] { slowOutcome(), errorOutcome(), badOutcome() });
				// slow times out after 0.3 seconds on each of its two attempts.
				Assert.Equal("Service has timed out. Attempt 2/2", slow.ErrorReason);
				Assert.StartsWith("500 ", error.ErrorReason);
				// error sets no MaxAttempts and reports 3/3.
				Assert.EndsWith(" Attempt 3/3", error.ErrorReason);
				// The second /slow request may reach the server after the failure is reported, so
				// the test waits for it.
				FrameworkRig.Until(() => server.Count("/slow") == 2);
				// /bad answers 200 with "bad", which ValidateResponseData rejects, so it is
				// retried up to its two attempts.
				Assert.Equal(new[] { 3, 2 }, new[] { server.Count("/fail"), server.Count("/bad") });
			}
		}

		[Fact]
		public void ForcedOutcomesSkipTheServerAndArriveAfterCallReturns()
		{
			using (Server server = new Server())
			{
				TestService yes = new TestService(server.Url + "ok") { ResponseOverrideBehaviour = WebService.OverrideBehaviour.FORCE_SUCCESS };
				TestService no = new TestService(server.Url + "ok") { ResponseOverrideBehaviour = WebService.OverrideBehaviour.FORCE_FAILURE };
				Func<string> yesOutcome = Call(yes), noOutcome = Call(no);
				// Neither outcome is set inside Call itself.
				Assert.Null(yesOutcome() ?? noOutcome());
				FrameworkRig.Until(() => yesOutcome() != null && noOutcome() != null);
				Assert.Equal(new[] { "success", "failure" }, new[] { yesOutcome(), noOutcome() });
				// Forced services never reach the server.
				Assert.Empty(server.Requests);
			}
		}

		[Fact]
		public void ManagerRunsQueuedServicesOneAtATime()
		{
			using (Server server = new Server())
			{
				WebServiceManager manager = new WebServiceManager();
				var order = new List<string>();
				foreach (string name in new[] { "slow", "next", "urgent" })
				{
					manager.CallService(new TestService(server.Url + (name == "slow" ? "slow" : "ok?" + name)),
						s => order.Add(name), s => order.Add(name + " failed"), null, name == "urgent");
				}
				FrameworkRig.Until(() => order.Count == 1);
				// While slow is held by the server, urgent has already completed and next has not
				// been sent: next waits behind slow, and urgent does not.
				Assert.Equal(new[] { "urgent" }, order);
				Assert.Equal(0, server.Requests.Count(r => r.Contains("next")));
				server.Release.Set();
				FrameworkRig.Until(() => order.Count == 3);
				// Once released, slow completes and then next runs.
				Assert.Equal(new[] { "urgent", "slow", "next" }, order);
			}
		}
	}
}
