using System.Threading;
using Xunit;

namespace Melvivex.Tests
{
    public class IdleCheckerTests
    {
        /// <summary>
        /// Set up as the class's own usage note shows: the alert comes once the idle time has
        /// passed, with the time measured since Start.
        /// </summary>
        [Fact]
        public void IdleAlertFiresAfterTheSetTime()
        {
            using (IdleChecker idle_checker = new IdleChecker())
            using (ManualResetEvent fired = new ManualResetEvent(false))
            {
                double time_sec = 0;
                idle_checker.OnIdleAlert += (sender, e) => { time_sec = e.TimeSec; fired.Set(); };
                idle_checker.WaitTimeMs = 20;
                idle_checker.AlertTimeSeconds = 0.3;
                idle_checker.Start();
                Assert.False(fired.WaitOne(200));
                Assert.True(fired.WaitOne(2000));
                Assert.True(time_sec > 0.3);
            }
        }

        [Fact]
        public void StopBeforeTheIdleTimeRaisesNoAlert()
        {
            IdleChecker idle_checker = new IdleChecker();
            bool fired = false;
            idle_checker.OnIdleAlert += (sender, e) => { fired = true; };
            idle_checker.WaitTimeMs = 20;
            idle_checker.AlertTimeSeconds = 0.5;
            idle_checker.Start();
            Thread.Sleep(100);
            idle_checker.Stop();
            Thread.Sleep(600);
            Assert.False(fired);
            Assert.False(idle_checker.Checking);
        }

        /// <summary>
        /// The alert handler (on the checker thread) may stop the checker, or watch again with
        /// new handlers and Start.
        /// </summary>
        [Fact]
        public void AlertHandlerCanStopOrRestartTheChecker()
        {
            IdleChecker stopped = new IdleChecker();
            using (ManualResetEvent returned = new ManualResetEvent(false))
            {
                stopped.OnIdleAlert += (sender, e) => { stopped.Stop(); returned.Set(); };
                stopped.WaitTimeMs = 20;
                stopped.AlertTimeSeconds = 0.1;
                stopped.Start();
                Assert.True(returned.WaitOne(3000));
            }

            IdleChecker restarted = new IdleChecker();
            using (ManualResetEvent second = new ManualResetEvent(false))
            {
                IdleChecker.IdleAlertDelegate again = (sender, e) => second.Set();
                IdleChecker.IdleAlertDelegate first = null;
                first = (sender, e) => { restarted.OnIdleAlert -= first; restarted.OnIdleAlert += again; restarted.Start(); };
                restarted.OnIdleAlert += first;
                restarted.WaitTimeMs = 20;
                restarted.AlertTimeSeconds = 0.1;
                restarted.Start();
                Assert.True(second.WaitOne(3000));
            }
        }
    }
}
