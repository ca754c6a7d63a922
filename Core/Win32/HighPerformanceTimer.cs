/*
 * Measures one interval in seconds with a Stopwatch; each Start clears any earlier time, so
 * intervals never add up.
 */
using System.Diagnostics;

namespace DevExpress.CodeRush.Win32
{
	public class HighPerformanceTimer
	{
		private Stopwatch _Watch = new Stopwatch();

		public void Start()
		{
			_Watch.Reset();
			_Watch.Start();
		}
		public void Stop()
		{
			_Watch.Stop();
		}
		// Seconds between Start and Stop.
		public double Duration
		{
			get { return _Watch.Elapsed.TotalSeconds; }
		}
	}
}
