using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// A ping agent: the last round trip in ms (-1: no answer) and, while started, its own timer
/// that pings a host again and again.
/// </summary>
public struct CPingAgent
{
	public int mRtt;
	public IntPtr mTimer;
}

public static unsafe partial class NativeMethods
{
	public static CPingAgent* PingCreate()
	{
		CPingAgent* agent = (CPingAgent*)Allocate(sizeof(CPingAgent));
		agent->mRtt = -1;
		return agent;
	}

	public static void PingHost(CPingAgent* in_agent, uint in_host, int in_timeout)
	{
		using (Ping ping = new Ping())
		{
			try
			{
				PingReply reply = ping.Send(new IPAddress(in_host), in_timeout);
				in_agent->mRtt = reply.Status == IPStatus.Success ? (int)reply.RoundtripTime : -1;
			}
			catch (PingException)
			{
				in_agent->mRtt = -1;
			}
		}
	}

	/// <summary>
	/// Pings in_host every in_interval ms until PingStop.
	/// </summary>
	public static void PingStart(CPingAgent* in_agent, uint in_host, int in_interval)
	{
		PingStop(in_agent);
		IntPtr agent = new IntPtr(in_agent);
		Timer timer = new Timer(delegate { PingHost((CPingAgent*)agent.ToPointer(), in_host, in_interval); }, null, 0, in_interval);
		in_agent->mTimer = GCHandle.ToIntPtr(GCHandle.Alloc(timer));
	}

	public static void PingStop(CPingAgent* in_agent)
	{
		if (in_agent->mTimer == IntPtr.Zero)
			return;
		GCHandle timer = GCHandle.FromIntPtr(in_agent->mTimer);
		((Timer)timer.Target).Dispose();
		timer.Free();
		in_agent->mTimer = IntPtr.Zero;
		in_agent->mRtt = -1;
	}

	public static int PingGetRtt(CPingAgent* in_agent)
	{
		return in_agent->mRtt;
	}

	/// <summary>
	/// Bars for a round trip: no answer 0, up to 50 ms 4, up to 100 ms 3, up to 200 ms 2, else 1.
	/// </summary>
	public static int PingGetLevel(CPingAgent* in_agent, int in_rtt)
	{
		if (in_rtt < 0)
			return 0;
		if (in_rtt <= 50)
			return 4;
		if (in_rtt <= 100)
			return 3;
		return in_rtt <= 200 ? 2 : 1;
	}

	public static string PingFormatRtt(CPingAgent* in_agent, int in_rtt, string in_format, string in_noAnswer)
	{
		return in_rtt < 0 ? in_noAnswer : in_format + " " + in_rtt + " ms";
	}
}
